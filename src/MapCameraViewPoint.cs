/*
 * Holds an inspector-set local target position and orthographic size for MapCamera.ViewViewPoint.
 */
using UnityEngine;

public class MapCameraViewPoint : MonoBehaviour {

    [SerializeField]
    private Vector3 _targetView;

    public float cameraOrthographicSize = 0;

    public Vector3 TargetView {
        get
        {
            return _targetView;
        }
    }
}
