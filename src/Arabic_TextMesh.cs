/*
 * On start, rewrites the attached TextMesh text once through EasyArabicCore.CorrectString.
 */
using UnityEngine;


public class Arabic_TextMesh : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        GetComponent<TextMesh>().text = EasyAlphabetArabic.EasyArabicCore.CorrectString( GetComponent<TextMesh>().text, 0, false);
    }


}
