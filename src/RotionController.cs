/*
 * Turns the object about z so that its local up axis points along its latest movement in the xy
 * plane.
 */
using UnityEngine;

public class RotionController : MonoBehaviour
{
		Vector3 _lastPosition;
		
		// Use this for initialization
		void Start ()
		{
				InitPosition ();
		}
		
		// Update is called once per frame
		void Update ()
		{		
				Vector3 newLoc = transform.position;
				Vector2 direction = new Vector2 (newLoc.x - _lastPosition.x, newLoc.y - _lastPosition.y);
				
				// Smaller moves keep the old baseline, so they add up until together they pass the
				// threshold.
				if (direction.magnitude <= 0.001)
						return;
				
				float rotation = Vector2.Angle (Vector2.up, direction);
				
				if (direction.x > 0) {
						rotation = -rotation;	
				}				
				transform.localRotation = Quaternion.Euler (0, 0, rotation);
				
				_lastPosition = newLoc;
		}
		
		public void InitPosition ()
		{
				_lastPosition = transform.position;
		}
		
}
