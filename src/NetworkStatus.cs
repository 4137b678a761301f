/*
 * A singleton that reports network state. Connectivity is read live from the time manager. The
 * connection type only changes when UpdateConnectType is called, and a change raises an event.
 */
using UnityEngine;
using QuabeRex;

public class NetworkStatus : Singleton<NetworkStatus>{
        public static string ConnectivityChange = "NetworkStatusConnectivityChange";
        public static string ConnectTypeChange = "NetworkStatusConnectTypeChange";

        private NetworkStatusConnectType _currNetConnType = NetworkStatusConnectType.Unknow;

        public bool IsConnectivity {
            get {
                return TimeManager.Instance.IsConnectActive;
            }
        }

        /// <summary>
        /// Returns true when connected. Otherwise it shows the disconnection popup and returns
        /// false, so callers can simply stop.
        /// </summary>
        public bool IsConnectivityWithFailedNotice() {
            if (IsConnectivity)
                return true;
            PopupPanelManager.Current.ShowNetworkDisconnectivityBox();
            return false;
        }
        public NetworkStatusConnectType ConnectType {
            get { return _currNetConnType; }
        }
        public void UpdateConnectType() {
            // Anything other than LAN or carrier reachability, including no connection, maps to
            // Unknow. The event fires only when the new type differs from the stored one, so
            // repeated calls with no change stay silent.
            NetworkStatusConnectType currType = NetworkStatusConnectType.Unknow;
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
                currType = NetworkStatusConnectType.Wifi;
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
                currType = NetworkStatusConnectType.CarrierData;
            }

            if (currType != _currNetConnType) {
                _currNetConnType = currType;
                EventManager.ExecuteEvent(ConnectTypeChange);
            }
        }

}
