/*
 * Light-source stone that shows explanation popups through a shared panel. result starts Setsumei
 * when num is above 2 and Hazure otherwise. Both wait for the given object to go inactive, set
 * shikai.setsumei (which keeps ItemList from opening the inventory), and clear it after a left
 * click. KogenGets deactivates the object when ItemList's first-pickup popup ends, and KogenGet
 * runs a two-step message that also hides the gate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Kogen : MonoBehaviour
{
    private ItemList ItemList;
    public GameObject panel;
    public GameObject bunsyo;
    public Text buntext;
    public GameObject gate;
    public Shikai shikai;
    private GameObject ADXManager;
    private void Start()
    {
        this.ItemList = GameObject.Find("List").GetComponent<ItemList>();
        panel.SetActive(false);
        bunsyo.SetActive(false);
        ADXManager = GameObject.Find("ADXManager");
    }
    
    private void Update()
    {
    }
    
    /// <summary>
    /// For example, num 3 gives the detailed text and num 2 the vague one.
    /// </summary>
    public void result(int num, GameObject obj)
    {
        if(num > 2)
        {
            StartCoroutine(Setsumei(obj));
        }
        else
        {
            StartCoroutine(Hazure(obj));
        }
    }
    
    public void KogenGets()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// shikai.setsumei stays set for the whole sequence, blocking the inventory. The second text
    /// waits one second before accepting a click; without that wait, the click that closed the
    /// first text would be seen again in the same frame and close it at once.
    /// </summary>
    public IEnumerator KogenGet()
    {
        shikai.setsumei = true;
        yield return new WaitForSeconds(1f);
        gate.SetActive(false);
        panel.SetActive(true);
        bunsyo.SetActive(true);
        buntext.text = "どこかで使えるかもしれない";
        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }
        buntext.text = "探索を続けよう";
        yield return new WaitForSeconds(1f);
        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        shikai.setsumei = false;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits until obj is inactive, so the popup appears only after that object has been hidden.
    /// </summary>
    private IEnumerator Setsumei(GameObject obj)
    {
        while (obj.activeSelf)
        {
            yield return null;
        }
        shikai.setsumei = true;
        panel.SetActive(true);
        bunsyo.SetActive(true);
        buntext.text = "詳しく見たところ、\n光源になりそうな石であることがわかった";

        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        shikai.setsumei = false;
    }
    private IEnumerator Hazure(GameObject obj)
    {
        while (obj.activeSelf)
        {
            yield return null;
        }
        shikai.setsumei = true;
        panel.SetActive(true);
        bunsyo.SetActive(true);
        buntext.text = "少し光って見えるが、\n一見ただの石のようだ";

        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        shikai.setsumei = false;
    }
}
