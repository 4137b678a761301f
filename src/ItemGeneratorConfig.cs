/*
 * Configuration objects for a generator that places board elements. Each one is filled from parsed
 * JSON (a dictionary, a list or a raw object) and turned back into JSON by its own GetJsonData.
 * ItemGeneratorConfig is the root: its constructor passes sub-nodes to the constructors of a
 * default condition, a preset queue, lists of elim, round and keep conditions, and a weight table,
 * and its GetJsonData calls each child's GetJsonData to rebuild the tree. Readers leave
 * constructor defaults in place when a key is absent. Most writers leave out zero, non-positive or
 * default values, so a loaded-then-saved config may come out with fewer keys. The Add and Remove
 * methods edit conditions in place, either by name or at the last position.
 */
using System;
using System.Collections.Generic;

public class ItemGeneratorConfig
{
   /// <summary>
   /// Written on every save, even when it is 0, unlike the optional fields below.
   /// </summary>
   public int generatorID;
   /// <summary>
   /// Only the constructor sets this. GetJsonData writes it only when true, and an absent key reads
   /// back as false, so a round trip gives the same value.
   /// </summary>
   public bool GeneRedCarpetRolls { get; private set; }
   /// <summary>
   /// Null means the condition is absent. AddGeneratorCondition creates it,
   /// RemoveGeneratorCondition sets it back to null, and GetJsonData skips it while null.
   /// </summary>
   public ItemGenerateConditionPresetQueueConfig presetQueueConfig;
   public ItemGenerateConditionDefaultConfig defaultConfig;

   /// <summary>
   /// These lists start empty and are never null, so the loops, Count checks and RemoveAt calls
   /// below need no null guard.
   /// </summary>
   public List<ItemGenerateConditionElimConfig> elimConfigs = new List<ItemGenerateConditionElimConfig>();
   public List<ItemGenerateConditionRoundConfig> roundConfigs = new List<ItemGenerateConditionRoundConfig>();
   public List<ItemGenerateConditionKeepConfig> keepConfigs = new List<ItemGenerateConditionKeepConfig>();

   public GeneratorWeightedItemsConfig weightConfig;
   
   /// <summary>
   /// A null json leaves every condition absent and every list empty. Each key is optional. Each
   /// present key must hold the shape its reader expects: a list for geneConditionDefault and for
   /// the three condition arrays, and a dictionary for the preset queue and the weights.
   /// </summary>
   public ItemGeneratorConfig(Dictionary<string,QuabeRex.Utils.MTJSONObject> json = null)
   {
      if (json != null)
      {
         if (json.ContainsKey("generatorID"))
         {
            generatorID = json["generatorID"].i;
         }

         if (json.ContainsKey("geneRedCarpetRolls"))
         {
            GeneRedCarpetRolls = json["geneRedCarpetRolls"].b;
         }

         if (json.ContainsKey("geneConditionDefault"))
         {
            // The default condition is read from a JSON list of entries, while the preset queue on
            // the next key is read from a dictionary.
            defaultConfig = new ItemGenerateConditionDefaultConfig(json["geneConditionDefault"].list);
         }

         if (json.ContainsKey("geneConditionPresetQueue"))
         {
            presetQueueConfig = new ItemGenerateConditionPresetQueueConfig(json["geneConditionPresetQueue"].dict);
         }

         if (json.ContainsKey("geneConditionElim"))
         {
            // Each array element must itself be a JSON dictionary, because its .dict is handed
            // straight to the condition constructor.
            List<QuabeRex.Utils.MTJSONObject> jsonList = json["geneConditionElim"].list;
            for (int i = 0; i < jsonList.Count; i++)
            {
               elimConfigs.Add(new ItemGenerateConditionElimConfig(jsonList[i].dict));
            }
         }
         
         if (json.ContainsKey("geneConditionRound"))
         {
            List<QuabeRex.Utils.MTJSONObject> jsonList = json["geneConditionRound"].list;
            for (int i = 0; i < jsonList.Count; i++)
            {
               roundConfigs.Add(new ItemGenerateConditionRoundConfig(jsonList[i].dict));
            }
         }

         if (json.ContainsKey("geneConditionKeep"))
         {
            List<QuabeRex.Utils.MTJSONObject> jsonList = json["geneConditionKeep"].list;
            for (int i = 0; i < jsonList.Count; i++)
            {
               keepConfigs.Add(new ItemGenerateConditionKeepConfig(jsonList[i].dict));
            }
         }

         if (json.ContainsKey("generatorWeights"))
         {
            weightConfig = new GeneratorWeightedItemsConfig(json["generatorWeights"].dict);
         }
      }
   }
   
   /// <summary>
   /// Builds a dictionary whose keys match the ones the constructor reads, so passing its dict back
   /// into the constructor rebuilds an equivalent object.
   /// </summary>
   public QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateDict();
      ret.Add("generatorID", generatorID);

      if (GeneRedCarpetRolls)
      {
         ret.Add("geneRedCarpetRolls", GeneRedCarpetRolls);
      }

      if (defaultConfig != null)
      {
         ret.Add("geneConditionDefault", defaultConfig.GetJsonData());
      }

      if (presetQueueConfig != null)
      {
         ret.Add("geneConditionPresetQueue", presetQueueConfig.GetJsonData());
      }

      // Empty lists are not written. On reload they come back empty anyway, because the
      // constructor starts every list empty.
      if (elimConfigs.Count > 0)
      {
         QuabeRex.Utils.MTJSONObject elimConfigList = QuabeRex.Utils.MTJSONObject.CreateList();
         for (int i = 0; i < elimConfigs.Count; i++)
         {
            elimConfigList.Add(elimConfigs[i].GetJsonData());
         }
         ret.Add("geneConditionElim", elimConfigList);
      }

      if (roundConfigs.Count > 0)
      {
         QuabeRex.Utils.MTJSONObject roundConfigList = QuabeRex.Utils.MTJSONObject.CreateList();
         for (int i = 0; i < roundConfigs.Count; i++)
         {
            roundConfigList.Add(roundConfigs[i].GetJsonData());
         }

         ret.Add("geneConditionRound", roundConfigList);
      }

      if (keepConfigs.Count > 0)
      {
         QuabeRex.Utils.MTJSONObject keepConfigList = QuabeRex.Utils.MTJSONObject.CreateList();
         for (int i = 0; i < keepConfigs.Count; i++)
         {
            keepConfigList.Add(keepConfigs[i].GetJsonData());
         }

         ret.Add("geneConditionKeep", keepConfigList);
      }

      if (weightConfig != null)
      {
         ret.Add("generatorWeights", weightConfig.GetJsonData());
      }

      return ret;
   }

   /// <summary>
   /// The names "default" and "presetQueue" allow one instance each and return false if it already
   /// exists, so calling with "default" twice returns true and then false. The names "elim",
   /// "round" and "keep" always append a new default-constructed condition. Any other name returns
   /// false.
   /// </summary>
   public bool AddGeneratorCondition(string name)
   {
      if (name == "default")
      {
         if (defaultConfig == null)
         {
            defaultConfig = new ItemGenerateConditionDefaultConfig();
            return true;
         }
         return false;
      }
      else if (name == "presetQueue")
      {
         if (presetQueueConfig == null)
         {
            presetQueueConfig = new ItemGenerateConditionPresetQueueConfig();
            return true;
         }
         return false;
      }
      else if (name == "elim")
      {
         elimConfigs.Add(new ItemGenerateConditionElimConfig());
         return true;
      }
      else if (name == "round")
      {
         roundConfigs.Add(new ItemGenerateConditionRoundConfig());
         return true;
      }
      else if (name == "keep")
      {
         keepConfigs.Add(new ItemGenerateConditionKeepConfig());
         return true;
      }
      else
      {
         return false;
      }
   }
   
   /// <summary>
   /// The two single-instance names return true even when the condition was already null. The list
   /// names remove the last entry and return false if the list is empty. Unknown names fall through
   /// to false.
   /// </summary>
   public bool RemoveGeneratorCondition(string name)
   {
      if (name == "default")
      {
         defaultConfig = null;
         return true;
      }
      else if (name == "presetQueue")
      {
         presetQueueConfig = null;
         return true;
      }
      else if (name == "elim")
      {
         if (elimConfigs.Count > 0)
         {
            elimConfigs.RemoveAt(elimConfigs.Count - 1);
            return true;
         }
      }
      else if (name == "round")
      {
         if (roundConfigs.Count > 0)
         {
            roundConfigs.RemoveAt(roundConfigs.Count - 1);
            return true;
         }
      }
      else if (name == "keep")
      {
         if (keepConfigs.Count > 0)
         {
            keepConfigs.RemoveAt(keepConfigs.Count - 1);
            return true;
         }
      }
      return false;
   }
}

/// <summary>
/// A generator's weight table: a mode number plus element weights, stored as a dictionary with
/// "mode" and "elemWeights" keys.
/// </summary>
public class GeneratorWeightedItemsConfig
{
   public int mode;
   /// <summary>
   /// Dictionary.Add throws ArgumentException if two loaded entries are equal keys under
   /// ElementConfig's own equality.
   /// </summary>
   public Dictionary<ElementConfig, int> weights;
   public GeneratorWeightedItemsConfig(Dictionary<string,QuabeRex.Utils.MTJSONObject> json = null)
   {
      mode = 0; 
      weights = new Dictionary<ElementConfig, int>();
      if (json != null)
      {
         if (json.ContainsKey("elemWeights"))
         {
            List<QuabeRex.Utils.MTJSONObject> jsonList = json["elemWeights"].list;
            for(int i = 0; i < jsonList.Count; i++)
            {
               QuabeRex.Utils.MTJSONObject pair = jsonList[i];
               // Every pair must carry both "element" and "weight". Neither key is checked before
               // it is indexed.
               ElementConfig item = new ElementConfig(pair["element"].dict);
               int weight = pair["weight"].i;
               weights.Add(item,weight);
            }
         }
         if (json.ContainsKey("mode"))
         {
            mode = json["mode"].i;
         }
      }
   }
   
   public QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateDict();
      ret.Add("mode", mode);
      
      QuabeRex.Utils.MTJSONObject weightsList = QuabeRex.Utils.MTJSONObject.CreateList();
      var iter = weights.GetEnumerator();
      while (iter.MoveNext())
      {
         QuabeRex.Utils.MTJSONObject pair = QuabeRex.Utils.MTJSONObject.CreateDict();
         int weight = iter.Current.Value;
         // Pairs with a weight of 0 or less are dropped. For example, weights {A:500, B:0}
         // serialize only A, so B is gone after a round trip.
         if (weight > 0)
         {
            pair.Add("element", iter.Current.Key.GetJsonData());
            pair.Add("weight", weight);
            weightsList.Add(pair);
         }
      }
      
      // "elemWeights" is always written, even as an empty list, unlike the optional keys in
      // ItemGeneratorConfig.
      ret.Add("elemWeights", weightsList);
      return ret;
   }
}


/// <summary>
/// A weight table stored as a bare JSON list of element/weight pairs rather than inside a
/// dictionary.
/// </summary>
public class WeightedItemsConfig
{
   //元素優先序表
   public Dictionary<ElementConfig,int> weights;

   /// <summary>
   /// A null list seeds the six default Jelly entries. A non-null empty list leaves the table
   /// empty, so the two cases differ.
   /// </summary>
   public WeightedItemsConfig(List<QuabeRex.Utils.MTJSONObject> jsonList = null)
   {
      weights = new Dictionary<ElementConfig, int>();
      
      if (jsonList != null)
      {
         for(int i = 0; i < jsonList.Count; i++)
         {
            QuabeRex.Utils.MTJSONObject pair = jsonList[i];
            ElementConfig item = new ElementConfig(pair["element"].dict);
            int weight = pair["weight"].i;
            weights.Add(item,weight);
         }
      }
      else
      {
         CreateDefaultWeightedItemsConfig();
      }
   }

   /// <summary>
   /// Adds six Jelly entries, one per listed color, all with the same other constructor arguments
   /// and a weight of 1000.
   /// </summary>
   void CreateDefaultWeightedItemsConfig()
   {
      weights.Add(new ElementConfig(ElementType.Jelly, ElementColor.Blue,1,0), 1000);
      weights.Add(new ElementConfig(ElementType.Jelly, ElementColor.Green,1,0), 1000);
      weights.Add(new ElementConfig(ElementType.Jelly, ElementColor.Yellow,1,0), 1000);
      weights.Add(new ElementConfig(ElementType.Jelly, ElementColor.Red,1,0), 1000);
      weights.Add(new ElementConfig(ElementType.Jelly, ElementColor.Brown,1,0), 1000);
      weights.Add(new ElementConfig(ElementType.Jelly, ElementColor.Purple,1,0), 1000);
   }
	
   /// <summary>
   /// Index i becomes ElementColor value i + 1. For example, [300, 0, 500] gives colors 1, 2 and 3
   /// with weights 300, 0 and 500, and the 0 entry is later dropped by GetJsonData. A null list
   /// leaves the table untouched; otherwise the table is cleared first.
   /// </summary>
   public void CreateWeightedItemsConfigByOldConfig(List<int> oldWeightColor)
   {
      if (oldWeightColor == null)
      {
         return;
      }
      
      weights.Clear();
      
      for (int i = 0; i < oldWeightColor.Count; i++)
      {
         ElementColor color = (ElementColor)(i + 1);
	    ElementConfig config = new ElementConfig(ElementType.Jelly, color,1,0);  
	    weights.Add(config, oldWeightColor[i]);
      }
   }

   public QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      // Returns a list, the same shape the constructor takes, and skips weights of 0 or less.
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateList();
      var iter = weights.GetEnumerator();
      while (iter.MoveNext())
      {
         QuabeRex.Utils.MTJSONObject pair = QuabeRex.Utils.MTJSONObject.CreateDict();
         int weight = iter.Current.Value;
         if (weight > 0)
         {
            pair.Add("element", iter.Current.Key.GetJsonData());
            pair.Add("weight", weight);
            ret.Add(pair);
         }
      }
      return ret;
   }

   public void Add()
   {
	    
   }
		
   /// <summary>
   /// Copies the keys and removes the one that comes last in the dictionary's key enumeration.
   /// Returns false only when the table is empty.
   /// </summary>
   public bool Remove()
   {
      List<ElementConfig> keyList = new List<ElementConfig>(weights.Keys);
      if (keyList.Count > 0)
      {
         ElementConfig lastKey = keyList[keyList.Count - 1];
         weights.Remove(lastKey);
         return true;
      }
      return false;
   }
}
//多落子模式
public class MultiDropModeConfig
{
   public List<int> initCountDown;
   public int minInterval, maxInterval;
   public  int maxSpawnPerRound;
   /// <summary>
   /// Starting values apply when json is null or a key is missing. maxSpawnPerRound starts at 50,
   /// and the other numbers start at 0.
   /// </summary>
   public MultiDropModeConfig(Dictionary<string,QuabeRex.Utils.MTJSONObject> json = null)
   {
      initCountDown = new List<int>();
      minInterval = 0;
      maxInterval = 0;
      maxSpawnPerRound = 50;
      if (json != null)
      {
         if (json.ContainsKey("initCount"))
         {
            // "initCount" may be a list or a single number. A single number becomes a one-element
            // list, so the writer always emits a list.
            if(json["initCount"].isList)
            {
               List<QuabeRex.Utils.MTJSONObject> jsonList = json["initCount"].list;
               for(int i = 0; i < jsonList.Count; i++)
               {
                  initCountDown.Add(jsonList[i].i);
               }
            }
            else
            {
               initCountDown.Add(json["initCount"].i);
            }
         }
			
         if (json.ContainsKey("minInterval"))
         {
            minInterval = json["minInterval"].i;
         }
			
         if (json.ContainsKey("maxInterval"))
         {
            maxInterval  = json["maxInterval"].i;
         }

         if (json.ContainsKey("maxSpawnPerRound"))
         {
            maxSpawnPerRound = json["maxSpawnPerRound"].i;
         }
      }
   }
	
   /// <summary>
   /// Unlike the condition classes, this writes every field unconditionally, including an empty
   /// initCount list and zero intervals.
   /// </summary>
   public  QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateDict();
      QuabeRex.Utils.MTJSONObject initCountDownList = QuabeRex.Utils.MTJSONObject.CreateList();
		
      for(int i = 0; i < initCountDown.Count; i++)
      {
         initCountDownList.Add(initCountDown[i]);
      }
		
      ret.Add("initCount", initCountDownList);
      ret.Add("minInterval", minInterval);
      ret.Add("maxInterval", maxInterval);
      ret.Add("maxSpawnPerRound", maxSpawnPerRound);
      return ret;
   }
}
//初始無匹配
public class InitUnmatchConfig
{
   public Dictionary<ElementColor, int> colorWeights;
   /// <summary>
   /// Takes the whole JSON node rather than a dict or list, because it accepts two layouts and
   /// checks which one it was given.
   /// </summary>
   public InitUnmatchConfig(QuabeRex.Utils.MTJSONObject json = null)
   {
      colorWeights = new Dictionary<ElementColor, int>();
      if (json != null)
      {
         if (json.isDict) //舊版模式
         {
            Dictionary<string,QuabeRex.Utils.MTJSONObject> dict = json.dict;
				
            var iter = dict.GetEnumerator();
            while (iter.MoveNext())
            {
               //色块名
               string colorName = iter.Current.Key;
					
               //将字符串对应到enum上
               ElementColor color = QuabeRex.Utils.DataUtil.ParseEnum<ElementColor>(colorName);
               int weight = iter.Current.Value.i;
               colorWeights.Add(color, weight);
            }
         }
         else //新版模式
         {
            List<QuabeRex.Utils.MTJSONObject> jsonList = json.list;
            for(int i = 0; i < jsonList.Count; i++)
            {
               QuabeRex.Utils.MTJSONObject pair = jsonList[i];
               // The integer is cast straight to ElementColor, the reverse of the (int) cast in
               // GetJsonData.
               ElementColor color = (ElementColor)pair["color"].i;
               int weight = pair["weight"].i;
					
               colorWeights.Add(color, weight);
            }
         }
      }
   }
	
   /// <summary>
   /// Always writes the list layout, so a config read from the dictionary layout is saved in list
   /// layout. Weights of 0 or less are omitted.
   /// </summary>
   public QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateList();
      var iter = colorWeights.GetEnumerator();
      while (iter.MoveNext())
      {
         QuabeRex.Utils.MTJSONObject pair = QuabeRex.Utils.MTJSONObject.CreateDict();
         int weight = iter.Current.Value;
         if (weight > 0)
         {
            pair.Add("color", (int)iter.Current.Key);
            pair.Add("weight", weight);
            ret.Add(pair);
         }
      }
      return ret;
   }
		
   /// <summary>
   /// Acts as a toggle: a non-empty table is cleared, and an empty one is filled with seven colors
   /// at 1000 each. Calling it twice brings the table back to empty.
   /// </summary>
   public void Add()
   {
      if (colorWeights.Count > 0)
      {
         colorWeights.Clear();
      }
      else
      {
         colorWeights.Add(ElementColor.Blue, 1000);
         colorWeights.Add(ElementColor.Brown, 1000);
         colorWeights.Add(ElementColor.Green, 1000);
         colorWeights.Add(ElementColor.Yellow, 1000);
         colorWeights.Add(ElementColor.Red, 1000);
         colorWeights.Add(ElementColor.Purple, 1000);
         colorWeights.Add(ElementColor.MagicMirror, 1000);
      }
   }
}


public class ItemGenerateConditionDefaultConfig
{
   /// <summary>
   /// A list of pairs rather than a dictionary, so the same element may appear more than once and
   /// entry order is kept. Remove(index) depends on that order.
   /// </summary>
   public List<KeyValuePair<ElementConfig, DefaultConditionData>> data;
   
   public ItemGenerateConditionDefaultConfig(List<QuabeRex.Utils.MTJSONObject> jsonList = null)
   {
      data = new List<KeyValuePair<ElementConfig, DefaultConditionData>>();
      if (jsonList != null)
      {
         for (int i = 0; i < jsonList.Count; i++)
         {
            // "element" is required. Each other field falls back to the DefaultConditionData
            // constructor value when missing.
            Dictionary<string, QuabeRex.Utils.MTJSONObject> json = jsonList[i].dict;
            ElementConfig element = new ElementConfig(json["element"].dict);
            DefaultConditionData conditionData = new DefaultConditionData();
            if (json.ContainsKey("maxLimit"))
            {
               conditionData.maxLimit = json["maxLimit"].i;
            }
            if (json.ContainsKey("maxSpawnPerRound"))
            {
               conditionData.maxSpawnPerRound = json["maxSpawnPerRound"].i;
            }
            if (json.ContainsKey("maxSpawnTotal"))
            {
               conditionData.maxSpawnTotal = json["maxSpawnTotal"].i;
            }
            if (json.ContainsKey("reductionRate"))
            {
               conditionData.reductionRate = json["reductionRate"].i;
            }
            data.Add(new KeyValuePair<ElementConfig, DefaultConditionData>(element, conditionData));
         }
      }
   }
   
   public QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateList();
      for (int i = 0; i < data.Count; i++)
      {
         ElementConfig element = data[i].Key;
         DefaultConditionData conditionData = data[i].Value;
         
         QuabeRex.Utils.MTJSONObject json = QuabeRex.Utils.MTJSONObject.CreateDict();
         json.Add("element", element.GetJsonData());
         
         // Each field has its own omission rule. A fresh DefaultConditionData writes only
         // "element" plus maxSpawnTotal 99999, since 0 limits and a reductionRate of 100 are
         // skipped.
         if (conditionData.maxLimit > 0)
         {
            json.Add("maxLimit", conditionData.maxLimit);
         }

         if (conditionData.maxSpawnPerRound > 0)
         {
            json.Add("maxSpawnPerRound", conditionData.maxSpawnPerRound);
         }

         if (conditionData.maxSpawnTotal >= 0)
         {
            json.Add("maxSpawnTotal", conditionData.maxSpawnTotal);
         }

         if (conditionData.reductionRate != 100)
         {
            json.Add("reductionRate", conditionData.reductionRate);
         }
         
         ret.Add(json);
      }
      return ret;
   }
   
   /// <summary>
   /// Counts the positive-weight keys in enumeration order and appends a copy of the first key at
   /// which that count exceeds data.Count. For example, with 2 entries in data and weights A:1000,
   /// B:0, C:1000, D:1000, the counts run 1, 1, 2, 3, so D is copied. If no key qualifies, a Jelly
   /// Popcorn entry is appended.
   /// </summary>
   public void AddByWeightedItem(WeightedItemsConfig conf)
   {
      List<ElementConfig> keyList = new List<ElementConfig>(conf.weights.Keys);

      int count = 0;
      for(int i = 0; i < keyList.Count; i++)
      {
         ElementConfig key = keyList[i];
         if (conf.weights[key] > 0)
         {
            count++;
         }
         
         if (count > data.Count)
         {
            // A new ElementConfig is built from the key's fields, so the added entry is a separate
            // instance from the key in conf.
            data.Add(new KeyValuePair<ElementConfig, DefaultConditionData>(new ElementConfig(key.type, key.color,key.hp,key.subType),new DefaultConditionData()));
            return ;
         }
      }
      
      data.Add(new KeyValuePair<ElementConfig, DefaultConditionData>(new ElementConfig(ElementType.Jelly, ElementColor.Popcorn,1,0),new DefaultConditionData()));
   }

   public void Remove(int index)
   {
      // Indexes at or past the end are ignored. A negative index passes this check, and
      // List.RemoveAt then throws ArgumentOutOfRangeException.
      if (data.Count > index)
      {
         data.RemoveAt(index);
      }
   }

   
   public class DefaultConditionData
   {
      public int maxLimit; //場上最大數量
      public int maxSpawnPerRound; //每局落子最大數量
      public int maxSpawnTotal; //落子總上限
      public int reductionRate; //衰減率

      public DefaultConditionData()
      {
         maxLimit = 0;
         maxSpawnPerRound = 0;
         // GetJsonData skips reductionRate when it equals 100. It compares maxSpawnTotal only
         // against 0, so 99999 is still written.
         maxSpawnTotal = 99999;
         reductionRate = 100;
      }
   }
}

public class ItemGenerateConditionPresetQueueConfig
{
   public List<ElementConfig> elements;
   public int cycleTimes;
   public ItemGenerateConditionPresetQueueConfig(Dictionary<string, QuabeRex.Utils.MTJSONObject> json = null)
   {
      elements = new List<ElementConfig>();
      // Used when "cycleTimes" is absent. GetJsonData writes it on every save.
      cycleTimes = 1;
      if (json != null)
      {
         if (json.ContainsKey("presetQueue"))
         {
            List<QuabeRex.Utils.MTJSONObject> jsonList = json["presetQueue"].list;
            for (int i = 0; i < jsonList.Count; i++)
            {
               elements.Add(new ElementConfig(jsonList[i].dict));
            }
         }

         if (json.ContainsKey("cycleTimes"))
         {
            cycleTimes = json["cycleTimes"].i;
         }
      }
   }
   
   /// <summary>
   /// Both keys are always written, including an empty queue.
   /// </summary>
   public QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateDict();
      QuabeRex.Utils.MTJSONObject data = QuabeRex.Utils.MTJSONObject.CreateList();

      for (int i = 0; i < elements.Count; i++)
      {
         data.Add(elements[i].GetJsonData());
      }	
      ret.Add("presetQueue", data);
      ret.Add("cycleTimes", cycleTimes);
      return ret;
   }

   public void Add()
   {
      // Appends a Blue Jelly element. Remove below pops from the same end, so Add followed by
      // Remove leaves the queue as it was.
      elements.Add(new ElementConfig(ElementType.Jelly, ElementColor.Blue,1,0));
   }
   	
   public bool Remove()
   {
      if (elements.Count > 0)
      {
         elements.RemoveAt(elements.Count - 1);
         return true;
      }
      return false;
   }
}

public class ItemGenerateConditionElimConfig
{
   public ElementConfig element;//類型
   public int maxGenePerRound;//每局落子最大數量
   public int maxGeneTotal;//落子總上限
   public int maxOnBoard;//場上最大數量
   public bool continuesElimStop;//當消除鏈被打斷時停止後續落子

   /// <summary>
   /// The JSON keys "maxSpawnPerRound" and "maxSpawnTotal" fill maxGenePerRound and maxGeneTotal,
   /// and GetJsonData writes them back under the same keys.
   /// </summary>
   public ItemGenerateConditionElimConfig(Dictionary<string, QuabeRex.Utils.MTJSONObject> json = null)
   {
      element = new ElementConfig(ElementType.Jelly, ElementColor.Blue,1,0);
      maxGenePerRound = 0;
      maxGeneTotal = 0; 
      maxOnBoard = 0;
      continuesElimStop = false;
      if (json != null)
      {
         if (json.ContainsKey("element"))
         {
            element = new ElementConfig(json["element"].dict);
         }

         if (json.ContainsKey("maxSpawnPerRound"))
         {
            maxGenePerRound = json["maxSpawnPerRound"].i;
         }
			
         if (json.ContainsKey("maxSpawnTotal"))
         {
            maxGeneTotal = json["maxSpawnTotal"].i;
         }
			
         if (json.ContainsKey("maxOnBoard"))
         {
            maxOnBoard = json["maxOnBoard"].i;
         }
			
         if (json.ContainsKey("continuesElimStop"))
         {
            continuesElimStop = json["continuesElimStop"].b;
         }
      }
   }
   
   public  QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateDict();
      // The constructor always sets element, but it is a public field and may be set to null
      // later, so it is checked before writing.
      if (element != null)
      {
         ret.Add("element", element.GetJsonData());
      }
					
      // Values of 0 or less are not written and reload as the constructor's 0. For example, a
      // maxGeneTotal of -1 comes back as 0.
      if (maxGenePerRound > 0)
      {
         ret.Add("maxSpawnPerRound", maxGenePerRound);
      }
					
      if (maxGeneTotal > 0) 
      {
         ret.Add("maxSpawnTotal", maxGeneTotal);
      }
					
      if (maxOnBoard > 0)
      {
         ret.Add("maxOnBoard", maxOnBoard);
      }

      if (continuesElimStop)
      {
         ret.Add("continuesElimStop", continuesElimStop);
      }
      return ret;
   }
}

public class ItemGenerateConditionKeepConfig
{
   public ElementConfig element;
   public int minOnBoard;
   public int maxOnBoard;
   public int startSpawn;
   public List<int> expectedMoves;

   public ItemGenerateConditionKeepConfig(Dictionary<string, QuabeRex.Utils.MTJSONObject> json = null)
   {
      // Used when "element" is absent: a Red MusicNote, unlike the Jelly defaults of the other
      // condition classes.
      element = new ElementConfig(ElementType.MusicNote, ElementColor.Red,1,0);
      // GetJsonData writes minOnBoard only when it is above 0, so a value of 0 is omitted and
      // reloads as this default of 1.
      minOnBoard = 1;
      maxOnBoard = 0;
      startSpawn = 0;
      expectedMoves = new List<int>();
      if (json != null)
      {
         if (json.ContainsKey("element"))
         {
            element = new ElementConfig(json["element"].dict);
         }

         if (json.ContainsKey("minOnBoard"))
         {
            minOnBoard = json["minOnBoard"].i;
         }

         if (json.ContainsKey("maxOnBoard"))
         {
            maxOnBoard = json["maxOnBoard"].i;
         }

         if (json.ContainsKey("startSpawn"))
         {
            startSpawn = json["startSpawn"].i;
         }

         // Every list item is read as an integer. The list is written back only when non-empty.
         if (json.ContainsKey("expectedMoves"))
         {
            List<QuabeRex.Utils.MTJSONObject> jsonList = json["expectedMoves"].list;
            for (int i = 0; i < jsonList.Count; i++)
            {
               expectedMoves.Add(jsonList[i].i);
            }
         }
      }
   }
   
   public QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateDict();
      if (element != null)
      {
         ret.Add("element", element.GetJsonData());
      }

      if (minOnBoard > 0)
      {
         ret.Add("minOnBoard", minOnBoard);
      }

      if (maxOnBoard > 0)
      {
         ret.Add("maxOnBoard", maxOnBoard);
      }

      if (startSpawn > 0)
      {
         ret.Add("startSpawn", startSpawn);
      }

      if (expectedMoves.Count > 0)
      {
         QuabeRex.Utils.MTJSONObject exMovesList = QuabeRex.Utils.MTJSONObject.CreateList();
         for (int i = 0; i < expectedMoves.Count; i++)
         {
            exMovesList.Add(expectedMoves[i]);
         }
         ret.Add("expectedMoves", exMovesList);
      }
      return ret;
   }
}

public class ItemGenerateConditionRoundConfig
{
   public ElementConfig element; //類型
   public List<int> initCountDown;
   public int minInterval;
   public int maxInterval;
   public int maxGenePerRound; //每局落子最大數量
   public int maxGeneTotal;//落子總上限

   public ItemGenerateConditionRoundConfig(Dictionary<string,QuabeRex.Utils.MTJSONObject> json = null)
   {
      element = new ElementConfig(ElementType.Jelly, ElementColor.Blue,1,0);
      initCountDown = new List<int>();
      minInterval = 0;
      maxInterval = 0;
      maxGenePerRound = 0;
      maxGeneTotal = 0;
      
      if (json != null)
      {
         if (json.ContainsKey("element"))
         {
            element = new ElementConfig(json["element"].dict);
         }

         if (json.ContainsKey("maxSpawnPerRound"))
         {
            maxGenePerRound = json["maxSpawnPerRound"].i;
         }
			
         if (json.ContainsKey("maxSpawnTotal"))
         {
            maxGeneTotal = json["maxSpawnTotal"].i;
         }
			
         // Accepts a single number or a list, stored as a list either way. This class uses the key
         // "initCountDown", while MultiDropModeConfig uses "initCount".
         if (json.ContainsKey("initCountDown"))
         {
            if(json["initCountDown"].isList)
            {
               List<QuabeRex.Utils.MTJSONObject> jsonList = json["initCountDown"].list;
               for(int i = 0; i < jsonList.Count; i++)
               {
                  initCountDown.Add(jsonList[i].i);
               }
            }
            else
            {
               int num = json["initCountDown"].i;
               initCountDown.Add(num);
            }
         }

         if(json.ContainsKey("minInterval"))
         {
            minInterval = json["minInterval"].i;
         }
			
         if (json.ContainsKey("maxInterval"))
         {
            maxInterval = json["maxInterval"].i;
         }
      }
   }
	
   public  QuabeRex.Utils.MTJSONObject GetJsonData()
   {
      QuabeRex.Utils.MTJSONObject ret = QuabeRex.Utils.MTJSONObject.CreateDict();
      if (element != null)
      {
         ret.Add("element", element.GetJsonData());
      }

      if (maxGenePerRound > 0)
      {
         ret.Add("maxSpawnPerRound", maxGenePerRound);
      }
					
      if (maxGeneTotal > 0) 
      {
         ret.Add("maxSpawnTotal", maxGeneTotal);
      }

      // An empty countdown list is not written, and it reloads as empty.
      if (initCountDown.Count > 0)
      {
         QuabeRex.Utils.MTJSONObject countDownList = QuabeRex.Utils.MTJSONObject.CreateList();
         for (int i = 0; i < initCountDown.Count; i++)
         {
            countDownList.Add(initCountDown[i]);
         }
         ret.Add("initCountDown", countDownList);
      }
      
      if (minInterval > 0)
      {
         ret.Add("minInterval", minInterval);
      }
					
      if (maxInterval > 0)
      {
         ret.Add("maxInterval", maxInterval);
      }
      
      // && binds tighter than ||. The log fires when exactly one interval is 0 with a non-zero sum
      // (min 0, max 5 logs), or when min exceeds max (3 and 2 logs). Min 0 and max 0 do not log.
      // The JSON is returned either way.
      if ((minInterval + maxInterval) != 0 && (minInterval * maxInterval == 0) || minInterval > maxInterval) 
      {
         MTDebug.LogError ("wrong minInterval/maxInterval with GenerateConditionRound !!!!");
      }
      return ret;
   }
}
