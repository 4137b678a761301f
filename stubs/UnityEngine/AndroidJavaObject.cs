// Stand-in for Unity's AndroidJavaObject (UnityEngine): the device's Java side is not here, so each call is logged
// with its class, method and arguments (a player sees what was asked of the device, e.g. a scheduled notification).
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            string[] shown = Array.ConvertAll(args, a => a is string s ? "\"" + s + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture));
            Debug.Log("[Android] " + _className + "." + methodName + "(" + string.Join(", ", shown) + ")");
        }
    }
}
