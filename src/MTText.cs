/*
 * Text subclass that replaces its text with CorrectWithLineWrapping(null, this, 0) output whenever
 * A is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyAlphabetArabic;


public class MTText : Text 
{
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            text = EasyArabicCore.CorrectWithLineWrapping(null, this, 0);
        }
    }
}
