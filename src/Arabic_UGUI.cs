/*
 * On start, replaces the attached UI Text content once with EasyArabicCore.CorrectWithLineWrapping
 * output, passing that component and 1.
 */
using UnityEngine;
using UnityEngine.UI;


public class Arabic_UGUI : MonoBehaviour {

    private Text textComponent;

	// Use this for initialization
	void Start () {
        textComponent  = GetComponent<Text>();

        GetComponent<Text>().text = EasyAlphabetArabic.EasyArabicCore.CorrectWithLineWrapping(textComponent.text, textComponent, 1);


    }
	

}
