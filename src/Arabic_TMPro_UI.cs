using UnityEngine;


public class Arabic_TMPro_UI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	

}
