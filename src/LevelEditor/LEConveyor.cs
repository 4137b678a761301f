/*
 * Stores a conveyor cell's entry and exit directions as indices into fourDirections, plus optional
 * in and out ids edited as numbers in the property panel. UpdateDirection changes one or both
 * directions from an editing gesture and redraws once the component has started. UpdateView then
 * draws a forward or turn sprite, mirrors and rotates it from the exit direction, and shows id
 * flags on the grid. Serialize and Deserialize map the fields to a "conveyor" dictionary in the
 * cell JSON.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using QuabeRex.Utils;

namespace LevelEditor 
{
	public class LEConveyor : LECellProperty
	{
		[SerializeField]
		int _inDirectionIndex;
		[SerializeField]
		int _outDirectionIndex;
		/// <summary>
		/// An id of zero or less means none: Serialize drops the key and UpdateView removes the
		/// flag.
		/// </summary>
		[SerializeField]
		int _teleInId;
		[SerializeField]
		int _teleOutId;

		public LEConveyor ()
		{

		}

		public Direction inDirection
		{
			get
			{
				return fourDirections [_inDirectionIndex];
			}
			set
			{
				// A direction outside fourDirections, such as None, is ignored and the current
				// index is kept.
				int index = Array.IndexOf (fourDirections, value);
				if (index != -1)
				{
					_inDirectionIndex = index;
				}
			}
		}

		public Direction outDirection
		{
			get
			{
				return fourDirections [_outDirectionIndex];
			}
			set
			{
				int index = Array.IndexOf (fourDirections, value);
				if (index != -1)
				{
					_outDirectionIndex = index;
				}
			}
		}
			
		#region override
		public override string PropertyName() 
		{
			return "Conveyor";
		}

		public override bool UpdateDirection(Direction direction, bool isOut, bool reset)
		{
			// The method returns whether either index changed; None is refused outright.
			if (direction == Direction.None) { return false; }

			int oldIn = _inDirectionIndex;
			int oldOut = _outDirectionIndex;

			if (reset)
			{
				inDirection = direction;
				outDirection = direction;
			}
			else
			{
				// The dot products below rely on dirToV2 giving axis-aligned unit vectors, so the
				// results are exactly 0 or ±1.
				Vector2 dirVector = DirectionUtil.dirToV2 (direction);
				Vector2 inDir = DirectionUtil.dirToV2 (inDirection);
				Vector2 outDir = DirectionUtil.dirToV2 (outDirection);
				// sameDir is true when entry and exit are perpendicular, that is, when the piece
				// currently turns.
				bool sameDir = Vector2.Dot (inDir, outDir) == 0;

				if (sameDir)
				{
					// On a turn, the new direction replaces whichever end it lies along; with in
					// Up and out Left, Down replaces in.
					if (Mathf.Abs (Vector2.Dot (dirVector, inDir)) == 1)
					{
						inDirection = direction;
					}
					else if (Mathf.Abs (Vector2.Dot (dirVector, outDir)) == 1)
					{
						outDirection = direction;
					}
				}
				else
				{
					// On a straight piece, a perpendicular direction bends it at the end chosen by
					// isOut, while a parallel one, even the reverse, sets both ends and keeps the
					// piece straight.
					if (Mathf.Abs (Vector2.Dot (dirVector, inDir)) == 0)
					{
						if (isOut)
						{
							outDirection = direction;
						}
						else
						{
							inDirection = direction;
						}
					}
					else
					{
						inDirection = direction;
						outDirection = direction;
					}
				}
			}

			bool ret = (_inDirectionIndex != oldIn
				|| _outDirectionIndex != oldOut);
			
			// The view is redrawn only when something changed and the component has started.
			if (ret && _isStarted) { UpdateView(); }
			return ret;
		}
			
		public override bool Equals(LECellProperty other)
		{
			if (other is LEConveyor)
			{
				LEConveyor otherProperty = other as LEConveyor;
				return otherProperty._inDirectionIndex == _inDirectionIndex
					&& otherProperty._outDirectionIndex == _outDirectionIndex
					&& otherProperty._teleInId == _teleInId
					&& otherProperty._teleOutId == _teleOutId;
			}

			return false;
		}

		public override List<RectTransform> GetPropertyInfoView(bool includeTitle)
		{
			List<RectTransform> infoViews = base.GetPropertyInfoView (true);
			{
				PropertyInputView inIdView = PropertyViewManager.Current.CreateInputView();
				Action<string> OnValueChange = delegate(string value)
				{
					// Each handler reads its own input's number on every change.
					_teleInId = inIdView.numberValue;
				};
				inIdView.SetView ("In ID", _teleInId.ToString(), true, OnValueChange);
				infoViews.Add(inIdView.GetComponent<RectTransform>());
			}

			{
				PropertyInputView outIdView = PropertyViewManager.Current.CreateInputView();
				Action<string> OnValueChange = delegate(string value)
				{
					_teleOutId = outIdView.numberValue;
				};
				outIdView.SetView ("Out ID", _teleOutId.ToString(), true, OnValueChange);
				infoViews.Add(outIdView.GetComponent<RectTransform>());
			}

			return infoViews;
		}

		public override bool CopyFrom(LECellProperty other)
		{
			var property = other as LEConveyor;
			if (property == null) { return false; }

			_inDirectionIndex = property._inDirectionIndex;
			_outDirectionIndex = property._outDirectionIndex;
			_teleInId = property._teleInId;
			_teleOutId = property._teleOutId;
			return base.CopyFrom(other);
		}

		public override bool CanDeserialize(MTJSONObject cellData)
		{
			return cellData["conveyor"] != null;
		}

		public override bool Deserialize(MTJSONObject cellData)
		{
			//conveyor
			MTJSONObject cJson = cellData["conveyor"];
			if(cJson!=null)
			{
				// Both directions default to the Direction value 0 when absent and pass through
				// GetFourDirectionIndex.
				_outDirectionIndex = GetFourDirectionIndex ((Direction)cJson.GetInt ("outDirection",0));
				_inDirectionIndex = GetFourDirectionIndex ((Direction)cJson.GetInt ("inDirection",0));
				_teleInId = cJson.GetInt ("teleInId", 0);
				_teleOutId = cJson.GetInt ("teleOutId",0);

				return base.Deserialize (cellData);
			}

			return false;
		}

		public override bool Serialize(MTJSONObject cellData)
		{
			MTJSONObject cJson = cellData["conveyor"];
			if (cJson == null || cJson.isDict == false)
			{
				cJson = MTJSONObject.CreateDict();
				cellData.Add("conveyor", cJson);
			}
			// Directions are written as Direction values, not as indices.
			cJson.Set ("outDirection", (int)fourDirections [_outDirectionIndex]);
			cJson.Set ("inDirection", (int)fourDirections [_inDirectionIndex]);

			if (_teleInId > 0) {
				cJson.Set ("teleInId", _teleInId);
			} else {
				cJson.Remove ("teleInId");
			}

			if (_teleOutId > 0) {
				cJson.Set ("teleOutId", _teleOutId);
			} else {
				cJson.Remove ("teleOutId");
			}
			return base.Serialize (cellData);
		}

		public override void RemoveSelfFromCellData(MTJSONObject cellData)
		{
			cellData.Remove("conveyor");
		}

		protected override void UpdateView()
		{
			Direction outDirection = fourDirections [_outDirectionIndex];
			Vector2 outDirVector = DirectionUtil.dirToV2 (outDirection);
			Direction inDirection = fourDirections [_inDirectionIndex];
			Vector2 inDirVector = DirectionUtil.dirToV2 (inDirection);

			bool turn = (outDirection != inDirection);
			// A turn is mirrored when the 2D cross product of out and in is zero or negative, so
			// one turn sprite covers both turning senses.
			bool flipX = turn && (outDirVector.x * inDirVector.y - outDirVector.y * inDirVector.x <= 0);
			string conveyorName = "LEConveyor" + (turn ? "Turn" : "Forward");
			SetSprite(LEAssets.current.GetSprite(conveyorName));

			Vector3 localScale = new Vector3 (1, 1, 1);
			if(flipX)
			{
				localScale.x = -localScale.x;
			}
			transform.localScale = localScale;

			Vector3 localEulerAngles = new Vector3 (0, 0, 0);
			// Rotation follows the exit direction, and the mirrored turn uses the opposite angle
			// pairing; for example, Up gives -90 normally and 90 when flipped.
			if(outDirection == Direction.Up)
			{
				localEulerAngles.z = flipX ? 90 : -90;
			}
			else if(outDirection == Direction.Left)
			{
				localEulerAngles.z = flipX ? 180 : 0;
			}
			else if(outDirection == Direction.Right)
			{
				localEulerAngles.z = flipX ? 0 : 180;
			}
			else if(outDirection == Direction.Down)
			{
				localEulerAngles.z = flipX ? -90 : 90;
			}
			transform.localEulerAngles = localEulerAngles;

			if (!isUI) {
				if (_teleInId > 0) {
					// Flags sit just inside the cell edge: in at -0.45 on x, and out at 0.45 on x
					// for straight pieces or 0.45 on y for turns, with a tiny z offset from the
					// sprite.
					AddIDFlag (_teleInId, transform, new Vector3(-0.45f, 0, -0.00001f), "InIDFlag");
				} else {
					RemoveIDFlag (transform, "InIDFlag");
				}

				if (_teleOutId > 0) {
					AddIDFlag (_teleOutId, transform, new Vector3(turn ? 0 : 0.45f, turn ? 0.45f : 0, -0.00001f), "OutIDFlag");
				} else {
					RemoveIDFlag (transform, "OutIDFlag");
				}
			} else {
				// UI previews never show id flags.
				RemoveIDFlag (transform, "InIDFlag");
				RemoveIDFlag (transform, "OutIDFlag");
			}

			base.UpdateView();
		}
		#endregion
	}
}
