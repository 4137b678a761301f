using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class testFloorAnim : MonoBehaviour
{
    public SpriteRenderer FloorBlock;
    public int RowNum;
    public int LineNum;

    Vector2 blockSize;
    public List<UnityEngine.GameObject> floorBlocks;

    // Use this for initialization
    void Awake()
    {
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            GridBlock();
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            StartCoroutine(PlayAnim());
        }
    }

    [ContextMenu("生成地板")]
    void GridBlock()
    {
        // Removes from the end so indices stay valid; the FloorBlock template is never destroyed
        // even if it is in the list.
        if (floorBlocks != null)
        {
            for (int i = floorBlocks.Count - 1; i >= 0; i--)
            {
                var block = floorBlocks[i];
                floorBlocks.RemoveAt(i);
                if (block != null && block != FloorBlock.gameObject)
                {
                    // DestroyImmediate is used because this also runs from the context menu in
                    // edit mode, where deferred Destroy does not work.
                    DestroyImmediate(block);
                }
            }
        }
        else
        {
            floorBlocks = new List<GameObject>();
        }

        blockSize = FloorBlock.size;
        int maxNum = Mathf.Max(RowNum, LineNum);
        int minNum = Mathf.Min(RowNum, LineNum);
        int midNum = Mathf.Min(maxNum, LineNum);
        bool transpose = RowNum < LineNum;
        // Builds the grid in square shells growing from the corner. For row i it adds (i,0)…(i,i),
        // then column i above it, e.g. i=2 adds (2,0),(2,1),(2,2),(1,2),(0,2). If minNum is at
        // most i, only the first minNum cells of that row are made. With more lines than rows,
        // row and line are swapped when creating each block.
        for (int i = 0; i < maxNum; i++)
        {
            for (int j = 0; j < minNum; j++)
            {
                GameObject block = CreateBlock(transpose ? j : i, transpose ? i : j);
                floorBlocks.Add(block);
                if (j == i)
                {
                    for (int k = i - 1; k >= 0; k--)
                    {
                        GameObject block2 = CreateBlock(transpose ? i : k, transpose ? k : i);
                        floorBlocks.Add(block2);
                    }
                    break;
                }
            }
        }

        Debug.Log("  aa  " + floorBlocks.Count);
    }

    GameObject CreateBlock(int row, int line)
    {

        GameObject obj = GameObject.Instantiate(FloorBlock.gameObject);
        obj.transform.SetParent(FloorBlock.transform.parent, false);
        // Row offsets along y and line offsets along x, one block size per step.
        obj.transform.localPosition = FloorBlock.transform.localPosition + new Vector3(blockSize.x * line, blockSize.y * row, 0);
        return obj;
    }

    IEnumerator PlayAnim()
    {
        // Blocks are coloured in list order, one every 0.1 s, so the shell order from GridBlock
        // shows as an outward sweep.
        for (int j = 0; j < floorBlocks.Count; j++)
        {
            var sr = floorBlocks[j].gameObject.GetComponent<SpriteRenderer>();
            sr.color = Color.red;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
