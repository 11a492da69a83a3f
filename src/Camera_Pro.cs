/*
 * Drives first-person look from the mouse and right stick, and keeps one sensitivity value shared
 * by arrow keys, a UI slider and the mouse scale. Each frame Update first matches cursor
 * visibility to the menu and dice windows. Only while isActive does it go on to handle Escape,
 * sensitivity and rotation. Mouse pitch goes to this transform and stick pitch to cameraHolder,
 * both taken from one clamped xRotation, while yaw turns playerBody. Rotation is skipped while the
 * menu, a dice window, the item list or shikai.setsumei is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class Camera_Pro : MonoBehaviour
{
    public float mouseSensitivity = 100f;
    public float stickLookSpeed = 2f;

    public Transform playerBody;
    public Transform cameraHolder;

    float xRotation = 0f;

    public GameObject Panel;
    public GameObject slider;
    private Slider kandoSlider;

    public bool isMenuOpen = false;
    public bool isReversed_camera = false;
    public bool isActive = false;

    private bool prevCursorVisible = false;

    public ItemList list;
    public Shikai shikai;

    //ADXManager
    private GameObject ADXManager;


    void Start()
    {
        Cursor.visible = false;
        Panel.SetActive(false);

        kandoSlider = slider?.GetComponent<Slider>();
        kandoSlider.minValue = kandoMin;
        kandoSlider.maxValue = kandoMax;
        kandoSlider.value = kando;

        kandoSlider.onValueChanged.AddListener(_ => OnChangedMagniflyValue());

        list = GameObject.FindObjectOfType<ItemList>();










        ADXManager = GameObject.Find("ADXManager");
    }

    void Update()
    {

        // --- SAN系ウィンドウが開いているか ---
        bool diceOpen = IsDiceWindowOpen();

        // --- カーソル表示ロジック（メニュー・ダイスウィンドウ時） ---
        bool shouldShowCursor = isMenuOpen || diceOpen;
        // Cursor.visible is written only when it changes; prevCursorVisible starts false to match
        // Start.
        if (shouldShowCursor != prevCursorVisible)
        {
            Cursor.visible = shouldShowCursor;
            prevCursorVisible = shouldShowCursor;
        }

        // 🔒 カメラ操作停止中は何もしない
        if (!isActive) return;

        // --- 感度変更 ---
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ToggleMenu();
        }

        if (isMenuOpen)
        {
            // Held arrows step kando by 1 per frame, so the speed depends on frame rate; the clamp
            // below keeps it within 10 to 450.
            if (Input.GetKey(KeyCode.LeftArrow)) kando--;
            if (Input.GetKey(KeyCode.RightArrow)) kando++;
        }

        kando = Mathf.Clamp(kando, kandoMin, kandoMax);
        mouseSensitivity = kando;
        if (kandoSlider != null && kandoSlider.value != kando)
        {
            kandoSlider.value = kando;
        }

        // --- カメラ操作停止中は何もしない ---
        if (list != null)
        {
            // This whole check, menu and dice included, runs only when an ItemList was found.
            if (isMenuOpen || diceOpen || list.open || shikai.setsumei)
                return;
        }





        // --- マウス入力によるカメラ回転 ---
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        // Both axes become degrees per frame: axis 0.5 at sensitivity 200 with deltaTime 0.016
        // turns 1.6 degrees.
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        if (isReversed_camera)
            mouseY = -mouseY;

        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        mouseSensitivity = kando;

        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        playerBody.Rotate(Vector3.up * mouseX);


        // --- 右スティックによる補助カメラ操作 ---
        float stickX = Input.GetAxis("Horizontal Stick-R");
        float stickY = Input.GetAxis("Vertical Stick-R");

        if (Mathf.Abs(stickX) > 0.1f)
        {
            // Stick yaw is not scaled by deltaTime: stickX 0.5 with stickLookSpeed 2 adds 1 degree
            // every frame.
            Quaternion additionalYaw = Quaternion.Euler(0f, stickX * stickLookSpeed, 0f);
            playerBody.rotation *= additionalYaw;
        }

        if (Mathf.Abs(stickY) > 0.1f)
        {
            xRotation -= stickY * stickLookSpeed;
            xRotation = Mathf.Clamp(xRotation, -90f, 90f);
            cameraHolder.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        }





    }

    public void OnChangedMagniflyValue()
    {
        // The cast truncates, so a slider value of 123.7 becomes 123.
        kando = (int)kandoSlider.value;
        mouseSensitivity = kando;
    }

    void ToggleMenu()
    {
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

    bool IsDiceWindowOpen()
    {
        // Both objects are searched for in the scene on every call, which is every frame; a
        // missing one counts as closed.
        SAN san = Object.FindObjectOfType<SAN>();
        Meboshi mea = Object.FindObjectOfType<Meboshi>();

        return (san != null && san.dicewindow_S) || (mea != null && mea.dicewindow_M);
    }

    private int kandoMin = 10;
    private int kandoMax = 450;
    private float kando = 200f;
}
