/*
 * Each frame, sets every renderer under this object, inactive ones included, to the order of the
 * collider marker found by an upward ray at its position, plus orderOffset.
 */
using UnityEngine;

public class SetSortingOrder : MonoBehaviour
{
    public int orderOffset;

    Renderer[] RendererList;
    int[] primitiveSortingOrder;
    Collider CurrentOrderTag;	//order tag for map

    void OnEnable()
    {
        // OnEnable can run before Start, so the renderers are collected here if that has not
        // happened yet.
        if (primitiveSortingOrder == null)
        {
            InitRender();
        }
        UpdateSortingOrder();
    }

    // Use this for initialization
    void Start()
    {
        InitRender();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSortingOrder();
    }

    void UpdateSortingOrder()
    {
        RaycastHit hit;
        Vector3 pos = transform.position;
        pos.y = 98f;
        Ray ray = new Ray(pos, Vector3.up);
        // Renderers change only when a different marker is hit and its name ends in a number after
        // the last underscore. For example, "area_5" with orderOffset 2 gives 7. No hit, or a
        // non-numeric name, leaves the current orders as they are.
        if (Physics.Raycast(ray, out hit, 9f))
        {
            if (CurrentOrderTag != hit.collider)
            {
                CurrentOrderTag = hit.collider;
                int currentOrder = 0;
                var items = CurrentOrderTag.name.Split('_');
                var lastItem = items.Length >= 1 ? items[items.Length - 1] : "null";

                if (int.TryParse(lastItem, out currentOrder))
                {
                    for (var i = RendererList.Length - 1; i >= 0; i--)
                    {
                        if (RendererList[i] != null)
                        {
                            RendererList[i].sortingOrder = currentOrder + orderOffset;
                        }
                    }
                }
            }
        }
    }

    void InitRender()
    {
        RendererList = GetComponentsInChildren<Renderer>(true);
        // Records each renderer's sortingOrder as it was found at initialisation.
        primitiveSortingOrder = new int[RendererList.Length];
        for (var i = RendererList.Length - 1; i >= 0; i--)
        {
            primitiveSortingOrder[i] = RendererList[i].sortingOrder;
        }
    }
}
