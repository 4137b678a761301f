using System;

namespace UnMatch
{
    /// <summary>
    /// Makes sure the unmatched graph offers at least one swap that makes a three-match.
    /// </summary>
    public class ForceSwapPair
    {
        private SimpleGraph _graph;

        public ForceSwapPair(SimpleGraph graph)
        {
            _graph = graph;
        }

        public void TryMakeThreeMatch()
        {
            throw new NotImplementedException();
        }
    }
}
