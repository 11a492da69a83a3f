/*
 * Tracks which triggers the player is touching and drives the hint panel. Touching an "item" shows
 * its first child, and a click or Circle press calls GetItem on it unless the Meboshi camera
 * window, the item list or the player menu is open. Touching "kage" or "daiza" turns on light or
 * light2 and lets E start Setsumei. The message coroutines wait for input, show the panel and
 * text, pause a second, wait for another press, then hide the panel and clear setsumei.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Shikai : MonoBehaviour
{
    /// <summary>
    /// True while an item trigger is touched. It is cleared after a pickup or on exit, and
    /// RoomMeboshi.Hantei reads it.
    /// </summary>
    public bool able;
    public bool kogenhit;
    public ItemList list;
    GameObject target;
    GameObject targetUI;
    Item item;
    Kogen kogen;
    public Meboshi meboshi;

    public bool GoKage;

    public bool itemsetch;

    public GameObject panel;

    public GameObject bunsyo;

    public Text buntext;

    /// <summary>
    /// Blocks E from starting Setsumei again while it runs. Every message coroutine clears it when
    /// it finishes.
    /// </summary>
    public bool setsumei;

    public GameObject light;

    public GameObject light2;

    public Player_camera playercam;

    /// <summary>
    /// Once set, later E presses skip the first explanation line.
    /// </summary>
    public bool setsumeizumi;

    // Start is called before the first frame update
    void Start()
    {
        able = false;
        setsumei = false;
        list = FindObjectOfType<ItemList>();
        meboshi = FindObjectOfType<Meboshi>();
        // GameObject.Find only finds active objects, so the panel must be active when the scene
        // starts; it is hidden after its text is cached.
        panel = GameObject.Find("ItemHatsuGet/HintPanel");
        buntext = panel.transform.GetChild(0).GetComponent<Text>();
        panel.SetActive(false);
        light.SetActive(false);
        light2.SetActive(false);
       
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Circle button"))
        {


            if (able)
            {
                Debug.Log("dekita?");

                // Clicks are ignored while Meboshi's camera window is open.
                if (!meboshi.cameraWindow_M.activeSelf)
                {
                    Debug.Log("dekita?2");

                    if (!list.open && ! playercam.isMenuOpen)
                    {
                        Debug.Log("dekita?3");


                        target.GetComponent<Item>().GetItem();

                        // Clearing able stops repeated clicks from calling GetItem again until a
                        // trigger is entered anew.
                        able = false;

                    }
                }
            }
        }

        // E does nothing while the item list is open. The setsumei check prevents a second
        // explanation from starting over a running one.
        if (Input.GetKeyDown(KeyCode.E) && !list.open)
        {
            Debug.Log("E1");
            if (GoKage || itemsetch)
            {
                Debug.Log("E2");
                if (!setsumei)
                {
                    Debug.Log("E3");
                    setsumei = true;
                    Startsetsumei();
                }
            }
        }
    }

    /// <summary>
    /// Uses the Item cached on the last non-kogen item entry. OnTriggerExit clears it, so this must
    /// be called while that trigger is still touched.
    /// </summary>
    public void Kekka(int num)
    {
        item.Result(num, meboshi.cameraWindow_M);
    }

    /// <summary>
    /// Uses the Kogen cached on entry, with the same condition of still touching that trigger.
    /// </summary>
    public void Kogenmeboshi(int num)
    {
        kogen.result(num, meboshi.cameraWindow_M);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "item")
        {
            able = true;
            target = other.gameObject;
            // An item's first child is shown while the player is in range and hidden again on
            // exit.
            targetUI = target.transform.GetChild(0).gameObject;
            targetUI.SetActive(true);
            if(targetUI == null)
            {
                Debug.Log("見つからないよ");
            }

            //トリガーに触れたアイテムのNameに"kogen"が含まれているかどうか
            if (other.gameObject.name.Contains("kogen"))
            {
                kogen = target.GetComponent<Kogen>();
                kogenhit = true;
            }
            else
            {
                item = target.GetComponent<Item>();
            }
           
        }

        if (other.gameObject.tag == "kage")
        {
            GoKage = true;

            // light is optional; entry still enables E without it.
            if (light != null)
            {
                light.SetActive(true);
                Debug.Log("光出てきた？");
            }
        }

        if (other.gameObject.tag == "daiza")
        {
            itemsetch = true;
            if(light2 != null)
            {
                light2.SetActive(true);
                Debug.Log("光出てきた？");
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        // Leaving an item hides the prompt of the object being left and clears able and all cached
        // targets.
        if (other.gameObject.tag == "item") 
        {
            able = false;
            target = other.gameObject;
            targetUI = target.transform.GetChild(0).gameObject;
            targetUI.SetActive(false);
            target = null;
            targetUI = null;
            // kogenhit is reset only when a Kogen was cached.
            if (kogen != null)
            {
                kogenhit = false;
                kogen = null;
            }
            if(item != null)
            {
                item = null;
            }
        }

        if (other.gameObject.tag == "kage")
        {
            GoKage = false;
            if (light != null)
            {
                light.SetActive(false);
                Debug.Log("光消えた？");
            }
        }

        if (other.gameObject.tag == "daiza")
        {
            itemsetch = false;
            if (light2 != null)
            {
                light2.SetActive(false);
                Debug.Log("光消えた？");
            }
        }

    }

    public void Startsetsumei()
    {
        StartCoroutine(Setsumei());
    }

    IEnumerator Setsumei()
    {
        // The text is only shown when the item list count is zero; otherwise setsumei is cleared
        // at once, so E and the other windows keep working.
        if (list.count != 0)
        {
            setsumei = false;
            yield break;
        }
        panel.SetActive(true);
        bunsyo.SetActive(true);
        // The first line shows only until setsumeizumi is set. After that, this coroutine shows
        // only the second line.
        if (!setsumeizumi)
        {
            buntext.text = "もう片方の台座と\n壁にある影のようなものが気になる";

            // The one-second pause keeps each line up at least that long before a press can
            // dismiss it.
            yield return new WaitForSeconds(1.0f);

            // Polls once per frame until a click or Circle press arrives.
            while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
            {
                yield return null;
            }
            setsumeizumi = true;
        }
        buntext.text = "この台座の上に\n何か置けるかもしれない";

        yield return new WaitForSeconds(1.0f);

        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        setsumei = false;
    }

    public void Monai()
    {
        StartCoroutine(MonaiSetsumei());
    }

    IEnumerator MonaiSetsumei()
    {
 
        // StartCoroutine runs up to the first yield at once, so a press that went down in the
        // calling frame opens the panel immediately.
        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        panel.SetActive(true);
        bunsyo.SetActive(true);
        buntext.text = "新しいものは何も見当たらなかった…";

        yield return new WaitForSeconds(1.0f);

        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        setsumei = false;
    }

    public void Hokaike()
    {
        StartCoroutine(HokaikeSetsumei());
    }

    IEnumerator HokaikeSetsumei()
    {

        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }

        // Shows two lines, each closed by its own press.
        panel.SetActive(true);
        bunsyo.SetActive(true);
        buntext.text = "もう何もないようだ";

        yield return new WaitForSeconds(1.0f);

        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        buntext.text = "他の部屋を見たほうが良さそうだ";

        yield return new WaitForSeconds(1.0f);

        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        setsumei = false;
    }

    public void KageHint(int num)
    {
        StartCoroutine(KageHintGet(num));
    }

    IEnumerator KageHintGet(int num)
    {
        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        panel.SetActive(true);
        bunsyo.SetActive(true);
        // Hints 2 and 3 share their first line, and only hint 3 adds a second page. Any other num
        // leaves the previous text in place.
        if (num==1)
        {
            buntext.text = "2つの台座のようなものが見える";
        }else if(num==2)
        {
            buntext.text = "2つの台座のようなものと\n壁の奥に影のようなものが見える";

        }else if(num == 3)
        {
            buntext.text = "2つの台座のようなものと\n壁の奥に影のようなものが見える";
        }
        yield return new WaitForSeconds(1.0f);

        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }

        // The extra page for hint 3 needs one more pause and one more press before the panel
        // closes.
        if(num == 3)
        {
            buntext.text = "影を作るには光と\nそれを遮るものが必要だろう";
            yield return new WaitForSeconds(1.0f);

            while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
            {
                yield return null;
            }
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        setsumei = false;
    }

    public void nanimonai()
    {
        StartCoroutine(Nanimonakatta());
    }

    IEnumerator Nanimonakatta()
    {
        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        // Shown when the room's tokatsu flag is set. The panel closes after a single press.
        panel.SetActive(true);
        bunsyo.SetActive(true);
        buntext.text = "ここで使っても何もなさそうだ";

        yield return new WaitForSeconds(1.0f);

        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        setsumei = false;
    }

    public void firstroom()
    {
        StartCoroutine(firstHint());
    }

    IEnumerator firstHint()
    {
        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        // Shown when the room's first flag is set, with the same single-press close.
        panel.SetActive(true);
        bunsyo.SetActive(true);
        buntext.text = "別の部屋につながっていそうな通路がある";

        yield return new WaitForSeconds(1.0f);

        while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }
        bunsyo.SetActive(false);
        panel.SetActive(false);
        setsumei = false;
    }
}
