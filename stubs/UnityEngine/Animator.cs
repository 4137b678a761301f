// Stand-in for Unity's Animator (UnityEngine): animates nothing; keeps the played state, parameters and speed.
// A state's length is taken as one second, so normalizedTime counts seconds since the state began; a state that the
// controller leaves by an exit transition (the host gives them, as the controller asset holds them) plays once for
// its length and then goes on to the next state.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _params = new Dictionary<int, object>();
        private readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private readonly Dictionary<int, int> _stateHash = new Dictionary<int, int>();
        private readonly Dictionary<int, float> _stateTime = new Dictionary<int, float>();
        private readonly Dictionary<int, KeyValuePair<int, float>> _exits = new Dictionary<int, KeyValuePair<int, float>>();

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        private int Hash(string name)
        {
            int h = StringToHash(name);
            _names[h] = name;
            return h;
        }

        public void Play(string stateName) { Play(Hash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(Hash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            int l = layer < 0 ? 0 : layer;
            int h = ShortHash(stateNameHash);
            bool same = _stateHash.TryGetValue(l, out int current) && current == h;
            _stateHash[l] = h;
            if (!same || !float.IsNegativeInfinity(normalizedTime))
                _stateTime[l] = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) / Mathf.Max(speed, 0.0001f);
        }

        // A full path hash ("Base Layer.Name") played back is turned into its short name hash when known.
        private int ShortHash(int hash)
        {
            foreach (KeyValuePair<int, string> p in _names)
                if (StringToHash("Base Layer." + p.Value) == hash)
                    return p.Key;
            return hash;
        }

        // Host side: the controller's exit transition from a state that plays once (length seconds at speed 1) to the next.
        public void HostAddExit(string state, string next, float length)
        {
            _exits[Hash(state)] = new KeyValuePair<int, float>(Hash(next), length);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_Length = 1f;
            if (_stateHash.TryGetValue(layerIndex, out int h))
            {
                while (_exits.TryGetValue(h, out KeyValuePair<int, float> exit) && exit.Value > 0f && (Time.time - _stateTime[layerIndex]) * speed >= exit.Value)
                {
                    _stateTime[layerIndex] += exit.Value / Mathf.Max(speed, 0.0001f);
                    _stateHash[layerIndex] = h = exit.Key;
                }
                if (_exits.TryGetValue(h, out KeyValuePair<int, float> playing))
                    info.m_Length = playing.Value;
                info.m_Name = h;
                info.m_Path = h;
                info.m_FullPath = _names.TryGetValue(h, out string n) ? StringToHash("Base Layer." + n) : h;
                info.m_NormalizedTime = (Time.time - _stateTime[layerIndex]) * speed / info.m_Length;
            }
            info.m_Speed = 1f;
            return info;
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public void Update(float deltaTime)
        {
        }

        public void SetBool(string name, bool value) { _params[Hash(name)] = value; }
    }
}
