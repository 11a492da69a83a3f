/*
 * On start, finds the scene's ItemList, logs it and its first kazu stored items, then has it warn
 * about any null entries.
 */
using UnityEngine;

public class FuruiSceneManager : MonoBehaviour
{
    private void Start()
    {
        ItemList itemlist = FindObjectOfType<ItemList>();
        Debug.Log(string.Format("ItemList found = {0}", itemlist));
        for (int i = 0; i < itemlist.kazu; i++)
        {
            Debug.Log(string.Format("items[{0}] = {1}", i, itemlist.items[i]));
        }
        itemlist.ObjectSetchi();
    }
    private void Update()
    {
    }
}
