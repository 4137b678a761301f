namespace LevelEditor
{
    using System;

    using QuabeRex.Utils;

    public class LEGenPresetQueueModel
    {
        public int elementCount
        {
            get { throw new NotImplementedException(); }
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void Deserialize(MTJSONObject data)
        {
            throw new NotImplementedException();
        }

        public MTJSONObject Serialize(MTJSONObject data = null)
        {
            throw new NotImplementedException();
        }
    }
}
