/*
 * Keeps a pool of item objects that only grows, fills the first ones with the active task keys
 * from the user's data and hides the rest. Show refreshes it each time, and UpdateView can also be
 * called on its own.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The task list of the Task status: one MapUITaskItem for each active task, or "Content/CommingSoon"
/// when none is left.
/// </summary>
public class MapUITask : MapUIBase
{
    public MapUITaskItem itemPrefab;
    public Transform itemParent;
    public GameObject commingSoon;

    private readonly List<MapUITaskItem> _items = new List<MapUITaskItem>();

    protected override void Awake()
    {
        base.Awake();
        // The prefab is only a template, so it stays hidden and only its clones show.
        itemPrefab.gameObject.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        UpdateView();
    }

    public void UpdateView()
    {
        List<string> tasks = GameManager.Instance.User.GetTasks(TaskStatus.Active);
        for (int i = 0; i < tasks.Count; i++)
        {
            // An item is made only when there are more tasks than items, and items are never
            // destroyed.
            if (i >= _items.Count)
            {
                _items.Add(Instantiate(itemPrefab, itemParent));
            }
            _items[i].taskKey = tasks[i];
            _items[i].name = tasks[i];
            _items[i].gameObject.SetActive(true);
        }
        // Items beyond the task count are hidden but kept for later calls.
        for (int i = tasks.Count; i < _items.Count; i++)
        {
            _items[i].gameObject.SetActive(false);
        }
        commingSoon.SetActive(tasks.Count == 0);
    }
}
