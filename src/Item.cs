/*
 * Pickable world item that hands itself to the ItemList on the object named List and then hides
 * its own first child. Result starts one of two coroutines depending on whether num is below 10.
 * Each coroutine waits until the given object goes inactive and sets ItemList.open, which stops
 * PMove's movement. It then shows the panel with text chosen by kagi and closes it on the next
 * left click.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    public string iname;
    private ItemList ItemList;
    public Sprite Image;
    private GameObject light;
    public GameObject panel;
    public GameObject bunsyo;
    public Text buntext;
    public Shikai Shikai;
    public bool kagi;
    private void Start()
    {
        this.ItemList = GameObject.Find("List").GetComponent<ItemList>();
        panel.SetActive(false);
        bunsyo.SetActive(false);
    }
    private void Update()
    {
    }
    /// <summary>
    /// Additem stores the item in a slot and may deactivate or hide this object; child 0 is hidden
    /// afterwards either way.
    /// </summary>
    public void GetItem()
    {
        if (this.ItemList == null)
        {
            Debug.Log("Itemlistがないよ");
        }
        this.ItemList.Additem(this, gameObject, Image);
        this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
    }
    /// <summary>
    /// Turns on child 1, so the object needs at least two children.
    /// </summary>
    public void ItemHakkou()
    {
        light = this.gameObject.transform.GetChild(1).gameObject;
        light.SetActive(true);
    }
    /// <summary>
    /// For example, num 9 shows the detailed text and num 10 shows the vague one.
    /// </summary>
    public void Result(int num, GameObject obj)
    {
        if (num < 10)
        {
            StartCoroutine(Setsumei(obj));
        }
        else
        {
            StartCoroutine(Hazure(obj));
        }
    }
    private IEnumerator Setsumei(GameObject obj)
    {
        while (obj.activeSelf)
        {
            yield return null;
        }
        ItemList.open = true;
        panel.SetActive(true);
        bunsyo.SetActive(true);
        if (kagi)
        {
            buntext.text = "取っ手のようなものが見える\n回して見ると良いかもしれない";
        }
        else
        {
            buntext.text = "詳しく見たところ、\nただの石であることが分かった";
        }
        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        ItemList.open = false;
    }
    private IEnumerator Hazure(GameObject obj)
    {
        while (obj.activeSelf)
        {
            yield return null;
        }
        ItemList.open = true;
        panel.SetActive(true);
        bunsyo.SetActive(true);
        if (kagi)
        {
            buntext.text = "不思議な形のオブジェだ";
        }
        else
        {
            buntext.text = "ただの石のようだが、\n詳しいことはわからない…";
        }
        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        ItemList.open = false;
    }
}
