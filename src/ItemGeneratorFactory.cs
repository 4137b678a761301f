/*
 * Builds an ItemGeneratorManager and everything it depends on from a manager config and the level
 * targets. One ElementPrototypeHelper, WeightedItems, ItemGenerateCounter and optional
 * MultiDropMode are created first and passed into every generator, so all generate conditions
 * share the same prototype instances and counters. Each generator is assembled from condition
 * objects chosen by which sub-configs are present. Only after all generators exist are the
 * helper's generic prototypes expanded and all shared prototypes registered with the counter.
 */
using UnityEngine;
using System.Collections.Generic;
public class ItemGeneratorFactory {
    /// <summary>
    /// Used wherever a config value of zero or less means no limit, and as both interval ends when
    /// both are configured as zero.
    /// </summary>
    private int MAX_COUNT = 99999;
    /// <summary>
    /// Level targets, read by CorrectData while the generators are being created.
    /// </summary>
    private List<TargetModel> _targetModels = null;
    public ItemGeneratorFactory() {}

    //Main func
    public ItemGeneratorManager CreateItemGeneratorManager(ItemGeneratorManagerConfig mainConf, List<TargetModel> targets) {
        bool useNewMethod = mainConf.useNewMethod;
        // When the config does not select this path, no manager is built and null is returned.
        if (!useNewMethod) {
            return null;
        } else {
            _targetModels = targets;
            var epHelper = CreateElementPrototypeHelper();
            var wItems = CreateWeightedItems(mainConf.weightedItems, epHelper);
            var igCounter = new ItemGenerateCounter();
            var multiDrop = CreateMultiDropMode(mainConf.multiDrop);

            var generators = new List<ItemGenerator>();
            // Slot 0 stays null so generator positions start at 1. The manager's loops start at 1,
            // and GenerateElementModel uses the generator ID directly as the index into this list.
            generators.Add(null);//since ID starts from 1...its easier this way :(
            var igConfigs = mainConf.itemGenerators;
            for (int i = 0; i < igConfigs.Count; ++i) {
                var g = CreateItemGenerator(epHelper, wItems, igCounter, multiDrop, igConfigs[i], mainConf.MinRedCarpetOnBoard, mainConf.ContinuesRedCarpetRollsStop);
                generators.Add(g);
            }
            // This must come after every generator is built, because conditions register generic
            // prototypes through GetSharedPrototype and the expansion needs the shared colors
            // gathered by CreateWeightedItems. Counter registration comes last so it also sees the
            // variants the expansion creates.
            epHelper.InitAllSpecialTypes(wItems.SharedColors);
            igCounter.RegisterAllElementPrototypes(epHelper.SharedPrototypes);

            var manager = new ItemGeneratorManager(generators, wItems, igCounter,  multiDrop);
            return manager;
        }
    }

    //CreateHelpers for manager
    private ElementPrototypeHelper CreateElementPrototypeHelper() {
        var newEP = new ElementPrototypeHelper();
        return newEP;
    }

    private WeightedItems CreateWeightedItems(WeightedItemsConfig conf, ElementPrototypeHelper epHelper) {
        var newWItems = new WeightedItems();
        newWItems.InitElemWeights(conf.weights, epHelper);
        return newWItems;
    }

    private MultiDropMode CreateMultiDropMode(MultiDropModeConfig conf) {
        // A missing config means no multi-drop mode, and conditions then receive null.
        if (conf == null) {
            return null;
        }
        int minInterval = conf.minInterval;
        int maxInterval = conf.maxInterval;
        // With both ends zero, the countdown drawn after each activation is 99999 successful
        // switches.
        if (minInterval == 0 && maxInterval == 0) {
            minInterval = maxInterval = MAX_COUNT;
        }
        var multiDrop = new MultiDropMode(conf.initCountDown, minInterval, maxInterval, conf.maxSpawnPerRound);
        return multiDrop;
    }

    //CreateHelper for Generator
    private ItemGenerator CreateItemGenerator(ElementPrototypeHelper epHelper,
                                              WeightedItems wItems,
                                              ItemGenerateCounter igCounter,
                                              MultiDropMode dropMode,
                                              ItemGeneratorConfig conf,
                                              int minRedCarpetOnBoard,
                                              bool continuesRedCarpetRollsStop) {
        var gconditions = new List<IGenerateCondition>();
        GeneratorWeightedItems myWeights = null;
        // Per-generator weights are optional; when they are absent, null is passed on to the
        // default condition.
        if (conf.weightConfig != null) {
            myWeights = new GeneratorWeightedItems();
            myWeights.Init(conf.weightConfig.mode, conf.weightConfig.weights, epHelper);
        }

        // Conditions are appended in a fixed order: default, preset queue, round based,
        // elimination, keep, then red carpet rolls.
        if (conf.defaultConfig != null) {
            gconditions.Add(CreateGenerateConditionDefault(epHelper, wItems, igCounter, dropMode, conf.defaultConfig, myWeights));
        }

        if (conf.presetQueueConfig != null) {
            gconditions.Add(CreateGenerateConditionItemQueue(epHelper, conf.presetQueueConfig, wItems));
        }

        for (int i = 0; i < conf.roundConfigs.Count; ++i) {
            gconditions.Add(CreateGenerateConditionRoundBased(epHelper, igCounter, conf.roundConfigs[i], wItems));
        }

        for (int i = 0; i < conf.elimConfigs.Count; ++i) {
            gconditions.Add(CreateGenerateConditionItemElim(epHelper, igCounter, conf.elimConfigs[i], wItems));
        }

        for (int i = 0; i < conf.keepConfigs.Count; ++i) {
            gconditions.Add(CreateGenerateConditionKeep(epHelper, wItems, igCounter, conf.keepConfigs[i]));
        }
        // Red carpet rolls are added only when the generator asks for them and the level sets a
        // positive minimum on board.
        if (conf.GeneRedCarpetRolls && minRedCarpetOnBoard > 0) {
            gconditions.Add(CreateGenerateConditionRedCarpetRolls(epHelper, igCounter, minRedCarpetOnBoard, continuesRedCarpetRollsStop));
        }

        var newGenerator = new ItemGenerator(gconditions, conf.generatorID);
        return newGenerator;
    }

    private GenerateConditionItemQueue CreateGenerateConditionItemQueue(ElementPrototypeHelper epHelper, ItemGenerateConditionPresetQueueConfig conf, WeightedItems wItems) {
        var elems = new List<ElementPrototype>();
        for (int i = 0; i < conf.elements.Count; ++i) {
            // Each queued element is resolved to its shared prototype, and the configured order is
            // kept.
            elems.Add(epHelper.GetSharedPrototype(conf.elements[i]));
        }

        var items = new GenerateConditionItemQueue(epHelper, elems, conf.cycleTimes, wItems);
        return items;
    }

    private GenerateConditionKeep CreateGenerateConditionKeep(ElementPrototypeHelper epHelper,
                                                               WeightedItems wItems,
                                                               ItemGenerateCounter igCounter,
                                                               ItemGenerateConditionKeepConfig conf) {
        MTDebug.LogError("Shouldn't have KeepCondition in Pirate!!!");
        var ep = epHelper.GetSharedPrototype(conf.element);
        // Board counting is registered on the linked generic prototype when one is set, otherwise
        // on the prototype itself.
        if (ep.CountedEp != null) {
            igCounter.RegisterCountsOnBoard(ep.CountedEp);
        } else {
            igCounter.RegisterCountsOnBoard(ep);
        }

        // A maxOnBoard of zero or less means no upper bound.
        int maxCount = conf.maxOnBoard > 0 ? conf.maxOnBoard : MAX_COUNT;
        int expectedMoves = 0;
        if (conf.expectedMoves.Count > 0) {
            // One value is picked at random, since Unity's int Random.Range excludes its max; an
            // empty list gives 0.
            expectedMoves = conf.expectedMoves[Random.Range(0, conf.expectedMoves.Count)];
        }
        var keep = new GenerateConditionKeep(epHelper, wItems, igCounter, ep, conf.minOnBoard, maxCount, conf.startSpawn, expectedMoves);
        return keep;
    }

    private GenerateConditionDefault CreateGenerateConditionDefault(ElementPrototypeHelper epHelper,
                                                    WeightedItems wItems,
                                                    ItemGenerateCounter igCounter,
                                                    MultiDropMode mDropMode,
                                                    ItemGenerateConditionDefaultConfig conf,
                                                    GeneratorWeightedItems gwi) {
        // An element appears in a map only when its setting is active, so absence means no limit
        // or no change.
        var maxLimitData = new Dictionary<ElementPrototype, int>();
        var maxRoundData = new Dictionary<ElementPrototype, int>();
        var maxTotalData = new Dictionary<ElementPrototype, int>();
        var reductionRate = new Dictionary<ElementPrototype, float>();

        for (int i = 0; i < conf.data.Count; ++i) {
            ElementConfig ecDefault = conf.data[i].Key;
            ItemGenerateConditionDefaultConfig.DefaultConditionData dData = conf.data[i].Value;
            // If two entries resolve to the same shared prototype, the Add calls below throw.
            var newEPDefault = epHelper.GetSharedPrototype(ecDefault);
            // Only elements with a positive on-board cap need their board count tracked.
            if (dData.maxLimit > 0) {
                maxLimitData.Add(newEPDefault, dData.maxLimit);
                igCounter.RegisterCountsOnBoard(newEPDefault);
            }

            if (dData.maxSpawnPerRound > 0) {
                maxRoundData.Add(newEPDefault, dData.maxSpawnPerRound);
            }

            // Unlike the other settings, a total of zero is kept in the map; only negative values
            // are left out.
            if (dData.maxSpawnTotal >= 0) {
                var actualAmount = CorrectData(newEPDefault, dData.maxSpawnTotal);
                maxTotalData.Add(newEPDefault, actualAmount);
            }

            // The rate is given in percent and stored as a fraction, so 40 becomes 0.4. A rate of
            // exactly 100 is left out of the map.
            if (dData.reductionRate != 100) {
                reductionRate.Add(newEPDefault, dData.reductionRate * 0.01f);
            }
        }

        var defaultCondition = new GenerateConditionDefault(epHelper, maxLimitData, maxRoundData, maxTotalData, reductionRate, wItems, igCounter, mDropMode, gwi);
        // The multi-drop mode must have this condition bound before it can count its drops or hand
        // back its element.
        if (mDropMode != null) {
            mDropMode.BindGenerateCondition(defaultCondition);
        }
        return defaultCondition;
    }

    /// <summary>
    /// Only MusicNote totals are adjusted. The first target of type Element with subtype 6 whose
    /// numReq is smaller than the total caps it, so a total of 10 against a numReq of 6 logs an
    /// error and returns 6. Other totals pass through unchanged.
    /// </summary>
    private int CorrectData(ElementPrototype ep, int originalData) {
        if (ep.Type != ElementType.MusicNote) {
            return originalData;
        }
        List<TargetModel> aList = _targetModels;
        for (int i = 0; i < aList.Count; ++i) {
            if (aList[i].type == ItemType.Element && aList[i].subType == 6 && originalData > aList[i].numReq) {
                MTDebug.LogError("wrong music note config!!!" + originalData);
                return aList[i].numReq;
            }
        }
        return originalData;
    }

    private GenerateConditionRoundBased CreateGenerateConditionRoundBased(ElementPrototypeHelper epHelper,
                                                                           ItemGenerateCounter igCounter,
                                                                           ItemGenerateConditionRoundConfig conf,
                                                                           WeightedItems wItems) {
        var ec = conf.element;
        var ep = epHelper.GetSharedPrototype(ec);
        int minInterval = conf.minInterval;
        int maxInterval = conf.maxInterval;
        // Per-round and total caps of zero or less mean no limit. When both interval ends are
        // zero, both are set to MAX_COUNT.
        int maxAmount = conf.maxGenePerRound > 0 ? conf.maxGenePerRound : MAX_COUNT;
        int maxTotal = conf.maxGeneTotal > 0 ? conf.maxGeneTotal : MAX_COUNT;
        if (minInterval == 0 && maxInterval == 0) {
            minInterval = maxInterval = MAX_COUNT;
        }
        var timeBased = new GenerateConditionRoundBased(epHelper, ep, igCounter, wItems, conf.initCountDown, minInterval, maxInterval, maxAmount, maxTotal);
        return timeBased;
    }

    private GenerateConditionElim CreateGenerateConditionItemElim(ElementPrototypeHelper epHelper,
                                                             ItemGenerateCounter igCounter,
                                                             ItemGenerateConditionElimConfig conf,
                                                             WeightedItems wItems) {
        var ep = epHelper.GetSharedPrototype(conf.element);
        // An elimination condition always has its element counted on board, whatever the config
        // says.
        igCounter.RegisterCountsOnBoard(ep);
        int maxAmount = conf.maxGenePerRound > 0 ? conf.maxGenePerRound : MAX_COUNT;
        int maxTotal = conf.maxGeneTotal > 0 ? conf.maxGeneTotal : MAX_COUNT;
        int maxOnBoard = conf.maxOnBoard > 0 ? conf.maxOnBoard : MAX_COUNT;
        bool continueStop = conf.continuesElimStop;
        var elim = new GenerateConditionElim(epHelper, ep, igCounter, wItems, maxAmount, maxTotal, maxOnBoard, continueStop);
        return elim;
    }

    private GenerateConditionRedCarpetRolls CreateGenerateConditionRedCarpetRolls(ElementPrototypeHelper epHelper, ItemGenerateCounter generateCounter, int minRedCarpetOnBoard, bool continuesRedCarpetRollsStop) {
        // The lookup adds the RedCarpetRolls prototype to the shared cache, so it is among the
        // prototypes registered with the counter later.
        var ep = epHelper.GetSharedPrototype(ElementType.RedCarpetRolls, ElementColor.None);
        return new GenerateConditionRedCarpetRolls(epHelper, generateCounter, minRedCarpetOnBoard, continuesRedCarpetRollsStop);
    }

    /// <summary>
    /// Returns null; no test manager is built.
    /// </summary>
    public ItemGeneratorManager CreateTestItemGeneratorManager() {
        return null;
    }

    private WeightedItems CreateTestWeightedItems() {
        return null;
    }
}
