/*
 * Runs a physics die inside a dice window whose open state is Meboshi.dicewindow_M. Opening the
 * window resets the die. A roll starts on mouse press or R2, costs one SSpoint, adds torque while
 * held, and drops the die with gravity on release. After it stays near rest for stopThresholdTime,
 * the face is read with Dicehantei and the die is snapped to that face's rotation. The result goes
 * to every RoomMeboshi and, when enabled, to Shikai, and a coroutine slides the die home.
 * isReadyToClose blocks closing from the start of a roll until the die stops.
 */
using UnityEngine;
using System.Collections; // IEnumerator を使用するために必要

public class DiceRotate_M : MonoBehaviour
{
    public Meboshi MeboshiScript;
    public Player_camera CameraScript;
    public ItemList itemScript;
    public Dicehantei diceHantei;
    public Dicehantei_6 diceHantei6;





    //以下サイコロ操作、値
    private Rigidbody rb;
    /// <summary>
    /// Captured once in Start. ResetDice and ReturnToOrigin both move the die back here.
    /// </summary>
    private Vector3 originalPosition; //初期位置保持
    private Vector3 lastMousePosition;
    public Transform diceTransform;

    // 自然停止状態を監視するための変数
    private float stopTimer = 0f;

    /// <summary>
    /// Seconds the die must stay below both velocity limits. At 0.5 and 60 fps, that is about 30
    /// still frames in a row.
    /// </summary>
    public float stopThresholdTime;  //  静止とみなす秒数
    public float torquePower;     //  マウスで回転する力
    /// <summary>
    /// Degrees per second applied to each axis. At 90 and 60 fps, each axis turns 1.5° per frame.
    /// </summary>
    public float rotationSpeed = 90f;    // R2で自動回転させるスピード

    /// <summary>
    /// Holds last frame's window state so that opening and closing are seen as edges, not states.
    /// </summary>
    private bool previousDiceWindowState = false;

    //ここまでサイコロ操作

    //ドラッグ、ダイスロールかどうか。
    public bool isDragging = false;
    /// <summary>
    /// hasRolled goes true on release, and hasStopped goes true after settling. Both are cleared by
    /// ResetDice or by the closing click.
    /// </summary>
    public bool hasRolled = false;
    public bool hasStopped = false;

    //床メボシ一時停止用のフラグ
    public bool isReadyToClose = true;

    //すべての床メボシを対象にする用
    public RoomMeboshi[] roomMeboshis;
    //師解
    public Shikai shikai;
    //音用
    private GameObject ADXManager = null;
    void Start()
    {
        // roomMeboshis is filled only here, so RoomMeboshi objects created later never receive
        // results.
        rb = GetComponent<Rigidbody>();
        // サイコロの初期位置を保存
        originalPosition = transform.position;
        isReadyToClose = true;

        ADXManager = GameObject.Find("ADXManager");

        roomMeboshis = FindObjectsOfType<RoomMeboshi>(); // 目星だいすき
    }

    void Update()
    {
        // --- コントローラ操作 ---
float r2 = Input.GetAxis("R2 button"); // コントローラーのR2ボタン（トリガー）

// Runs whether or not the window is open. While the window is open, the controller block below
// turns the die too, so it turns 2 × rotationSpeed × deltaTime per axis each frame.
if (r2 > 0.1f && !hasRolled)
{
    float speed = rotationSpeed * Time.deltaTime;
    transform.Rotate(new Vector3(speed, speed, speed)); // XYZすべて回転
}

        // ウインドウが開かれたときにサイコロを初期化
        if (MeboshiScript.dicewindow_M != previousDiceWindowState)
        {
            // Only the opening edge resets the die. The closing edge just clears AnyOpen.
            if (MeboshiScript.dicewindow_M == true && MeboshiScript.dicewindow_M != previousDiceWindowState)
            {
                ResetDice();
                CameraScript.AnyOpen = true;
            }
            else
            {
                CameraScript.AnyOpen = false;
            }

            previousDiceWindowState = MeboshiScript.dicewindow_M;
        }

        //丸ウインドウ閉ざす
        if (Input.GetButtonDown("Circle button") && MeboshiScript.dicewindow_M && isReadyToClose)
        {

            // Closing here leaves hasRolled as it is; the next opening clears it through
            // ResetDice.
            MeboshiScript.dicewindow_M = false;
            CameraScript.AnyOpen = false;

        }

        //チャートを表示
        if (Input.GetButtonDown("Triangle button"))
        {
            // Opening needs at least one SSpoint and no other window marked by AnyOpen. Closing
            // needs isReadyToClose.
            if (!MeboshiScript.dicewindow_M && MeboshiScript.SSpoint >= 1 && !CameraScript.AnyOpen)
            {
                MeboshiScript.dicewindow_M = true;
                ADXManager.GetComponent<S_ADXplayer>().ADX_GoDice();
            }
            else if (MeboshiScript.dicewindow_M && isReadyToClose)
            {
                MeboshiScript.dicewindow_M = false;
                CameraScript.AnyOpen = false;
            }
        }

        //スマホのRキーでもできるように
        if (MeboshiScript.dicewindow_M && !hasRolled && !isDragging && Input.GetKeyDown(KeyCode.R))
        {
            // R closes the window only when no roll is in progress. It also opens it under the
            // same conditions as Triangle.
            MeboshiScript.dicewindow_M = false;
            CameraScript.AnyOpen = false;
        }
        else if (!MeboshiScript.dicewindow_M && !hasRolled && !isDragging && Input.GetKeyDown(KeyCode.R) && !CameraScript.AnyOpen && MeboshiScript.SSpoint >= 1)
        {
            MeboshiScript.dicewindow_M = true;
            ADXManager.GetComponent<S_ADXplayer>().ADX_GoDice();
        }
        // **　マウスによる操作
        if (MeboshiScript.dicewindow_M && Input.GetMouseButtonDown(0) && !hasRolled)
        {
            // The point is spent on the press, so an abandoned drag still costs one. Setting
            // isKinematic false undoes the kinematic state left by ReturnToOrigin.
            lastMousePosition = Input.mousePosition;
            isDragging = true;
            currentControl = ControlMethod.Mouse;
            MeboshiScript.SSpoint -= 1; //　目星ポイントを消費
            rb.useGravity = false;
            rb.isKinematic = false;
            // ドラッグ中ウインドウ閉じられないように
            isReadyToClose = false;
        }

        // **　コントローラによる操作
        if (MeboshiScript.dicewindow_M && !hasRolled)
        {
            float triggerValue = Input.GetAxis("R2 button");
            if (triggerValue > 0.1f)
            {
                // Only the first trigger frame starts the drag and spends a point. Later frames
                // only rotate the die.
                if (!isDragging)
                {
                    isDragging = true;
                    currentControl = ControlMethod.Controller;
                    lastMousePosition = Input.mousePosition;
                    MeboshiScript.SSpoint -= 1;
                    rb.useGravity = false;
                    rb.isKinematic = false;
                    isReadyToClose = false;
                }
                float moveSpeed = rotationSpeed * Time.deltaTime;
                transform.Rotate(new Vector3(moveSpeed, moveSpeed, moveSpeed));
            }
        }
        // **　ドラッグ or 回転入力中
        if ((MeboshiScript.dicewindow_M && Input.GetMouseButton(0)) || (r2 > 0.1f && isDragging))
        {

            // On controller input mouse delta is still applied, counted from where the mouse was
            // when the roll began; lastMousePosition updates only while the mouse button is down.
            Vector3 delta = Input.mousePosition - lastMousePosition;
            // Vertical mouse motion spins around x, and horizontal motion spins around -y. A delta
            // of (10, 0) with torquePower 2 gives local (0, -20, 0), which is then turned into
            // world space.
            Vector3 torque = new Vector3(delta.y, -delta.x, 0) * torquePower;

            rb.AddTorque(transform.TransformDirection(torque), ForceMode.Force);

            if (Input.GetMouseButton(0))
            {
                lastMousePosition = Input.mousePosition;
            }

        }
        // **　離したとき（転がす）
        if (MeboshiScript.dicewindow_M && isDragging)
        {
            // Each input can release only a drag it started, as recorded in currentControl.
            if (currentControl == ControlMethod.Mouse && Input.GetMouseButtonUp(0))
            {
                isDragging = false;
                rb.useGravity = true;
                hasRolled = true;
                isReadyToClose = false; // hasStoppedで自動的にtrueにする
                currentControl = ControlMethod.None;
            }
            else if (currentControl == ControlMethod.Controller && r2 == 0f)
            {
                // The controller roll ends only when R2 reads exactly zero.
                isDragging = false;
                rb.useGravity = true;
                hasRolled = true;
                isReadyToClose = false;
                currentControl = ControlMethod.None;
            }
        }

        // **　ダイスが止まったかどうかを判定
        if (hasRolled && !hasStopped)
        {
            // Both speeds must stay under 0.05. Any frame above either limit resets the timer.
            if (rb.velocity.magnitude < 0.05f && rb.angularVelocity.magnitude < 0.05f)
            {
                stopTimer += Time.deltaTime;
                if (stopTimer >= stopThresholdTime)
                {
                    hasStopped = true;
                    rb.velocity = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;
                    isReadyToClose = true;

                    //出目判定
                    int diceResult = diceHantei.GetD12Face(diceTransform);
                    // diceResult is -1 when no face is within the Dicehantei threshold, and -1 is
                    // still passed to RotateDice, RoomMeboshi and Shikai.
                    Debug.Log("出目: " + diceResult);
                    // The snap makes the shown face match the result, whatever pose the physics
                    // settled in.
                    RotateDice(diceResult);


                    //床メボシの判定
                    foreach (RoomMeboshi room in roomMeboshis)
                    {
                        // Runs once per roll, because hasStopped is set just before and stops this
                        // block from repeating.
                        room.Hantei(diceResult);
                    }

                    //ここからの処理は「師解」のみ走るように
                    if (shikai.able) //　師解判定
                    {
                        // kogenhit decides whether Shikai gets the result through Kogenmeboshi or
                        // through Kekka.
                        if (shikai.kogenhit)
                        {
                            shikai.Kogenmeboshi(diceResult);
                        }
                        else
                        {
                            shikai.Kekka(diceResult); //出目をふたに
                        }

                    }

                    // サイコロを指定位配置に移動
                    StartCoroutine(ReturnToOrigin());
                }
            }
            else
            {
                // Moving interrupts the count, so the rest period must be unbroken.
                stopTimer = 0f; // 動いている間はリセット
            }
        }

        // **　サイコロの出目と床メボシ用
        if (isReadyToClose && MeboshiScript.dicewindow_M && Input.GetMouseButtonDown(0))
        {
            // This check comes last in Update, so the click that closes the window cannot also
            // start a new roll.
            MeboshiScript.dicewindow_M = false;
            CameraScript.AnyOpen = false;
            hasRolled = false;
            hasStopped = false;
        }
    }

    /// <summary>
    /// Results 1 to 12 each map to a fixed Euler rotation. Any other value, such as -1, leaves
    /// Quaternion.identity.
    /// </summary>
    void RotateDice(int result)
    {
        Quaternion targetRotation = Quaternion.identity;
        switch (result)
        {
            case 1:
                targetRotation = Quaternion.Euler(180f, -72.7f, -0.7f);
                break;
            case 2:
                targetRotation = Quaternion.Euler(134f, 131f, 50.6f);
                break;
            case 3:
                targetRotation = Quaternion.Euler(16.3f, -101.2f, 59f);
                break;
            case 4:
                targetRotation = Quaternion.Euler(164.9f, -81.6f, 117.7f);
                break;
            case 5:
                targetRotation = Quaternion.Euler(243.6f, -181.7f, 1.84f);
                break;
            case 6:
                targetRotation = Quaternion.Euler(226.5f, 27f, -230f);
                break;
            case 7:
                targetRotation = Quaternion.Euler(131.7f, 150.8f, -50f);
                break;
            case 8:
                targetRotation = Quaternion.Euler(117f, 1.1f, -178.3f);
                break;
            case 9:
                targetRotation = Quaternion.Euler(195.5f, -315.5f, -63.7f);
                break;
            case 10:
                targetRotation = Quaternion.Euler(194.5f, -47.3f, 62.8f);
                break;
            case 11:
                targetRotation = Quaternion.Euler(226.2f, 49f, -130.4f);
                break;
            case 12:
                targetRotation = Quaternion.Euler(180f, -108.2f, -178.2f);
                break;

        }
        // Sets diceTransform, which is assigned separately from this object's transform.
        diceTransform.rotation = targetRotation;
    }


    //ウィンドウ開いた時の処理
    void ResetDice()
    {
        // isKinematic and rotation are not reset here. The die stays kinematic after a return
        // until the next roll starts.
        transform.position = originalPosition;
        rb.useGravity = false; // 物理影響を消す
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        stopTimer = 0f;

        hasRolled = false;
        hasStopped = false;
    }


    //移動処理
    System.Collections.IEnumerator ReturnToOrigin()
    {
        // 物理影響を消す
        rb.useGravity = false;
        // Kinematic mode keeps physics from fighting the interpolation.
        rb.isKinematic = true;

        //音を再生
        ADXManager.GetComponent<S_ADXplayer>().ADX_Find();

        // t grows by deltaTime, so the slide lasts about one second whatever the frame rate.
        Vector3 startPos = transform.position;
        Quaternion currentRot = transform.rotation; // 現在の回転を保持
        float t = 0f;

        while (t < 1f)
        {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(startPos, originalPosition, t); // ← ゆっくり補間
            // The snapped rotation is rewritten every frame so the result face stays shown during
            // the slide.
            transform.rotation = currentRot;
            yield return null;
        }
        // 厳密に最終位置にセット
        transform.position = originalPosition;
        transform.rotation = currentRot;
        isReadyToClose = true;
    }

    /// <summary>
    /// Records which input started the drag, so that only that input can release it.
    /// </summary>
    enum ControlMethod { None, Mouse, Controller }
    private ControlMethod currentControl = ControlMethod.None;

}
