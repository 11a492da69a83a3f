/*
 * Runs the sanity dice roll shown in the dice window. When SANScript.dicewindow_S turns on, the
 * die is reset to its start position; the player then spins it by dragging the mouse or holding
 * R2, and releasing hands it to gravity. Update polls the Rigidbody until it has stayed nearly
 * still for stopThresholdTime seconds, asks diceHantei for the face, and turns that face and
 * SANScript.San into a loss through GetImpactLevel and the XL to XS amounts. RotateDice then snaps
 * the die to that face's pose, and ReturnToOrigin glides it back and sets isReadyToClose.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class DiceRotate_S : MonoBehaviour
{
    public SAN SANScript;
    public Dicehantei diceHantei;
    private Rigidbody rb;
    private Vector3 originalPosition;
    private Vector3 lastMousePosition;
    public Transform diceTransform;
    /// <summary>
    /// Seconds the die has stayed below the stillness threshold without a break; it is reset
    /// whenever the die moves again.
    /// </summary>
    private float stopTimer;
    /// <summary>
    /// How long, in seconds, the die must stay still before its face is read.
    /// </summary>
    public float stopThresholdTime;
    /// <summary>
    /// Scales mouse movement in pixels into torque while a drag is active.
    /// </summary>
    public float torquePower;
    public float rotationSpeed = 90f;
    private bool previousDiceWindowState;
    public bool isDragging = false;
    public bool hasRolled = false;
    public bool hasStopped = false;
    /// <summary>
    /// Set only when ReturnToOrigin finishes, so the window cannot be closed while the die is still
    /// rolling or gliding back.
    /// </summary>
    public bool isReadyToClose = false;

    //　San地の減少度合い
    int XL = 10;
    int L = 8;
    int M = 5;
    int S = 3;
    int XS = 1;
    /// <summary>
    /// Loss chosen by the switch on the impact label and subtracted from SANScript.San by LowDice;
    /// a label the switch does not match gives 0.
    /// </summary>
    private int down;
    private enum ControlMethod { None, Mouse, Controller }
    private ControlMethod currentControl = ControlMethod.None;
    /// <summary>
    /// Looked up by name in Start; GetImpactLevel plays a sound through it each time a face is
    /// read.
    /// </summary>
    GameObject ADXManager;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        originalPosition = transform.position;
        ADXManager = GameObject.Find("ADXManager");
    }

    void Update()
    {
        // Read once per frame and shared by the rotate, start-drag, torque and release checks
        // below; 0.1 acts as a dead zone for the trigger.
        float R2 = Input.GetAxis("R2 button");

        // ダイスウィンドウが閉じるまで処理（Oボタンで閉じる)
        if (SANScript.dicewindow_S && isReadyToClose && Input.GetButtonDown("Circle button"))
        {
            // This path closes only after ReturnToOrigin has finished; hasRolled and hasStopped
            // stay set and are cleared by ResetDice when the window next opens.
            SANScript.dicewindow_S = false;
            isReadyToClose = false;
        }

        // 出目移動
        if (R2 > 0.1f && !hasRolled)
        {
            // Spins the die on all three axes at rotationSpeed degrees per second while R2 is held
            // before a roll; at 90 and 60 fps that is 1.5 degrees per axis per frame.
            float rotation = rotationSpeed * Time.deltaTime;
            transform.Rotate(new Vector3(rotation, rotation, rotation));
        }

        // ウィンドウが閉じたとき・開いたときにサイコロを初期位置に戻す
        if (SANScript.dicewindow_S != previousDiceWindowState)
        {
            // Only the change from closed to open resets the die; on closing, the new state is
            // just recorded so the next opening is detected.
            if (SANScript.dicewindow_S)
            {
                ResetDice();
            }
            previousDiceWindowState = SANScript.dicewindow_S;
        }

        // マウスクリックで止まっていたら飛ばす(キー入力対応)
        if (SANScript.dicewindow_S && Input.GetMouseButtonDown(0) && !hasRolled && Input.GetMouseButtonDown(0))
        {
            // A left click starts a mouse drag only before this roll. Gravity is switched off so
            // the die hangs in place while torque spins it, and isKinematic is cleared because
            // ReturnToOrigin leaves it set.
            lastMousePosition = Input.mousePosition;
            isDragging = true;
            currentControl = ControlMethod.Mouse;
            rb.useGravity = false;
            rb.isKinematic = false;
        }

        if (SANScript.dicewindow_S && !hasRolled && R2 > 0.1f)
        {
            // The first frame with R2 held starts a controller drag the same way a mouse click
            // does; later frames only add rotation.
            if (!isDragging)
            {
                isDragging = true;
                currentControl = ControlMethod.Controller;
                lastMousePosition = Input.mousePosition;
                rb.useGravity = false;
                rb.isKinematic = false;
            }

            float rotation = rotationSpeed * Time.deltaTime;
            transform.Rotate(new Vector3(rotation, rotation, rotation));
        }

        // && binds tighter than ||, so this runs for a held mouse button while the window is open,
        // or for R2 held during any drag. Torque is perpendicular to the mouse movement: moving 10
        // pixels right gives (0, -10, 0) × torquePower in the die's local axes.
        if (SANScript.dicewindow_S && Input.GetMouseButton(0) || (R2 > 0.1f && isDragging))
        {
            Vector3 deltaMouse = Input.mousePosition - lastMousePosition;
            Vector3 torque = new Vector3(deltaMouse.y, -deltaMouse.x, 0) * torquePower;

            rb.AddTorque(transform.TransformDirection(torque), ForceMode.Force);

            // With the controller, lastMousePosition is not advanced, so the delta is the mouse's
            // total movement since the drag started.
            if (Input.GetMouseButton(0))
            {
                lastMousePosition = Input.mousePosition;
            }
        }
        // マウス左クリック離したら移動開始
        if (SANScript.dicewindow_S && isDragging && currentControl == ControlMethod.Mouse && Input.GetMouseButtonUp(0))
        {
            // Releasing the button hands the die to gravity and marks the roll, which starts the
            // stillness check below.
            isDragging = false;
            rb.useGravity = true;
            hasRolled = true;
            currentControl = ControlMethod.None;
        }

        if (SANScript.dicewindow_S && isDragging && currentControl == ControlMethod.Controller && R2 == 0f)
        {
            // A controller drag ends only when the trigger reads exactly 0, not when it drops
            // under the 0.1 dead zone.
            isDragging = false;
            rb.useGravity = true;
            hasRolled = true;
            currentControl = ControlMethod.None;
        }

        // 止まっているかをチェック&一定時間で出目取得
        if (hasRolled && !hasStopped)
        {
            // Both linear and angular speed must be under 0.05 for the timer to run. With
            // stopThresholdTime 0.5, about 30 still frames at 60 fps are needed before the face is
            // read.
            if (rb.velocity.magnitude < 0.05f && rb.angularVelocity.magnitude < 0.05f)
            {
                stopTimer += Time.deltaTime;
                if (stopTimer >= stopThresholdTime)
                {
                    // Set first so the face is read and SAN is lowered once per roll.
                    hasStopped = true;

                    // 止める処理
                    rb.velocity = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;

                    int result = diceHantei.GetD12Face(diceTransform);
                    Debug.Log("出目: " + result);

                    // Example: San 35 and face 8 give "M", so down becomes 5 and San drops to 30.
                    string Out = GetImpactLevel(result, SANScript.San);
                    switch (Out)
                    {
                        case "XL": down = XL; break;
                        case "L": down = L; break;
                        case "M": down = M; break;
                        case "S": down = S; break;
                        case "XS": down = XS; break;
                        case "Safe": down = XS; break;
                        default: down = 0; break;
                    }

                    // The loss is applied from the read face, then the die is posed to show that
                    // face, then it glides back while keeping the pose set by RotateDice.
                    LowDice();
                    RotateDice(result);
                    StartCoroutine(ReturnToOrigin());
                }
            }
            else
            {
                // Any movement restarts the count, so the stillness must be continuous.
                stopTimer = 0f;
            }
        }

        // サイコロウィンドウが閉じれるときにマウスの左クリックで閉じる
        if (isReadyToClose && Input.GetMouseButtonDown(0))
        {
            // Unlike the Circle button path, the click path also clears hasRolled and hasStopped
            // straight away.
            SANScript.dicewindow_S = false;
            isReadyToClose = false;
            hasRolled = false;
            hasStopped = false;
        }
    }

    /// <summary>
    /// Face 12 always gives "XL", and lower SAN bands move the lower faces into heavier labels:
    /// face 4 gives "XS" above 30 SAN but "S" at 30 or below. Faces below the lowest bound,
    /// including 0 or negatives, give "XS". The Dice_Safe sound plays on every call, whatever the
    /// label.
    /// </summary>
    string GetImpactLevel(int result, int currentSan)
    {
        // D12出目値によってSAN値が減少するサイの目の大きさを決める
        // Sanが41以上の時
        ADXManager.GetComponent<S_ADXplayer>().ADX_Dice_Safe();
        // Above 40 there is no "L" band: faces 10 and 11 give "M", and faces 5 to 9 give "S".
        if (currentSan > 40)
        {
            if (result == 12) return "XL";
            else if (result >= 10) return "M";
            else if (result >= 5) return "S";
            else return "XS";
        }
        // Sanが31~40の時
        else if (currentSan > 30)
        {
            if (result == 12) return "XL";
            else if (result >= 10) return "L";
            else if (result >= 7) return "M";
            else if (result >= 5) return "S";
            else return "XS";
        }
        // Sanが30以下の時
        else
        {
            if (result == 12) return "XL";
            else if (result >= 10) return "L";
            else if (result >= 7) return "M";
            else if (result >= 4) return "S";
            else return "XS";
        }
    }

    /// <summary>
    /// Snaps diceTransform to a fixed orientation for faces 1 to 12, so the shown face matches the
    /// value used for the SAN loss; any other value leaves the identity rotation.
    /// </summary>
    void RotateDice(int result)
    {
        Quaternion targetRotation = Quaternion.identity;

        switch (result)
        {
            case 1:
                targetRotation = Quaternion.Euler(180, -72.7f, -0.7f);
                break;

            case 2:
                targetRotation = Quaternion.Euler(134, 131, 50.6f);
                break;

            case 3:
                targetRotation = Quaternion.Euler(16.3f, -101.2f, 59);
                break;

            case 4:
                targetRotation = Quaternion.Euler(164.9f, -81.6f, 117.7f);
                break;

            case 5:
                targetRotation = Quaternion.Euler(243.6f, -181.7f, 1.84f);
                break;

            case 6:
                targetRotation = Quaternion.Euler(226.5f, 27, -230);
                break;

            case 7:
                targetRotation = Quaternion.Euler(131.7f, 150.8f, -50);
                break;

            case 8:
                targetRotation = Quaternion.Euler(117, 1.1f, -178.3f);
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

        diceTransform.rotation = targetRotation;
    }

    /// <summary>
    /// Puts the die back at the position captured in Start and clears its motion and the roll
    /// flags; isKinematic and rotation are left as they were.
    /// </summary>
    void ResetDice()
    {
        transform.position = originalPosition;
        rb.useGravity = false;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        stopTimer = 0f;
        hasRolled = false;
        hasStopped = false;
    }

    /// <summary>
    /// Makes the die kinematic so physics cannot move it, then lerps its position back as t grows
    /// by the frame time, so the glide takes about one second at any frame rate. Rotation is
    /// rewritten each frame to hold the pose set by RotateDice.
    /// </summary>
    IEnumerator ReturnToOrigin()
    {
        rb.useGravity = false;
        rb.isKinematic = true;

        Vector3 startPos = transform.position;
        Quaternion currentRot = transform.rotation;
        float t = 0f;

        while (t < 1f)
        {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(startPos, originalPosition, t);
            transform.rotation = currentRot;
            yield return null;
        }

        // t usually overshoots 1 on the last step, so the position is set exactly before the
        // window is allowed to close.
        transform.position = originalPosition;
        transform.rotation = currentRot;
        isReadyToClose = true;
    }

    void LowDice()
    {
        // The subtraction is not clamped here; a loss of 10 at San 5 leaves -5.
        SANScript.San -= down;
    }
}
