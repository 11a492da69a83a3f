/*
 * Turns gamepad input into player movement, look and inventory actions on the ItemList singleton.
 * Update does nothing until ItemList.instance exists, then runs movement, look, inventory
 * handling, logging and the return-to-title check in that order. Inventory handling reaches
 * ItemList's non-public fields and methods (choicing, tukaeru, nowIndex, read, MoveNow) through
 * reflection helpers, so those names must match ItemList exactly. D-pad axes become single presses
 * through per-direction latch flags, and an item description runs as a coroutine that keeps read
 * true until Circle closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class ControllerInputHandler : MonoBehaviour
{
    public Move_addC playerMove;
    public Player_camera playerCam;
    public Transform cameraHolder;    // カメラのピッチ
    public Transform playerBody;      // プレイヤー本体の横回転
    public float lookSpeed = 3f;

    /// <summary>
    /// Pitch starts at 0 whatever the holder's scene rotation is, and is kept within -90 to 90
    /// degrees.
    /// </summary>
    private float xRotation = 0f;
    /// <summary>
    /// Each latch is set on the frame its D-pad direction passes 0.5 and cleared once it falls
    /// back, so holding the pad moves one step only.
    /// </summary>
    private bool dpadRightPressed = false;
    private bool dpadLeftPressed = false;
    private bool dpadUpPressed = false;
    private bool dpadDownPressed = false;

    void Update()
    {
        if (ItemList.instance == null)
            return;

        HandlePlayerMovement();
        HandleCameraRotation();
        HandleInventoryControl();

        Debug.Log($"L-Stick: {Input.GetAxis("Horizontal Stick-L")}, {Input.GetAxis("Vertical Stick-L")}");
        Debug.Log($"R-Stick: {Input.GetAxis("Horizontal Stick-R")}, {Input.GetAxis("Vertical Stick-R")}");
        Debug.Log($"DPad: {Input.GetAxis("D-Pad Horiziontal")}, {Input.GetAxis("D-Pad Vertical")}");

        // GetButtonDown stays true for the whole frame, so this log and HandleInventoryControl
        // both see the same Triangle press.
        if (Input.GetButtonDown("Triangle button"))
            Debug.Log("Triangle pressed");

        foreach (var name in Input.GetJoystickNames())
        {
            Debug.Log("接続されたコントローラ: " + name);
        }

        HandleReturnTitle();
    }

    void HandlePlayerMovement()
    {
        float h = Input.GetAxis("Horizontal Stick-L");
        float v = Input.GetAxis("Vertical Stick-L");

        // Either axis beyond 0.1 counts as input, and both raw values are passed on, the smaller
        // one included.
        if (Mathf.Abs(h) > 0.1f || Mathf.Abs(v) > 0.1f)
        {
            playerMove.HandleMovement(h, v); // ★ 追加：明示的に通常移動を解除
        }
        else
        {
            playerMove.ResetControllerOverride(); // ★ 入力がなければ通常移動を許可
        }
    }

    void HandleCameraRotation()
    {
        float lookX = Input.GetAxis("Horizontal Stick-R");
        float lookY = Input.GetAxis("Vertical Stick-R");

        // プレイヤー全体をX方向に回す（水平回転）
        if (Mathf.Abs(lookX) > 0.1f)
        {
            // Degrees per frame, not scaled by deltaTime: lookX 0.5 with lookSpeed 3 turns 1.5
            // degrees each frame.
            playerBody.Rotate(Vector3.up * lookX * lookSpeed);
        }

        // カメラ（＋カメラホルダー）をY方向に回す（上下回転）
        if (Mathf.Abs(lookY) > 0.1f)
        {
            xRotation -= lookY * lookSpeed;
            xRotation = Mathf.Clamp(xRotation, -90f, 90f);
            cameraHolder.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        }
    }

    void HandleInventoryControl()
    {
        if (Input.GetButtonDown("Triangle button"))
        {
            // The open flag and the inventory component's enabled state are toggled together so
            // they stay in step.
            ItemList.instance.open = !ItemList.instance.open;
            ItemList.instance.inventory.enabled = ItemList.instance.open;
            Debug.Log("[Controller] Inventory " + (ItemList.instance.open ? "opened" : "closed"));
        }

        if (ItemList.instance.open)
        {
            // Read every frame through reflection; choicing decides between moving through slots
            // and picking in the use/don't-use window.
            bool choicing = GetPrivateField<bool>(ItemList.instance, "choicing");

            float dpadX = Input.GetAxisRaw("D-Pad Horiziontal");
            float dpadY = Input.GetAxisRaw("D-Pad Vertical");

            if (!choicing)
            {
                if (dpadX > 0.5f)
                {
                    if (!dpadRightPressed)
                    {
                        // MoveNow is non-public on ItemList, so it is invoked by reflection with 1
                        // or -1.
                        CallPrivateMethod(ItemList.instance, "MoveNow", 1);
                        dpadRightPressed = true;
                    }
                }
                else
                    dpadRightPressed = false;

                if (dpadX < -0.5f)
                {
                    if (!dpadLeftPressed)
                    {
                        CallPrivateMethod(ItemList.instance, "MoveNow", -1);
                        dpadLeftPressed = true;
                    }
                }
                else
                    dpadLeftPressed = false;

                // A description already showing is closed by this press, not opened again.
                if (Input.GetButtonDown("Circle button") && !ItemList.instance.read)
                {
                    InvokeItemDescription();
                }
            }
            else
            {
                if (dpadY > 0.5f)
                {
                    if (!dpadUpPressed)
                    {
                        // Up and down each move the cursor and set tukaeru, so the highlight and
                        // the value stored in ItemList stay paired.
                        SetSentakuPosition("tsukau");
                        SetPrivateField<bool>(ItemList.instance, "tukaeru", true);  // "使う" にセット
                        dpadUpPressed = true;
                    }
                }
                else
                    dpadUpPressed = false;

                if (dpadY < -0.5f)
                {
                    if (!dpadDownPressed)
                    {
                        SetSentakuPosition("tsukawanai");
                        SetPrivateField<bool>(ItemList.instance, "tukaeru", false); // "使わない" にセット
                        dpadDownPressed = true;
                    }
                }
                else
                    dpadDownPressed = false;
            }
        }
    }

    void HandleReturnTitle()
    {
        // Fires on the frame the second of the two buttons goes down while the first is held.
        if ((Input.GetButtonDown("Share button") || Input.GetButtonDown("Option button")) && Input.GetButton("Share button") && Input.GetButton("Option button"))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Title"); 
        }
    }

    /// <summary>
    /// Toggles the menu on playerCam when Option goes down.
    /// </summary>
    void HandleMenu()
    {
        if (Input.GetButtonDown("Option button"))
        {
            playerCam.ToggleMenu();
        }
    }

    void InvokeItemDescription()
    {
        // The slot index is read by reflection; the bounds and null checks make an empty or
        // out-of-range slot do nothing.
        int idx = GetPrivateField<int>(ItemList.instance, "nowIndex");
        GameObject[] holders = ItemList.instance.items;
        Image[] sloti = ItemList.instance.sloti;

        if (idx >= 0 && idx < holders.Length && holders[idx] != null)
        {
            string objName = holders[idx].name;
            Sprite iconSprite = null;
            // The icon is optional: with no matching Image slot the panel opens with a null
            // sprite.
            if (sloti != null && idx < sloti.Length && sloti[idx] != null)
            {
                iconSprite = sloti[idx].sprite;
            }

            // Names are matched by substring in this order, so a name such as Item12 is taken as
            // Item1; a name with none of the three only logs.
            if (objName.Contains("Item1"))
            {
                StartCoroutine(ItemDescriptionCoroutine(ItemList.instance.getpanel, iconSprite, ItemList.instance.item1bunsyo));
            }
            else if (objName.Contains("Item2"))
            {
                StartCoroutine(ItemDescriptionCoroutine(ItemList.instance.getpanel, iconSprite, ItemList.instance.item2bunsyo));
            }
            else if (objName.Contains("Item3"))
            {
                StartCoroutine(ItemDescriptionCoroutine(ItemList.instance.getpanel, iconSprite, ItemList.instance.item3bunsyo));
            }
            else
            {
                Debug.Log("何もないよ");
            }
        }
    }

    IEnumerator ItemDescriptionCoroutine(GameObject panel, Sprite sprite, GameObject bunsyo)
    {
        panel.SetActive(true);
        // The panel's first child must carry an Image; its sprite is cleared again on close.
        Image panelImage = panel.transform.GetChild(0).GetComponent<Image>();
        panelImage.sprite = sprite;
        bunsyo.SetActive(true);
        // Setting read stops InvokeItemDescription from starting a second coroutine while this one
        // waits.
        SetPrivateField<bool>(ItemList.instance, "read", true);

        // From the next frame, so the press that opened it does not close it, waits until Circle
        // is pressed, then restores the panel, text and read flag.
        yield return null;
        while (!Input.GetButtonDown("Circle button"))
        {
            yield return null;
        }

        panel.SetActive(false);
        panelImage.sprite = null;
        bunsyo.SetActive(false);
        SetPrivateField<bool>(ItemList.instance, "read", false);
    }

    /// <summary>
    /// With choicing and tukaeru both true it closes the window and, for an Item2 slot while
    /// shikai.GoKage or an Item3 slot while shikai.itemsetch, places the item with ObjectSet on
    /// daiza1 or daiza2. With tukaeru false it resets the cursor and tukaeru to the use option and
    /// closes the window. With tukaeru true and choicing false it does nothing.
    /// </summary>
    void SimulateConfirmSelection()
    {
        bool choicing = GetPrivateField<bool>(ItemList.instance, "choicing");
        bool tukaeru = GetPrivateField<bool>(ItemList.instance, "tukaeru");
        int idx = GetPrivateField<int>(ItemList.instance, "nowIndex");
        GameObject[] holders = ItemList.instance.items;

        // もし「使う」が選択されている場合は、選択肢ウインドウを閉じ、
        // ItemList.ObjectSet(daiza) を呼ぶ（怪異や入手アイテムの場合）
        if (choicing && tukaeru)
        {
            ItemList.instance.panelObject.SetActive(false);
            SetPrivateField<bool>(ItemList.instance, "choicing", false);
            if (holders[idx] != null && holders[idx].name.Contains("Item2") && ItemList.instance.shikai.GoKage)
            {
                ItemList.instance.ObjectSet(ItemList.instance.daiza1);
            }
            else if (holders[idx] != null && holders[idx].name.Contains("Item3") && ItemList.instance.shikai.itemsetch)
            {
                ItemList.instance.ObjectSet(ItemList.instance.daiza2);
            }
            return;
        }
        // もし選択が「使わない」状態なら単に選択ウインドウを閉じ、選択状態を解除する
        else if (!tukaeru)
        {
            SetSentakuPosition("tsukau");
            SetPrivateField<bool>(ItemList.instance, "tukaeru", true);
            ItemList.instance.panelObject.SetActive(false);
            SetPrivateField<bool>(ItemList.instance, "choicing", false);
            return;
        }
    }

    /// <summary>
    /// Any target other than tsukau moves the cursor to the tsukawanai option by copying that
    /// option's anchoredPosition.
    /// </summary>
    void SetSentakuPosition(string target)
    {
        RectTransform sentakuRect = ItemList.instance.sentaku.GetComponent<RectTransform>();
        if (target == "tsukau")
        {
            sentakuRect.anchoredPosition = ItemList.instance.tsukau.GetComponent<RectTransform>().anchoredPosition;
        }
        else
        {
            sentakuRect.anchoredPosition = ItemList.instance.tsukawanai.GetComponent<RectTransform>().anchoredPosition;
        }
    }

    /// <summary>
    /// Reads a public or non-public instance field by name. Nothing guards it: an unknown name
    /// makes GetField return null so GetValue throws, and a wrong T fails the cast.
    /// </summary>
    T GetPrivateField<T>(object obj, string fieldName)
    {
        return (T)obj.GetType()
                     .GetField(fieldName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                     .GetValue(obj);
    }

    void SetPrivateField<T>(object obj, string fieldName, T value)
    {
        // Unlike GetPrivateField, a null object or an unknown field only logs a warning and leaves
        // the value unchanged.
        if (obj == null)
        {
            Debug.LogWarning("SetPrivateField called on null object for field: " + fieldName);
            return;
        }
        var flags = System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.Instance;
        System.Reflection.FieldInfo field = obj.GetType().GetField(fieldName, flags);
        if (field == null)
        {
            Debug.LogWarning("Field '" + fieldName + "' not found on type '" + obj.GetType().Name + "'");
            return;
        }
        field.SetValue(obj, value);
    }

    /// <summary>
    /// Only non-public instance methods are searched, so a public method of that name is not found;
    /// the single argument is wrapped in an array for Invoke.
    /// </summary>
    void CallPrivateMethod(object obj, string methodName, object arg)
    {
        var method = obj.GetType()
                        .GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        method.Invoke(obj, new object[] { arg });
    }
}
