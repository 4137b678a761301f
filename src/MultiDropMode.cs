/*
 * Periodically turns on a multi-drop round in which the Jelly picked by a bound generate condition
 * is handed back once more. A countdown of successful switches, received through ModelBinder,
 * decides when a round becomes active. A condition registers its Jelly with
 * RegisterElementPrototype and then asks TryGetElementPrototype for a repeat. Per-condition
 * counters cap the drops, and OnDestroy must be called to unbind the switch handler.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class MultiDropMode {
    private int _initCount;
    private int minInterval;
    private int maxInterval;
    private int maxLimit;
    private const int MAX_CONTINUOUS_DROP = 2;
    private Dictionary<IGenerateCondition, int> spawnCounters;
    private Dictionary<IGenerateCondition, ElementPrototype> registeredElements;
    private bool _activeThisRound;
    private int _count;

    public MultiDropMode(List<int> initCounts, int minInterval, int maxInterval, int maxLimit) {
        _initCount = 0;
        if (initCounts.Count > 0) {
            // The start countdown is picked at random from the list; an empty list gives 0, which
            // activates a round at once.
            _initCount = initCounts[Random.Range(0, initCounts.Count)];
        }
        _count = _initCount;
        this.minInterval = minInterval;
        this.maxInterval = maxInterval;
        this.maxLimit = maxLimit;
        _activeThisRound = false;
        spawnCounters = new Dictionary<IGenerateCondition, int>();
        registeredElements = new Dictionary<IGenerateCondition, ElementPrototype>();
        ModelBinder.BindProp(ModelPropKey.SuccessfulSwitch.ToString(), OnSuccessfulSwitch);

        // Here Reset only redraws the countdown, since no condition is bound yet.
        if (_count <= 0) {
            _activeThisRound = true;
            Reset();
        }
    }

    public void BindGenerateCondition(IGenerateCondition igc) {
        // Binding the same condition twice makes Dictionary.Add throw.
        spawnCounters.Add(igc, 0);
        registeredElements.Add(igc, null);
    }

    public ElementPrototype TryGetElementPrototype(IGenerateCondition igc) {
        if (!_activeThisRound) {
            return null;
        }
        // Counters alternate. Registering makes a counter odd, so the next call returns the stored
        // Jelly and makes it even, and a further call returns null until another Jelly is
        // registered: register (1), repeat (2), null.
        if (spawnCounters[igc] % MAX_CONTINUOUS_DROP == 0 ) {
            return null;
        }
        CountSpawn(igc);
        return registeredElements[igc];
    }

    public void RegisterElementPrototype(IGenerateCondition igc, ElementPrototype ep) {
        // Only Jelly is remembered, and only during an active round.
        if (!_activeThisRound || ep.Type != ElementType.Jelly) {
            return;
        }
        CountSpawn(igc);
        registeredElements[igc] = ep;
    }

    private void CountSpawn(IGenerateCondition igc) {
        spawnCounters[igc]++;
        // Exceeding maxLimit for any one condition ends the round for all of them.
        if (spawnCounters[igc] > maxLimit) {
            _activeThisRound = false;
        }
    }

    private void OnSuccessfulSwitch(object obj) {
        _activeThisRound = false;
        // Each successful switch closes the current round. When the countdown reaches zero, a new
        // round starts immediately.
        if (--_count > 0) {
            return;
        }
        _activeThisRound = true;
        Reset();
    }

    private void Reset() {
        List<IGenerateCondition> keys = new List<IGenerateCondition>(spawnCounters.Keys);
        for(int i = 0; i < keys.Count; ++i) {
            IGenerateCondition igc = keys[i];
            spawnCounters[igc] = 0;
            registeredElements[igc] = null;
        }
        // This is an inclusive draw: Unity's int Random.Range excludes its max, hence the +1.
        _count = Random.Range(minInterval, maxInterval + 1);
    }

    public void OnDestroy() {
        ModelBinder.UnbindProp(ModelPropKey.SuccessfulSwitch.ToString(), OnSuccessfulSwitch);
    }

    public string GetDebugInfo() {
        return "initCount:" + _initCount + " minInterval:" + minInterval + " maxInterval:" + maxInterval + " maxDropPerRound:" + maxLimit + " countDown:" + _count;
    }
}
