/*
 * Holds a sanity value and copies it to sanSlider every frame. It also shows or hides the dice
 * camera window and locks or frees the main camera from the dicewindow_S and dicewindow_M flags.
 * StartDiceRoll raises dicewindow_S, after which Update shows the window and freezes the camera.
 * Insanity maps the current dice value to an effect on the Player-tagged object or to a log
 * message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SAN1 : MonoBehaviour
{
    //ダイスロールで使う変数
    public int dice;
    public Slider sanSlider;
    public GameObject cameraWindow_S; // サイコロ用ウィンドウ
    public GameObject cameraWindow_M;
    public GameObject map;

    public Player_camera mainCameraScript;

    //SAN値
    public int San = 50;

    public bool kaihatu = true;

    //ダイス効果分岐用
    private int previousSan;
    private bool isRolling ;
    private bool hasStopped ;
    private bool hasConfirmed ;
    public bool dicewindow_S;
    public bool dicewindow_M;
    void Start()
    {
        // Overrides the field initializer and any Inspector value, so San starts at 100 and the
        // slider shows 100 from the first frame.
        San = 100;
        previousSan = San;
        sanSlider.value = San;
        cameraWindow_S.SetActive(false);
    }

    void Update()
    {
        sanSlider.value = San;
        // ウィンドウの表示を反映
        cameraWindow_S.SetActive(dicewindow_S);
        // The main camera moves only when neither window flag is set; the branch below sets the
        // same result again for each case.
        mainCameraScript.isActive = !dicewindow_M && !dicewindow_S;

        if (San <= previousSan - 5)
        {
            previousSan = San;
        }
        else
        {
            previousSan = San;
        }

        if (!dicewindow_S)
        {
            cameraWindow_S.SetActive(false); // ウィンドウを隠す
            mainCameraScript.isActive = !dicewindow_M;  // カメラを動けるようにする（Mウィンドウ中は除く）
            return;
        }

        // ウィンドウが表示されている間はカメラを固定し、サイコロを回せるように
        cameraWindow_S.SetActive(true); // ウィンドウを表示
        mainCameraScript.isActive = false;  // カメラを動かせないようにする
    }

    void StartDiceRoll()
    {
        isRolling = true;
        hasStopped = false;
        hasConfirmed = false;
        dicewindow_S = true; // ★ サイコロウィンドウを表示
    }

    //SANダイス効果適応
    void Insanity()
    {
        GameObject player = GameObject.FindWithTag("Player");
        // Values pair as n and n + 6, so 1 and 7 share an effect; a dice value outside 1 to 12
        // matches no case and does nothing.
        switch (dice)
        {
            case 1:
            case 7:
                if (player != null)
                {
                    Player_move pm = player.GetComponent<Player_move>();
                    if (pm != null)
                    {
                        pm.isReversed = true;
                        // Reversed walking is undone after 10 seconds by ResetReverse_walk; the
                        // camera reversal in the next case is not cleared by this class.
                        StartCoroutine(ResetReverse_walk(pm, 10f));
                    }
                }
                break;
            case 2:
            case 8:
                if (player != null) // 念のためプレイヤーが存在するかチェック
                {
                    Player_camera cam = player.GetComponent<Player_camera>();
                    if (cam != null)
                    {
                        cam.isReversed_camera = true;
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
    private IEnumerator ResetReverse_walk(Player_move pm, float delay)
    {
        yield return new WaitForSeconds(delay);
        pm.isReversed = false; // 10秒後に制御を戻す
    }

    private IEnumerator BackMap(float delay)
    {
        yield return new WaitForSeconds(delay);
    }
}
