/*
 * Decides whether the player is banned by combining a stored PlayerPrefs flag with a single lookup
 * of the player's country. The lookup runs as a coroutine, so early calls see no ban until it
 * finishes. Once a ban is seen, the flag is written and later sessions are banned without a
 * lookup. IsBan lets an authorized ValsaZo instance override the result.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

using QuabeRex;

namespace QuabeRex {
    public class BanChecker : MonoBehaviour {
        public string CurrCountryCode { get; private set; }

        private string _playerPrefsKey = string.Empty;
        private string[] _banCountryCodes;

        private BanCheckerCheckStatus _countryCheckStatus = BanCheckerCheckStatus.NotChecking;


        public void Init(string playerPrefsKey, params string[] banCountryCodes) {
            _playerPrefsKey = playerPrefsKey;
            _banCountryCodes = banCountryCodes;

            UpdateBan();
        }

        public bool IsBan() {
            bool isBan = UpdateBan();
            if (ValsaZo.Instance != null && ValsaZo.Instance.Authorized) {
                isBan = false;
            }
            return isBan;
        }

        /// <summary>
        /// The flag only ever moves from 0 to 1 here; nothing in this class clears it.
        /// </summary>
        private bool UpdateBan() {
            bool pref = PlayerPrefs.GetInt(_playerPrefsKey, 0) == 1;
            bool curr = pref;
            if (!pref) {
                curr = CountryCheckStatus() == BanCheckerCheckStatus.Ban;
            }
            if (pref != curr && curr) {
                PlayerPrefs.SetInt(_playerPrefsKey, 1);
            }
            return curr;
        }

        /// <summary>
        /// Only the first call starts the request. While it runs, the status is Checking, which
        /// counts as not banned. A failed request leaves the status at Checking, and no new request
        /// is started.
        /// </summary>
        private BanCheckerCheckStatus CountryCheckStatus() {
            if (_countryCheckStatus == BanCheckerCheckStatus.NotChecking) {
                _countryCheckStatus = BanCheckerCheckStatus.Checking;
                StartCoroutine(CheckIPCountry());
            }
            return _countryCheckStatus;
        }

        private IEnumerator CheckIPCountry() {
            UnityWebRequest www = UnityWebRequest.Get("http://geo.example/country.do");
            yield return www.Send();
            if (!www.isError) {
                _countryCheckStatus = BanCheckerCheckStatus.Pass;
                CurrCountryCode = www.downloadHandler.text;
                foreach (string code in _banCountryCodes) {
                    // The comparison is exact, so the response text must match a code character
                    // for character.
                    if (CurrCountryCode == code) {
                        _countryCheckStatus = BanCheckerCheckStatus.Ban;
                        break;
                    }
                }
            }
        }

        private void Start() {
            UpdateBan();
        }
    }
}
