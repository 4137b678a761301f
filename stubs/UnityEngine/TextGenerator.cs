// Stand-in for Unity's TextGenerator (UnityEngine): text is not measured here.
using System;

namespace UnityEngine
{
    public class TextGenerator
    {
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            throw new NotImplementedException();
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            throw new NotImplementedException();
        }
    }
}
