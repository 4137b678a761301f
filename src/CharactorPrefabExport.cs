using UnityEngine;

/// <summary>
/// Holds no state, and its Start and Update do nothing.
/// </summary>
public class CharactorPrefabExport : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }    
}
