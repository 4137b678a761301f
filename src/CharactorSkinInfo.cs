using UnityEngine;

/// <summary>
/// The mesh and material of a character skin prefab.
/// </summary>
public class CharactorSkinInfo : MonoBehaviour
{
    public Mesh CharactorMesh;
    public Material CharactorMaterial;
}
