/*
 * Picks a level's generation seed from a per-level config that splits seeds into difficulty
 * segments. GetLevelSeed caches one LevelDiffInfo per level and moves it to the segment matching
 * the current difficulty factor. It then draws the next seed from that segment's shuffled list,
 * reshuffling when the list is used up or the segment changes. A non-negative debugSeed bypasses
 * all of this.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class DiffController
{
    private class LevelDiffInfo
    {
        private int[] _segmentRange;
        private int[][] _segmentSeeds;

        private int _currSegment = -1;
        private int _currSeed = -1;

        /// <summary>
        /// Segments are separated by ';' and each is "bound:seed,seed,...", with the last one
        /// having no bound. For example "10:1,2;20:3,4;5,6" gives bounds [10,20] and seed lists
        /// [1,2], [3,4], [5,6]. A null or empty conf leaves both arrays null, so the instance does
        /// nothing and yields seed 0.
        /// </summary>
        public LevelDiffInfo(string conf)
        {
            if(string.IsNullOrEmpty(conf))
            {
                return;
            }
            string[] segments = conf.Split(';');
            _segmentRange = new int[segments.Length - 1];
            _segmentSeeds = new int[segments.Length][];
            for(int i = 0, count = segments.Length; i < count; i++)
            {
                string s = segments[i];
                if(string.IsNullOrEmpty(s))
                {
                    continue;
                }
                // Without a ':' pos is -1, so Substring(0) takes the whole segment as the seed
                // list.
                int pos = s.IndexOf(':');
                if(pos != -1)
                {
                    _segmentRange[i] = int.Parse(s.Substring(0, pos));
                }
                string[] spstrs = s.Substring(pos + 1).Split(',');
                _segmentSeeds[i] = new int[spstrs.Length];
                for(int j = 0, countj = spstrs.Length; j < countj; j++)
                {
                    _segmentSeeds[i][j] = int.Parse(spstrs[j]);
                }
            }
        }

        /// <summary>
        /// Each read advances the cursor. UpdateCurrSegment must have run first to set
        /// _currSegment, which GetLevelSeed ensures.
        /// </summary>
        public int currSeed
        {
            get
            {
                if(_segmentRange == null)
                {
                    return 0;
                }
                _currSeed++;
                // When the list is exhausted the cursor wraps to 0 and the list is reshuffled, so
                // each seed appears once per pass.
                if(_currSeed == _segmentSeeds[_currSegment].Length)
                {
                    _currSeed = 0;
                    DataUtil.ShuffleArray(_segmentSeeds[_currSegment], 0, 0xffffff);
                }
                return _segmentSeeds[_currSegment][_currSeed];
            }
        }

        public void UpdateCurrSegment(int diffFactor)
        {
            if(_segmentRange == null)
            {
                return;
            }
            int segment = -1;
            // The first bound strictly greater than diffFactor picks the segment. With bounds
            // [10,20], factor 15 gives segment 1, and 20 or more falls through to the last
            // segment, 2.
            for(int i = 0, count = _segmentRange.Length; i < count; i++)
            {
                if(diffFactor < _segmentRange[i])
                {
                    segment = i;
                    break;
                }
            }
            if(segment == -1)
            {
                segment = _segmentRange.Length;
            }
            // Only a segment change resets the cursor and reshuffles; staying in the same segment
            // continues the current pass.
            if(_currSegment != segment)
            {
                _currSegment = segment;
                _currSeed = -1;
                DataUtil.ShuffleArray(_segmentSeeds[_currSegment], 0, 0xffffff);
            }
        }
    }

    private Dictionary<int, LevelDiffInfo> _lvDiffInfos;
    public int debugSeed = -1;

    public DiffController()
    {
        _lvDiffInfos = new Dictionary<int, LevelDiffInfo>();
    }

    /// <summary>
    /// diffConf is only parsed the first time a level is seen; later calls reuse the cached info
    /// for that level.
    /// </summary>
    public int GetLevelSeed(int level, int diffFactor, string diffConf)
    {
        if(debugSeed > -1)
        {
            return debugSeed;
        }

        if(!_lvDiffInfos.ContainsKey(level))
        {
            _lvDiffInfos.Add(level, new LevelDiffInfo(diffConf));
        }
        _lvDiffInfos[level].UpdateCurrSegment(diffFactor);
        return _lvDiffInfos[level].currSeed;
    }
}
