/*
 * Holds a road node model for a scene object and has no behaviour of its own.
 */
using UnityEngine;

public class RoadNodeView : MonoBehaviour
{
	RoadNodeModel _model;
	public RoadNodeModel model
	{
		get { return _model; }
		set { _model = value; }
	}
}
