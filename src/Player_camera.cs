/*
 * Handles mouse look, the options panel and the look sensitivity setting. Update works out which
 * windows are open, shows the cursor only while the menu or a dice window is open, and toggles the
 * panel on Escape or the Option button. While isActive is true and the menu is open, the right
 * stick steps the sensitivity kando between 1 and 10; the slider is kept in step, and the value is
 * published as contSensitivity for PlayerLook. When nothing is open, the mouse turns the camera
 * and playerBody.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player_camera : MonoBehaviour
{
    public float mouseSensitivity = 100f;
    public Transform playerBody;
    private float xRotation = 0f;
    public GameObject Panel;
    public GameObject slider;
    private Slider kandoSlider;
    public PlayerLook lookSkript;
    public bool isMenuOpen = false;
    public bool isReversed_camera = false;
    public bool isActive = true;

    public SAN sanScript;
    public Meboshi meboshiScript;
    public ItemList itemScript;
    /// <summary>
    /// Recomputed every frame: true when the menu, either dice window or the item list is open.
    /// </summary>
    public bool AnyOpen;

    private int kandoMin = 1;
    private int kandoMax = 10;
    /// <summary>
    /// Sensitivity step between kandoMin and kandoMax; both the slider and the right stick write
    /// it.
    /// </summary>
    private float kando = 7;
    public float contSensitivity;
    /// <summary>
    /// The last cursor state applied, so Cursor.visible is written only when it changes.
    /// </summary>
    bool prevCursorVisible;
    public ItemList list;
    public Shikai shikai;
    GameObject ADXManager;

    void Start()
    {
        Cursor.visible = false;
        Panel.SetActive(false);

        // スライダー設定
        kandoSlider = slider?.GetComponent<Slider>();
        kandoSlider.minValue = kandoMin;
        kandoSlider.maxValue = kandoMax;
        kandoSlider.value = kando;
        // Slider changes go through OnChangedMagniflyValue, which truncates them to a whole step.
        kandoSlider.onValueChanged.AddListener((val) =>
        {
            OnChangedMagniflyValue();
        });

        Panel.SetActive(false);

        // ItemListを見つけて保持
        list = GameObject.FindObjectOfType<ItemList>();
        ADXManager = GameObject.Find("ADXManager");
    }

    void Update()
    {
        // 開いてるかどうかフラグを作る
        AnyOpen = false;
        if (isMenuOpen || sanScript.dicewindow_S || meboshiScript.dicewindow_M || itemScript.open)
        {
            AnyOpen = true;
        }

        bool diceOpen = IsDiceWindowOpen();
        bool isAnyUIOpen = isMenuOpen || diceOpen;

        // Copies PlayerLook's value, which PlayerLook itself read from contSensitivity. When
        // isActive is false, the code below is skipped and this copied value stays.
        contSensitivity = lookSkript.lookSpeed;

        if (isAnyUIOpen != prevCursorVisible)
        {
            Cursor.visible = isAnyUIOpen;
            prevCursorVisible = isAnyUIOpen;
        }

        //escで呼び出し(オプション欄は例外)
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Option button"))
        {
            // オプションウィンドウが開いていたら、他がどれだけ開いていても閉じる
            if (isMenuOpen)
            {
                ToggleMenu();
            }
            // オプションが開いていない場合のみ、他のウィンドウを開けない
            else if (!sanScript.dicewindow_S && !meboshiScript.dicewindow_M && !itemScript.open)
            {
                // The menu opens only when no dice window and no item list is open, but it can
                // always be closed.
                ToggleMenu();
            }
        }

        // Meboshi clears isActive while its dice window is shown, so both sensitivity changes and
        // mouse look stop then.
        if (isActive == false)
        {
            return;
        }

        // コントローラー右スティックでカーソルの感度調整
        float controllerX = Input.GetAxis("Horizontal Stick-R");

        if (isMenuOpen)
        {
            if (controllerX < -0.1f)
            {
                // Changes by one step per frame while the stick is held, so it crosses the whole
                // range from 1 to 10 in under ten frames.
                kando -= 1;
            }
            else if (controllerX > 0.1f)
            {
                kando += 1;
            }
        }

        // Clamped even when no stick input arrived, which also bounds any value set from the
        // slider.
        kando = Mathf.Clamp(kando, kandoMin, kandoMax);
        contSensitivity = kando;

        // Writing the slider fires onValueChanged, which sets kando to the same value, so this
        // runs only when the two differ.
        if (kandoSlider != null && kandoSlider.value != kando)
        {
            kandoSlider.value = kando;
        }

        //カーソル感度関連
        if (list != null)
        {
            if (isMenuOpen || diceOpen || list.open || shikai.setsumei)
            {
                return;
            }
        }

        // 視点移動
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        if (isReversed_camera)
        {
            // Reversed, the mouse's pitch input is inverted.
            mouseY = -mouseY;
        }

        // Example: Mouse Y 0.2 at sensitivity 100 and 0.016 s per frame gives 0.32 degrees; the
        // clamp to ±90 keeps the view from flipping over.
        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        // Yaw goes to playerBody and pitch to this camera's local rotation, so the two stay
        // independent.
        playerBody.Rotate(Vector3.up * mouseX);
    }

    public void OnChangedMagniflyValue()
    {
        // The cast drops any fraction, so a slider value of 6.7 becomes 6.
        kando = (int)kandoSlider.value;
    }

    //オプション開ける関数
    public void ToggleMenu()
    {
        // Flips the menu, shows or hides Panel to match, and plays the matching open or close
        // sound through ADXManager.
        isMenuOpen = !isMenuOpen;
        Panel.SetActive(isMenuOpen);
        if (isMenuOpen)
        {
            ADXManager.GetComponent<S_ADXplayer>().ADX_OptionOpen();
        }
        else
        {
            ADXManager.GetComponent<S_ADXplayer>().ADX_OptionClose();
        }
    }

    /// <summary>
    /// Looks up the SAN and Meboshi components by type on every call instead of using the fields
    /// with the same names, and treats a missing component as a closed window.
    /// </summary>
    private bool IsDiceWindowOpen()
    {
        // dicewindow_Sかdicewindow_Mのどちらかが開いていればtrueを返す
        SAN sanScript = FindObjectOfType<SAN>();
        Meboshi meboshiScript = FindObjectOfType<Meboshi>();

        return (sanScript != null && sanScript.dicewindow_S) || (meboshiScript != null && meboshiScript.dicewindow_M);
    }
}
