/*
 * Owns the player's SAN value and everything shown about it: a slider, a row of gauge pieces, the
 * SAN dice window and a blinking image. Update copies San and dicewindow_S to the UI each frame
 * and stops the camera while the window is open. It triggers a 10-second reversed-walk effect when
 * San falls by 5 or more in one frame or when DiceRotate_SB reports a new 12. Touching a
 * 'down'-tagged trigger costs 5 SAN and opens the window, and DiceRotate_SB lowers San further
 * from the roll.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SANB : MonoBehaviour
{
    public int dice;
    public Slider sanSlider;
    public GameObject Window_S;
    public GameObject map;
    public Player_camera mainCameraScript;
    /// <summary>
    /// San as of the previous frame; the drop check in Update compares against it.
    /// </summary>
    private int previousSan;
    private bool isRolling = false;
    private bool hasStopped = false;
    private bool hasConfirmed = false;
    public bool kaihatu = true;
    public bool dicewindow_S = false;
    public DiceRotate_SB diceRotate_SB;
    public Image targetImage; // 点滅させるImageを指定する
    private bool isBlinking = false;
    private Image[] images; // 子オブジェクトのImageを格納する配列
    public float blinkSpeed = 50f; // 点滅の速さ
    public GameObject gagePrefab;           // ゲージパーツのプレハブ（Inspectorでセット）
    public RectTransform gageParent;        // ゲージを並べる親
    public List<GameObject> gageList = new List<GameObject>();  //ゲージのリスト
    private Vector2 startPos = new Vector2(-29.5f, 0);       // 最初の位置
    public int maxSan = 50;        // SANの最大値
    public int San = 50;            // 現在のSAN値
    private GameObject ADXManager;  //サウンドマネージャー
    /// <summary>
    /// Cooldown flag for OnTriggerEnter, cleared for 3 seconds after each hit.
    /// </summary>
    private bool canTrigger = true;
    /// <summary>
    /// Cleared for 2 seconds by HideCanvasAndPauseSan. While false, SAN drops are absorbed into
    /// previousSan without triggering anything.
    /// </summary>
    private bool canDecreaseSan = true;
    private int previousDice;

    void Start()
    {
        // Window_S is found by name and then hidden; Update shows it again whenever dicewindow_S
        // is true.
        Window_S = GameObject.Find("12Dise_S");

        if (Window_S == null || !Window_S.activeSelf)
        {
            Debug.Log("12Dise_Sがないよ");
        }

        // A missing window is only logged; Update skips it as well.
        if (Window_S != null) Window_S.SetActive(false);
        map = GameObject.Find("UI/Image"); // マップのGameObjectを探す
        sanSlider = GameObject.Find("UI/SAN").GetComponent<Slider>();
        San = 50;
        previousSan = San;
        sanSlider.value = San;
        ADXManager = GameObject.Find("ADXManager");

        // The gauge pieces must exist before UpdateGauge runs, since it only toggles pieces
        // already in gageList.
        CreateGages();
        UpdateGauge();                          // ゲームスタート時に反映させる
        gageParent.anchoredPosition = new Vector2(-148f, 171f); // ここで位置変更


        // 親のImage（点滅対象）から子供のImageコンポーネントを取得
        if (targetImage != null)
        {
            images = targetImage.GetComponentsInChildren<Image>(); // 子オブジェクトのImageを取得
        }
    }

    void Update()
    {
        UpdateGauge();  //毎フレームゲージ更新（SAN反映）

        int lastDice = diceRotate_SB.diceResult;

        if (sanSlider != null)
        {
            sanSlider.value = San;
        }

        if (Window_S != null)
        {
            Window_S.SetActive(dicewindow_S);
        }

        // ウィンドウ表示時はカメラを止める
        mainCameraScript.isActive = !dicewindow_S;

        if (canDecreaseSan)
        {
            // diceResult keeps its value until the next roll, so a 12 counts only on the frame it
            // arrives.
            if (San <= previousSan - 5 || (lastDice == 12 && previousDice != 12))
            {
                // Example: a 'down' trigger takes San from 50 to 45, and the next Update finds 45
                // <= 50 - 5 and starts Once_hakkyou. A roll loss of 3 on its own does not trigger
                // it.
                previousSan = San;
                Once_hakkyou();
            }
            else
            {
                previousSan = San;
            }
        }
        else
        {
            previousSan = San;
        }
        previousDice = lastDice;

        if (Input.GetKeyDown(KeyCode.P))
        {
            StartDiceRoll();
        }

        if (isBlinking && images != null)
        {
            // PingPong sweeps alpha 0→1→0; at blinkSpeed 50, a full cycle takes 0.04 s.
            float alpha = Mathf.PingPong(Time.time * blinkSpeed, 1f);

            // 子供のImageコンポーネントに対して点滅処理
            foreach (Image img in images)
            {
                Color color = img.color;
                color.a = alpha; // アルファ値を変更
                img.color = color;
            }
        }
    }

    public void OnDiceResultReceived()
    {
        // 1秒間だけウィンドウを表示してから消す処理
        StartCoroutine(HideCanvasAndPauseSan());
    }

    /// <summary>
    /// Closes the window after 1 s, then pauses the drop check for 2 s, so a loss applied during
    /// that pause does not start the reversed-walk effect.
    /// </summary>
    private IEnumerator HideCanvasAndPauseSan()
    {
        // 1秒待ってウィンドウを非表示
        yield return new WaitForSeconds(1f);
        dicewindow_S = false;

        // 2秒待ってSAN減少を再開

        canDecreaseSan = false;
        yield return new WaitForSeconds(2f);
        canDecreaseSan = true;
    }

    void StartDiceRoll()
    {
        isRolling = true;
        hasStopped = false;
        hasConfirmed = false;
        // Setting dicewindow_S is what Update uses to show the window, and it is what makes
        // DiceRotate_SB start reading.
        dicewindow_S = true;
    }

    void OnTriggerEnter(Collider collider)
    {
        // canTrigger is cleared first and restored after 3 s, so further 'down' objects touched in
        // between are neither counted nor destroyed.
        if (collider.gameObject.tag == "down" && canTrigger == true)
        {
            canTrigger = false; // 無効にしてから開始
            San_Down();
            StartCoroutine(ReenableTriggerAfterDelay(3f));
            Destroy(collider.gameObject);
        }
    }

    private IEnumerator ReenableTriggerAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        canTrigger = true;
    }

    void Insanity()
    {
        GameObject player = GameObject.FindWithTag("Player");

        // Numbers six apart share an effect: 1 and 7 reverse walking for 10 s, 2 and 8 set
        // isReversed_camera, 4 and 10 start BackMap, and the others only log.
        switch (dice)
        {
            case 1:
            case 7:
                // 1,7: 移動方向逆に
                if (player != null)
                {
                    Player_move pm = player.GetComponent<Player_move>();
                    if (pm != null)
                    {
                        pm.isReversed = true;
                        StartCoroutine(ResetReverse_walk(pm, 10f));
                    }
                }
                break;

            case 2:
            case 8:
                // 2,8: 視点移動を逆に
                if (player != null)
                {
                    Player_camera pc = player.GetComponent<Player_camera>();
                    if (pc != null)
                    {
                        pc.isReversed_camera = true;
                    }
                }
                break;

            case 3:
            case 9:
                // 3,9: ダイス判定変わる
                Debug.Log("ダイス判定変わる");
                break;

            case 4:
            case 10:
                // 4,10: マップが見れなくなる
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

            default:
                break;
        }
    }

    /// <summary>
    /// Reverses the Player_move on the Player-tagged object for 10 s and starts blinking; blinking
    /// starts only if that component is found.
    /// </summary>
    void Once_hakkyou()
    {
        GameObject player = GameObject.FindWithTag("Player");
        Player_move pm = player.GetComponent<Player_move>();

        if (pm != null)
        {
            pm.isReversed = true;
            StartCoroutine(ResetReverse_walk(pm, 10f));
            isBlinking = true;
        }
    }

    private IEnumerator ResetReverse_walk(Player_move pm, float delay)
    {
        yield return new WaitForSeconds(delay);
        pm.isReversed = false;
        // Blinking and reversal end together; alpha is then set back to 1 so the images do not
        // stay partly transparent.
        isBlinking = false;

        // 点滅復帰（透明→不透明）
        if (images != null)
        {
            foreach (Image img in images)
            {
                Color color = img.color;
                color.a = 1f; // アルファ値を元に戻す
                img.color = color;
            }
        }
    }

    private IEnumerator BackMap(float delay)
    {
        yield return new WaitForSeconds(delay);
    }

    public void San_Down()
    {
        dicewindow_S = true;
        ADXManager.GetComponent<S_ADXplayer>().ADX_GoDice_San();
        // Example: San 3 becomes 0 rather than -2.
        San -= 5;
        if (San < 0) San = 0;
    }

    //ゲージ生成と制御
    private void CreateGages()
    {
        // One piece is created per 2 SAN: maxSan 50 gives 25 pieces, each placed 2.28 units to the
        // right of the previous one, starting from startPos.
        for (int i = 0; i < maxSan / 2; i++)
        {
            GameObject gage = Instantiate(gagePrefab, gageParent);

            RectTransform rt = gage.GetComponent<RectTransform>();
            rt.localScale = Vector3.one; // スケール1にする（親に合わせる）
            rt.sizeDelta = new Vector2(7, 15); // サイズを7×15に固定する

            rt.anchoredPosition = startPos + new Vector2(i * 2.28f, 0);
            rt.localRotation = Quaternion.identity;

            gageList.Add(gage);
        }
    }

    public void UpdateGauge()
    {
        // Integer division rounds down: San 37 lights 18 pieces, and San 1 lights none.
        int litCount = San / 2; // 2ポイントにつき1個

        for (int i = 0; i < gageList.Count; i++)
        {
            gageList[i].SetActive(i < litCount);
        }
    }
}
