/*
 * Reads gamepad input every frame: the left stick drives the Move_addC component, and the Triangle
 * button, D-pad and Circle button drive the inventory UI of the ItemList singleton. Several
 * ItemList members (choicing, nowIndex, tukaeru, read, MoveNow) are reached through reflection by
 * name, so this handler reads and changes the same state ItemList uses, and renaming any of them
 * breaks this class only at runtime. Latch flags turn each held D-pad direction into a single
 * event. A description runs as a coroutine that shows a panel and waits for the next Circle press
 * before hiding it. Stick values, D-pad values and connected controller names are logged every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ControllerInputHandler_nocamera : MonoBehaviour
{
    /// <summary>
    /// Must be assigned in the Inspector; once ItemList.instance exists it is called every frame,
    /// with either HandleMovement or ResetControllerOverride.
    /// </summary>
    public Move_addC playerMove;

    /// <summary>
    /// Each latch is true while its D-pad direction stays past 0.5, so holding a direction fires
    /// once, and the latch clears when the axis falls back.
    /// </summary>
    private bool dpadRightPressed = false;
    private bool dpadLeftPressed = false;
    private bool dpadUpPressed = false;
    private bool dpadDownPressed = false;
    public DiceRotate_M diceRotateM;


    void Update()
    {
        // Nothing runs, movement included, until the ItemList singleton exists.
        if (ItemList.instance == null)
            return;

        // DiceRotate_M.Update reads the same Triangle press in its own frame to open or close the
        // dice window.
        HandlePlayerMovement();
        HandleInventoryControl();
        Debug.Log(string.Format("L-Stick: {0}, {1}",
            Input.GetAxis("Horizontal Stick-L"),
            Input.GetAxis("Vertical Stick-L")));

        Debug.Log(string.Format("DPad: {0}, {1}",
            Input.GetAxis("D-Pad Horiziontal"),
            Input.GetAxis("D-Pad Vertical")));

        if (Input.GetButtonDown("Triangle button"))
        {
            Debug.Log("Triangle pressed");
        }

        // 接続されているコントローラの名前を出力
        string[] controllers = Input.GetJoystickNames();
        foreach (string name in controllers)
        {
            Debug.Log("接続されたコントローラ: " + name);
        }

    }

    void HandlePlayerMovement()
    {
        float h = Input.GetAxis("Horizontal Stick-L");
        float v = Input.GetAxis("Vertical Stick-L");

        // The dead zone is checked per axis, but both raw values are forwarded: h=0.05, v=0.3
        // passes, and h=0.05 still reaches HandleMovement.
        if (Mathf.Abs(h) > 0.1f || Mathf.Abs(v) > 0.1f)
        {
            playerMove.HandleMovement(h, v);
        }
        else
        {
            // Runs on every frame the stick rests inside the dead zone, not only on release.
            playerMove.ResetControllerOverride();
        }
    }

    void HandleInventoryControl()
    {
        // 三角ボタンでインベントリの開閉
        if (Input.GetButtonDown("Triangle button"))
        {
            // The inventory component's enabled state always follows the new open value.
            ItemList.instance.open = !ItemList.instance.open;
            ItemList.instance.inventory.enabled = ItemList.instance.open;
            Debug.Log("[Controller] Inventory " + (ItemList.instance.open ? "opened" : "closed"));
        }

        if (ItemList.instance.open)
        {
            // Picks the mode: false means browsing slots with left and right, true means choosing
            // with up and down. The cast requires the field to be a bool.
            bool choicing = GetPrivateField<bool>(ItemList.instance, "choicing");
            // Unsmoothed raw values let the 0.5 thresholds react on the first frame of a press.
            // The axis names must match Input Manager entries.
            float dpadX = Input.GetAxisRaw("D-Pad Horiziontal");
            float dpadY = Input.GetAxisRaw("D-Pad Vertical");

            if (!choicing)
            {
                // 右に移動
                if (dpadX > 0.5f)
                {
                    // MoveNow gets +1 here and -1 for left, once per press.
                    if (!dpadRightPressed)
                    {
                        CallPrivateMethod(ItemList.instance, "MoveNow", 1);
                        dpadRightPressed = true;
                    }
                }
                else dpadRightPressed = false;

                // 左に移動
                if (dpadX < -0.5f)
                {
                    if (!dpadLeftPressed)
                    {
                        CallPrivateMethod(ItemList.instance, "MoveNow", -1);
                        dpadLeftPressed = true;
                    }
                }
                else dpadLeftPressed = false;

                // 説明文表示
                // A description already showing is closed by this press, not opened again.
                if (Input.GetButtonDown("Circle button") && !ItemList.instance.read)
                {
                    // Only reachable while browsing, not while the choice UI is up.
                    InvokeItemDescription();
                }
            }
            else
            {
                // 選択UIの上下移動
                if (dpadY > 0.5f)
                {
                    if (!dpadUpPressed)
                    {
                        // Up moves the sentaku cursor onto tsukau and sets tukaeru true. Down
                        // below does the opposite, so the cursor and tukaeru stay in agreement.
                        SetSentakuPosition("tsukau");
                        SetPrivateField(ItemList.instance, "tukaeru", true);
                        dpadUpPressed = true;
                    }
                }
                else dpadUpPressed = false;

                if (dpadY < -0.5f)
                {
                    if (!dpadDownPressed)
                    {
                        SetSentakuPosition("tsukawanai");
                        SetPrivateField(ItemList.instance, "tukaeru", false);
                        dpadDownPressed = true;
                    }
                }
                else dpadDownPressed = false;
            }
        }
    }
    /// <summary>
    /// Reads nowIndex by reflection and takes the sprite from sloti at the same index, or null if
    /// that image is missing. The description is chosen by substring of the item's GameObject name,
    /// tested in order, so a name like "Item12" matches "Item1" first.
    /// </summary>
    void InvokeItemDescription()
    {
        int nowIndex = GetPrivateField<int>(ItemList.instance, "nowIndex");
        GameObject[] items = ItemList.instance.items;
        Image[] slotImages = ItemList.instance.sloti;

        // An out-of-range index or an empty slot does nothing and logs nothing.
        if (nowIndex >= 0 && nowIndex < items.Length && items[nowIndex] != null)
        {
            string itemName = items[nowIndex].name;
            Sprite sprite = null;
            if (slotImages != null && nowIndex < slotImages.Length && slotImages[nowIndex] != null)
                sprite = slotImages[nowIndex].sprite;

            if (itemName.Contains("Item1")) StartCoroutine(ItemDescriptionCoroutine(ItemList.instance.getpanel, sprite, ItemList.instance.item1bunsyo));
            else if (itemName.Contains("Item2")) StartCoroutine(ItemDescriptionCoroutine(ItemList.instance.getpanel, sprite, ItemList.instance.item2bunsyo));
            else if (itemName.Contains("Item3")) StartCoroutine(ItemDescriptionCoroutine(ItemList.instance.getpanel, sprite, ItemList.instance.item3bunsyo));
            else Debug.Log("何もないよ");
        }
    }

    /// <summary>
    /// Needs panel to have an Image on its first child. Setting read to true stops
    /// HandleInventoryControl from starting a second description.
    /// </summary>
    IEnumerator ItemDescriptionCoroutine(GameObject panel, Sprite sprite, GameObject bunsyo)
    {
        panel.SetActive(true);
        Image img = panel.transform.GetChild(0).GetComponent<Image>();
        img.sprite = sprite;
        bunsyo.SetActive(true);
        SetPrivateField(ItemList.instance, "read", true);

        // A coroutine runs up to its first yield in the frame it starts, when GetButtonDown is
        // still true for the opening press. Without this yield the loop would exit at once and
        // close the panel immediately.
        yield return null;

        while (!Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }

        panel.SetActive(false);
        img.sprite = null;
        bunsyo.SetActive(false);
        SetPrivateField(ItemList.instance, "read", false);
    }

    /// <summary>
    /// With choicing and tukaeru both true, it hides the panel, ends choicing, and places an object
    /// on daiza1 for Item2 when shikai.GoKage, or on daiza2 for Item3 when shikai.itemsetch. With
    /// tukaeru false, it resets the cursor to tsukau and closes the choice. With choicing false and
    /// tukaeru true, it does nothing.
    /// </summary>
    void SimulateConfirmSelection()
    {
        bool choicing = GetPrivateField<bool>(ItemList.instance, "choicing");
        bool tukaeru = GetPrivateField<bool>(ItemList.instance, "tukaeru");
        int nowIndex = GetPrivateField<int>(ItemList.instance, "nowIndex");
        GameObject[] items = ItemList.instance.items;

        if (choicing && tukaeru)
        {
            ItemList.instance.panelObject.SetActive(false);
            SetPrivateField(ItemList.instance, "choicing", false);

            if (items[nowIndex] != null && items[nowIndex].name.Contains("Item2") && ItemList.instance.shikai.GoKage)
            {
                ItemList.instance.ObjectSet(ItemList.instance.daiza1);
            }
            else if (items[nowIndex] != null && items[nowIndex].name.Contains("Item3") && ItemList.instance.shikai.itemsetch)
            {
                ItemList.instance.ObjectSet(ItemList.instance.daiza2);
            }

        }
        else if (!tukaeru)
        {
            SetSentakuPosition("tsukau");
            SetPrivateField(ItemList.instance, "tukaeru", true);
            ItemList.instance.panelObject.SetActive(false);
            SetPrivateField(ItemList.instance, "choicing", false);
        }
    }

    /// <summary>
    /// Any value other than "tsukau" moves the cursor to tsukawanai.
    /// </summary>
    void SetSentakuPosition(string target)
    {
        RectTransform sentakuRect = ItemList.instance.sentaku.GetComponent<RectTransform>();
        if (target == "tsukau")
            sentakuRect.anchoredPosition = ItemList.instance.tsukau.GetComponent<RectTransform>().anchoredPosition;
        else
            sentakuRect.anchoredPosition = ItemList.instance.tsukawanai.GetComponent<RectTransform>().anchoredPosition;
    }

    // ========= リフレクション補助関数 =========

    T GetPrivateField<T>(object obj, string fieldName)
    {
        // Finds public and non-public instance fields. The (T) cast unboxes, so T must be the
        // field's exact type, for example int for nowIndex.
        return (T)obj.GetType().GetField(fieldName,
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(obj);
    }

    /// <summary>
    /// A null object or an unknown field logs a warning and changes nothing. A value of the wrong
    /// type makes SetValue throw.
    /// </summary>
    void SetPrivateField<T>(object obj, string fieldName, T value)
    {
        if (obj == null)
        {
            Debug.LogWarning("SetPrivateField called on null object for field: " + fieldName);
            return;
        }

        var flags = System.Reflection.BindingFlags.NonPublic
                  | System.Reflection.BindingFlags.Public
                  | System.Reflection.BindingFlags.Instance;

        var fieldInfo = obj.GetType().GetField(fieldName, flags);
        if (fieldInfo == null)
        {
            Debug.LogWarning($"Field '{fieldName}' not found on type '{obj.GetType().Name}'");
            return;
        }

        fieldInfo.SetValue(obj, value);
    }

    /// <summary>
    /// Looks only for non-public instance methods, and passes exactly one argument.
    /// </summary>
    void CallPrivateMethod(object obj, string methodName, object arg)
    {
        obj.GetType().GetMethod(methodName,
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(obj, new object[] { arg });
    }
}
