using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item window: keeps the names of the collected items it shows.
/// </summary>
public class UIItemManager : Singleton<UIItemManager>
{
    private List<string> items = new List<string>();

    public void AddItem(string itemName)
    {
        items.Add(itemName);
    }
}
