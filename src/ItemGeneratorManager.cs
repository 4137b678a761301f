/*
 * Hands out new board elements at given grid positions, either from the per-ID generators built by
 * the factory or, once enabled, from one common generator that overrides them all. Generated
 * prototypes are counted before being turned into ElementModel instances. Setup and OnDestroy
 * forward to the counter, the multi-drop mode and every generator, skipping the null slot at index
 * 0.
 */
using System.Collections.Generic;
using QuabeRex.Utils;


public class ItemGeneratorManager {
	List<ItemGenerator> itemGenerators;
    WeightedItems weightedItems;
    ItemGenerateCounter itemCounter;
    CommonItemGenerator commonGenerator;
    private HashSet<int> generatorIDwithKeepCondition;
    public MultiDropMode multiDropMode;

	public ItemGeneratorManager(List<ItemGenerator> generators, WeightedItems wItems, ItemGenerateCounter counter, MultiDropMode mDropMode) {
		itemGenerators = generators;
        itemCounter = counter;
        multiDropMode = mDropMode;
        weightedItems = wItems;
        commonGenerator = null;
        generatorIDwithKeepCondition = new HashSet<int>();
        // Starts at 1 to skip the null slot. It records each generator's own ID, which is the
        // value IsGeneratorIdHasKeepCondition is queried with.
        for (int i = 1; i < itemGenerators.Count; ++i) {
            if (itemGenerators[i].HasKeepGenerateCondition()) {
                generatorIDwithKeepCondition.Add(itemGenerators[i].ID);
            }
        }
	}

    public CommonItemGenerator CommonGenerator {
        get {
            return commonGenerator;
        }
    }

	public ElementModel GenerateElementModel(int generatorId, GridPosition pos) {
        // Once enabled, the common generator serves every request and generatorId is ignored; its
        // elements are not passed to itemCounter.
        if (commonGenerator != null) {
            var item = commonGenerator.GenerateElementModel();
            item.SetPosition(pos.row, pos.col);
            return item;
        }else {
            // The ID is used directly as the list index. A generator that returns null gives a
            // null model, and nothing is counted.
            if (generatorId < itemGenerators.Count) {
                var ep = itemGenerators[generatorId].GenerateElementPrototype(pos);
                if (ep != null) {
                    itemCounter.CountEP(ep);
                    var item = new ElementModel(ep.Type, ep.SubType, ep.Color, ep.Hp);
                    item.SetPosition(pos.row, pos.col);
                    return item;
                }
            }else {
                MTDebug.LogError("Cant find Generator with ID:" + generatorId);
            }
        }
        return null;
	}

    public void EnableCommonGenerator() {
        // Calling this again keeps the existing generator and its colors.
        if (commonGenerator == null) {
            commonGenerator = new CommonItemGenerator(weightedItems.SharedColors);            
        }
    }

    /// <summary>
    /// Returns Jelly colors with weights summed across Jelly and MarkedJelly, as built by
    /// WeightedItems.
    /// </summary>
    public Dictionary<ElementColor, int> GetAvailableElementColors() {
        return weightedItems.GetJellyColorWeights();
    }

    public Dictionary<ElementColor, ElementColorPairWeight> GetAvailableElementColorsWithMarkedJelly() {
        return weightedItems.GetJellyColorWeightsWithMarkedJelly();
    }

    public void Setup(bool basedOnSwap, bool startDone) {
        // The counter is set up before the generators, with the same swap flag.
        itemCounter.Setup(basedOnSwap);
        for (int i = 1; i < itemGenerators.Count; ++i) {
            itemGenerators[i].Setup(basedOnSwap, startDone);
        }
    }

    public void OnDestroy() {
        if (multiDropMode != null) {
            multiDropMode.OnDestroy();
        }
        for (int i = 1; i < itemGenerators.Count; ++i) {
            itemGenerators[i].OnDestroy();
        }
    }

    public bool IsGeneratorIdHasKeepCondition(int id) {
        return generatorIDwithKeepCondition.Contains(id);
    }
}
