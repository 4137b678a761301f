namespace LevelEditor
{
    using System.Collections.Generic;

    using QuabeRex.Utils;

    // A generate condition of a generator as the level file holds it (see ItemGeneratorConfig): a list of entries, or
    // a dict whose entries stand under one key. The editor keeps the data and counts the entries.
    public abstract class LEGenConditionModel
    {
        private readonly string _entriesKey;
        private MTJSONObject _data;

        // entriesKey: null when the data is the list of entries itself.
        protected LEGenConditionModel(string entriesKey)
        {
            _entriesKey = entriesKey;
            Clear();
        }

        public int elementCount
        {
            get
            {
                MTJSONObject entries = _entriesKey == null ? _data : _data[_entriesKey];
                return entries != null && entries.isList ? entries.count : 0;
            }
        }

        public void Clear()
        {
            _data = _entriesKey == null ? MTJSONObject.CreateList() : MTJSONObject.CreateDict();
        }

        public void Deserialize(MTJSONObject data)
        {
            _data = data.Clone();
        }

        // Into data when given (in place: a dict keeps the keys this model does not hold), else into a new object.
        public MTJSONObject Serialize(MTJSONObject data = null)
        {
            if (data == null)
            {
                return _data.Clone();
            }
            if (_data.isList)
            {
                data.Clear();
                foreach (MTJSONObject entry in _data.list)
                {
                    data.Add(entry == null ? null : entry.Clone());
                }
            }
            else
            {
                foreach (KeyValuePair<string, MTJSONObject> pair in _data.dict)
                {
                    data.Set(pair.Key, pair.Value == null ? null : pair.Value.Clone());
                }
            }
            return data;
        }
    }
}
