/*
 * Keeps a sanity value and shows it on a slider and on a row of gauge segments, each segment worth
 * 2 points. Every frame it reads the d12 face and syncs the dice camera window and camera control
 * to dicewindow_S. It fires Once_hakkyou on a sharp one-frame SAN drop or on a new 12. The P key
 * opens the dice window. The controller path rolls 1–6 after two seconds and applies an Insanity
 * effect. Start must find the scene objects and build the gauge before Update relies on them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SAN : MonoBehaviour
{
    /// <summary>
    /// Sets the segment count: 50 gives 25 segments.
    /// </summary>
    public int maxSan = 50;
    /// <summary>
    /// Selects the Insanity case; ControllerRollResult sets it.
    /// </summary>
    public int dice;
    /// <summary>
    /// Start resets this to 50, whatever the Inspector holds.
    /// </summary>
    public int San = 50;
    public bool kaihatu = true;
    public Slider sanSlider;
    public GameObject cameraWindow_S;
    public GameObject cameraWindow_M;
    public GameObject map;
    public Player_camera CameraScript;

    private int previousSan;

    private bool isRolling = false;    // ダイスが回ってるかどうか
    private bool hasStopped = false;   // ダイスが一回停止したかどうか
    private bool hasConfirmed = false; // 最終判定が終わったかどうか
    /// <summary>
    /// Drives both the camera window and CameraScript.isActive every frame.
    /// </summary>
    public bool dicewindow_S = false;

    public DiceRotate_S diceRotate_S;
    public Dicehantei diceHantei;
    public Image targetImage; // 点滅させたい本体Image

    private bool isBlinking = false;
    public float blinkSpeed = 50f;

    /// <summary>
    /// GetComponentsInChildren also returns targetImage's own Image, so the parent blinks along
    /// with its children.
    /// </summary>
    private Image[] images; // 子Imageをキャッシュ
    public GameObject gagePrefab;         // Inspectorで指定
    public RectTransform gageParent;
    public List<GameObject> gageList = new List<GameObject>();
    /// <summary>
    /// The first segment sits here, and each following one is placed 2.28 units further right.
    /// </summary>
    private Vector2 startPos = new Vector2(-29.5f, 0f);
    private GameObject ADXManager;

    private bool diceWindowOpenByC;
    private bool diceRollingByC;
    /// <summary>
    /// Holds the last frame's face so a 12 triggers only when it first appears.
    /// </summary>
    private int previousEyes;

    void Start()
    {
        cameraWindow_S = GameObject.Find("12DiceCamera_S");
        if (GameObject.Find("6DiceCamera_S") == null)
        {
            Debug.Log("6DiceCamera_Sがないよ");
        }

        cameraWindow_S.SetActive(false);

        cameraWindow_M = GameObject.Find("6DiceCamera_M");
        if (cameraWindow_M == null)
        {
            Debug.Log("6DiceCamera_Mがないよ");
        }

        map = GameObject.Find("UI/Image");
        sanSlider = GameObject.Find("UI/SAN").GetComponent<Slider>();
        San = 50;
        previousSan = San;
        sanSlider.value = San;
        ADXManager = GameObject.Find("ADXManager");
        CreateGages();
        UpdateGauge();

        gageParent.anchoredPosition = new Vector2(-148f, 171f);
        if (targetImage != null)
        {
            images = targetImage.GetComponentsInChildren<Image>();
        }
    }

    void Update()
    {

        UpdateGauge();
        // Read every frame, 1-based, from the die that DiceRotate_S holds.
        int eyes = diceHantei.GetD12Face(diceRotate_S.diceTransform);
        if (sanSlider != null)

        {
            sanSlider.value = San;
        }
        if (cameraWindow_S != null)
        {
            cameraWindow_S.SetActive(dicewindow_S);
        }

        CameraScript.isActive = !dicewindow_S; // ウィンドウ閉じてるときはカメラ操作OK

        // previousSan is overwritten every frame, so only a drop within a single frame counts: 50
        // to 44 in one frame triggers, but 50 to 47 to 44 over two frames does not. A 12 counts
        // on the frame it comes up.
        if ((San <= previousSan - 5)||(eyes == 12 && previousEyes != 12))
        {
            // SANが前回から5以上減ったら
            previousSan = San; // 現在のSANを記録

            Once_hakkyou(); // ここで発狂処理呼ぶ
            
        }
        else
        {
            // 減少量が5未満でもSANは更新しておく（次回の比較用）
            previousSan = San;
        }
        // Updated after the comparison so the next frame compares against this one.
        previousEyes = eyes;

        // コントローラー関連の記述
        if (dicewindow_S && diceWindowOpenByC && Input.GetButtonDown("L3 button"))
        {
            Debug.Log("[Controller] ダイス回転開始");
            StartDiceRollByC();
        }

        // キーボード関連の記述
        if (Input.GetKeyDown(KeyCode.P)&&!CameraScript.AnyOpen)
        {
            // Blocked while CameraScript.AnyOpen is true, and StartDiceRoll sets it, so repeated
            // presses do nothing until other code clears the flag.
            StartDiceRoll();

        }
        // dicewindow_S状態でカメラウィンドウON/OFF切り替え
        if (cameraWindow_S != null)
        {
            if (!dicewindow_S)
            {
                cameraWindow_S.SetActive(false);
                CameraScript.isActive= true;
            }
            else
            {
                cameraWindow_S.SetActive(true);
                CameraScript.isActive = false;
            }
        }
        // ===== 点滅アニメーション =====

        if (isBlinking && images != null)
        {
            // α値を0～1で往復させる
            float alpha = Mathf.PingPong(Time.time * blinkSpeed, 1f); // 0～1

            // PingPong with blinkSpeed 50 completes a fade out and back in every 0.04 seconds.
            foreach (var img in images)
            {
                Color c = img.color;
                c.a = alpha;
                img.color = c;
            }
        }
    }
    // ダイス開始処理
    void StartDiceRoll()
    {
        isRolling = true;       // ダイスが回ってる状態にする
        hasStopped = false;     // 停止のフラグをリセット
        hasConfirmed = false;    // 判定済みフラグをリセット
        dicewindow_S = true;    // SANカメラのウィンドウを開ける
        // Marks a window as open, which also blocks the P key.
        CameraScript.AnyOpen = true;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "down")
        {
            // マネージャー側を呼び出す
            San_Down();

            // Removing the trigger object stops it from lowering SAN again.
            Destroy(collider.gameObject);
        }
    }
    void Insanity()
    {
        GameObject player = GameObject.FindWithTag("Player");

        // Each effect is shared by a pair of values six apart, and values outside 1–12 match no
        // case.
        switch (dice)
        {
            case 1:
            case 7:
                if (player != null)
                {
                    Player_move pm = player.GetComponent<Player_move>();
                    if (pm != null)
                    {
                        pm.isReversed = true; // 横移動を反転

                        // 一定時間後に戻す
                        StartCoroutine(ResetReverse_walk(pm, 10f)); // 10秒後に戻す
                    }

                }
                break;
            case 2:
            case 8:
                if (player != null)
                {
                    Player_camera pm = player.GetComponent<Player_camera>();
                    if (pm != null)
                    {
                        pm.isReversed_camera = true; // カメラ移動を反転
                    }
                }
                break;
            case 3:
            case 9:
                Debug.Log("ダイス判定変わる");

                break;
            case 4:
            case 10:
                StartCoroutine(BackMap(10f));

                break;
            case 5:
            case 11:
                Debug.Log("怖い音");

                break;
            case 6:
            case 12:
                Debug.Log("面白い音");
                break;


        }
    }

    void Once_hakkyou()
    {

     
        GameObject player = GameObject.FindWithTag("Player");

        Player_move pm = player.GetComponent<Player_move>();
        if (pm != null)
        {
            pm.isReversed = true; // 横移動を反転

            // 一定時間後に戻す
            StartCoroutine(ResetReverse_walk(pm, 10f)); // 10秒後に戻す
            // Blinking stops in ResetReverse_walk after the same 10 seconds.
            isBlinking = true; // 点滅開始



        }
        
    }

    void StartDiceRollByC()
    {
        isRolling = true;
        hasStopped = false;
        hasConfirmed = false;
        diceRollingByC = true;
        // Clears AnyOpen, unlike the keyboard path.
        CameraScript.AnyOpen = false;
        StartCoroutine(ControllerRollResult());
    }

    System.Collections.IEnumerator ControllerRollResult()
    {
        // 2秒待ってから出目を出す
        yield return new WaitForSeconds(2f);

        // The integer overload excludes its upper bound, so this gives 1–6 and the 7–12 cases are
        // never reached from here.
        dice = Random.Range(1, 7);
        Debug.Log($"[Controller] ダイス目: {dice}");

        Insanity();

        diceRollingByC = false;
    }
    IEnumerator ResetReverse_walk(Player_move pm, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Restores normal sideways movement after the delay.
        pm.isReversed = false;
        isBlinking = false; // 点滅終了

        // 最後にimg.color.a を必ず1に戻す
        if (images != null)
        {
            // Sets alpha back to 1 so no image stays partly transparent when blinking stops
            // mid-fade.
            foreach (var img in images)
            {
                Color c = img.color;
                c.a = 1f; // α値を元に戻す
                img.color = c;
            }
        }
    }
    IEnumerator BackMap(float delay)
    {

        yield return new WaitForSeconds(delay);


    }
    // 外部からSAN下げる関数
    public void San_Down()
    {
        dicewindow_S = true;
        // ADXManager is looked up in Start.
        ADXManager.GetComponent<S_ADXplayer>().ADX_GoDice_San();
    }

    void CreateGages()
    {
        // Integer division, so an odd maxSan drops its last point: 51 still gives 25 segments.
        for (int i = 0; i < maxSan / 2; i++)
        {
            GameObject g = Instantiate(gagePrefab, gageParent);
            RectTransform rt = g.GetComponent<RectTransform>();

            // Scale を確実に1に
            rt.localScale = Vector3.one;

            // サイズも元のPrefabと同じに
            rt.sizeDelta = new Vector2(7f, 15f);

            // 配置
            rt.anchoredPosition = startPos + new Vector2(i * 2.28f, 0f);

            // 傾きリセット
            rt.localRotation = Quaternion.identity;

            // UpdateGauge walks this list in creation order, left to right.
            gageList.Add(g);
        }
    }
    public void UpdateGauge()
    {
        // Integer division rounds down: San 45 shows 22 segments, and any value below 2 hides them
        // all.
        int num = San / 2; // 表示数

        for (int i = 0; i < gageList.Count; i++)
        {
            gageList[i].SetActive(i < num);
        }
    }
}
