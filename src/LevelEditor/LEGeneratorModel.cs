/*
 * Holds one level generator's settings (an id, an element-weight table, four condition sub-models
 * and a red-carpet flag) and converts them to and from a JSON dictionary. Deserialize fills the
 * fields from a dictionary and clears any sub-model whose key is absent. Serialize writes the
 * fields back into a given or new dictionary, updates existing sub-objects in place and removes
 * keys for empty sections. The two Copy methods move one weight entry between an LEElementWeight
 * and its JSON form.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;
using LevelEditor;

namespace LevelEditor
{
	public class LEGeneratorModel  {
		
		private int _id;
		private MTJSONObject _elemWeights;
		private LEGenDefaultModel _def;
		private LEGenPresetQueueModel _presetQueue;
		private LEGenRoundModel _round;
		private LEGenElimModel _elim;

		public bool elemWeightsEnabled;
		public bool geneRedCarpetRolls;

		public LEGeneratorModel (int id) {
			_id = id;
			_def = new LEGenDefaultModel ();
			_presetQueue = new LEGenPresetQueueModel ();
			_round = new LEGenRoundModel ();
			_elim = new LEGenElimModel ();
			elemWeightsEnabled = false;
			// The weights are kept as a wrapper dictionary holding "mode" and an "elemWeights"
			// list, because the elemWeights getter and Serialize read that inner key.
			_elemWeights = MTJSONObject.CreateDict ();
			_elemWeights.Add ("mode", 0);
			_elemWeights.Add ("elemWeights", MTJSONObject.CreateList ());
			geneRedCarpetRolls = false;
		}

		public int id {
			get {
				return _id;
			}
		}

		/// <summary>
		/// List of element weights configured for this generator
		/// </summary>
		public MTJSONObject elemWeights {
			get {
				// Returns the inner list, not the wrapper. After Deserialize replaces the wrapper
				// with a clone of "generatorWeights", this reads that clone's "elemWeights" entry.
				return _elemWeights["elemWeights"];
			}
		}

		public LEGenDefaultModel def {
			get {
				return _def;
			}
		}

		public LEGenPresetQueueModel presetQueue {
			get {
				return _presetQueue;
			}
		}

		public LEGenRoundModel round {
			get {
				return _round;
			}
		}

		public LEGenElimModel elim {
			get {
				return _elim;
			}
		}

		public void Deserialize(MTJSONObject data) {
			_id = data.GetInt ("generatorID");
			// "weightedItems" takes priority over "generatorWeights". It is stored as the bare
			// list and wrapped here with mode 0, whereas "generatorWeights" is cloned whole as the
			// wrapper.
			MTJSONObject o1 = data ["weightedItems"];
			if (o1 != null) {
				elemWeightsEnabled = true;
				_elemWeights.Set ("mode", 0);
				_elemWeights.Set ("elemWeights", o1.Clone ());
			} else {
				MTJSONObject o2 = data ["generatorWeights"];
				elemWeightsEnabled = (o2 != null);
				if (elemWeightsEnabled) {
					_elemWeights = o2.Clone ();
				} else {
					_elemWeights.Set ("mode", 0);
					// The list is cleared in place, so the wrapper and its "mode" key stay
					// available to later reads.
					_elemWeights["elemWeights"].list.Clear();
				}
			}
			if (data ["geneConditionDefault"] != null) {
				_def.Deserialize (data["geneConditionDefault"]);
			} else {
				_def.Clear ();
			}
			if (data ["geneConditionPresetQueue"] != null) {
				_presetQueue.Deserialize (data["geneConditionPresetQueue"]);
			} else {
				_presetQueue.Clear ();
			}
			if (data ["geneConditionElim"] != null) {
				_elim.Deserialize (data["geneConditionElim"]);
			} else {
				_elim.Clear ();
			}
			if (data ["geneConditionRound"] != null) {
				_round.Deserialize (data["geneConditionRound"]);
			} else {
				_round.Clear ();
			}

			// A missing flag reads as false.
			geneRedCarpetRolls = data.GetBool ("geneRedCarpetRolls", false);
		}

		/// <summary>
		/// When an existing dictionary is passed, keys this method does not touch survive, and
		/// sub-models serialize into their existing objects.
		/// </summary>
		public MTJSONObject Serialize(MTJSONObject data = null) {
			if (data == null) {
				data = MTJSONObject.CreateDict ();
			}
			data.Set ("generatorID", _id);
			if (elemWeightsEnabled) {
				// "weightedItems" is dropped in both branches, so the output only ever carries the
				// "generatorWeights" form.
				data.Remove ("weightedItems");
				data.Set ("generatorWeights", _elemWeights.Clone ());
			} else {
				data.Remove ("weightedItems");
				data.Remove ("generatorWeights");
			}
			// The default condition is written when weights are off or the weight list has
			// entries. Weights switched on with an empty list removes it.
			if (!elemWeightsEnabled || _elemWeights["elemWeights"].count > 0) {
				MTJSONObject o = data ["geneConditionDefault"];
				if (o != null) {
					_def.Serialize (o);
				} else {
					data.Add ("geneConditionDefault", _def.Serialize ());
				}
			} else {
				data.Remove ("geneConditionDefault");
			}

			// Sections with zero elements are removed rather than written empty.
			if (_presetQueue.elementCount > 0) {
				MTJSONObject o = data ["geneConditionPresetQueue"];
				if (o != null) {
					_presetQueue.Serialize (o);
				} else {
					data.Add ("geneConditionPresetQueue", _presetQueue.Serialize ());
				}
			} else {
				data.Remove ("geneConditionPresetQueue");
			}

			if (_round.elementCount > 0) {
				MTJSONObject o = data ["geneConditionRound"];
				if (o != null) {
					_round.Serialize (o);
				} else {
					data.Add ("geneConditionRound", _round.Serialize ());
				}
			} else {
				data.Remove ("geneConditionRound");
			}

			if (_elim.elementCount > 0) {
				MTJSONObject o = data ["geneConditionElim"];
				if (o != null) {
					_elim.Serialize (o);
				} else {
					data.Add ("geneConditionElim", _elim.Serialize ());
				}
			} else {
				data.Remove ("geneConditionElim");
			}

			data.Set ("geneRedCarpetRolls", geneRedCarpetRolls);
			return data;
		}

		public void CopyElemWeightToData(LEElementWeight elemWeight, MTJSONObject data) {
			MTJSONObject elemData = data ["element"];
			if (elemData == null) {
				elemData = MTJSONObject.CreateDict ();
				data.Add ("element", elemData);
			}
			elemData.Set ("type", (int)elemWeight.type);
			// Fields are omitted at their defaults (subType 0 or less, color 0, hp 1 or less).
			// CopyDataToElemWeight reads missing keys back as 0, 0 and 1, so hp 1 round-trips as
			// an absent key.
			if (elemWeight.subType > 0) {
				elemData.Set ("subType", elemWeight.subType);
			} else {
				elemData.Remove ("subType");
			}
			if (elemWeight.color != 0) {
				elemData.Set ("color", (int)elemWeight.color);
			} else {
				elemData.Remove ("color");
			}
			if (elemWeight.hp > 1) {
				elemData.Set ("hp", elemWeight.hp);
			} else {
				elemData.Remove ("hp");
			}
			data.Set ("weight", elemWeight.weight);
		}

		public void CopyDataToElemWeight(MTJSONObject data, LEElementWeight elemWeight) {
			// Type and weight have no defaults and are read directly from the data.
			elemWeight.type = (ElementType)data ["element"] ["type"].i;
			elemWeight.subType = data ["element"].GetInt ("subType", 0);
			elemWeight.color = (ElementColor)data ["element"].GetInt ("color", 0);
			elemWeight.hp = data ["element"].GetInt ("hp", 1);
			elemWeight.weight = data ["weight"].i;
		}
	}
}
