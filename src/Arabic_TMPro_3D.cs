using UnityEngine;


public class Arabic_TMPro_3D : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	

}
