/*
 * Runs a physical twelve-sided die roll for the search mechanic. The R key opens the dice canvas
 * only while MeboshiB has SS points. Update then parses roll and pitch readings from
 * BluetoothManager each frame and maps each reading to the nearest registered face. A face counts
 * as rolled once the same label has been read for at least holdDuration seconds; its image is
 * shown, one SS point is spent, and the number is passed to every RoomMeboshi and to Shikai. After
 * that a click or a one-second timer closes the canvas, and ResetDice clears the state so the next
 * opening starts from the zero image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class DiceRotate_MB : MonoBehaviour
{
    public MeboshiB meboshiB;
    public RoomMeboshi[] roomMeboshis;
    public Shikai shikai;
    [Header("UI Images")]
    public GameObject diceCanvas;                // 表示・非表示を切り替えるUIキャンバス
    public GameObject zeroImageObj;              // 表示・非表示を切り替えるUIキャンバス
    public GameObject[] faceImageObjects;        // 各面の表示を切り替えるUI画像群（面番号に対応)
    /// <summary>
    /// Time.time at which the current lastDetectedLabel was first seen; Update compares it against
    /// holdDuration each frame.
    /// </summary>
    private float faceStartTime = 0f;            // 判定開始時間
    private const float holdDuration = 1.0f;     // 安定判定に必要な秒数

    private List<FaceInfo> faces = new List<FaceInfo>(); // 12面のバネ座標情報リスト
    /// <summary>
    /// Stays -1 until a face is confirmed; since face numbers run from 1 to 12, the inequality
    /// check in Update always lets the first confirmation through.
    /// </summary>
    private int currentFaceNumber = -1;                  // 現在の出目番号
    /// <summary>
    /// Empty until the first reading, so the first parsed frame always takes the else branch in
    /// Update and starts the hold timer.
    /// </summary>
    private string lastDetectedLabel = "";               // 最後に検出された立方体の面ラベル
    /// <summary>
    /// Once true, Update stops reading Bluetooth data and only waits for a click, so one opening
    /// yields at most one roll.
    /// </summary>
    private bool hasRolled = false;                      // 出目決定済みフラグ
    private bool isReadyToClose = false;                 // クリックで閉じられる状態か

    /// <summary>
    /// Start fills faces in label order A to L. DetectFace keeps the first of two equally near
    /// entries, so this order decides ties. The canvas and every image are switched off here, so
    /// the UI starts hidden.
    /// </summary>
    void Start()
    {
        // 12面のバネ座標を登録（固定値）
        faces.Add(new FaceInfo("A", 1, 90.79f, -1.26f));
        faces.Add(new FaceInfo("B", 2, 152.63f, -15.99f));
        faces.Add(new FaceInfo("C", 3, -139.07f, -46.04f));
        faces.Add(new FaceInfo("D", 4, -152.44f, 14.23f));
        faces.Add(new FaceInfo("E", 5, 140.27f, 44.74f));
        faces.Add(new FaceInfo("F", 6, 89.44f, -61.37f));
        faces.Add(new FaceInfo("G", 7, -92.91f, 63.1f));
        faces.Add(new FaceInfo("H", 8, -40.43f, -45.15f));
        faces.Add(new FaceInfo("I", 9, 27.27f, -15.08f));
        faces.Add(new FaceInfo("J", 10, 41.73f, 47.53f));
        faces.Add(new FaceInfo("K", 11, -28.6f, 17.41f));
        faces.Add(new FaceInfo("L", 12, -91f, 0.39f));

        // RoomMeboshiを全部探して登録
        roomMeboshis = FindObjectsOfType<RoomMeboshi>();

        // 初期化
        diceCanvas.SetActive(false);
        SetAllImagesInactive();  // 全部非表示に
        zeroImageObj.SetActive(false);
    }

    void Update()
    {
        // Rキーでキャンバスの表示・非表示を切り替え（SS>0の時のみ可能）
        if (Input.GetKeyDown(KeyCode.R))
        {
            // With SSpoint at 0, R cannot close an open canvas either; the click or the timer
            // closes it then. A missing MeboshiB blocks the key entirely.
            if (meboshiB != null && meboshiB.SSpoint > 0)
            {
                // 表示・非表示を切り替える
                bool isActive = diceCanvas.activeSelf;
                diceCanvas.SetActive(!isActive);

                // Closing with R goes through ResetDice, which also stops any pending coroutines.
                // Opening shows only the zero image while waiting for a stable reading.
                if (!diceCanvas.activeSelf)
                    ResetDice();
                else
                {
                    SetAllImagesInactive();
                    zeroImageObj.SetActive(true);
                }
            }
            else
            {
                Debug.Log("SSが0なのでRキーは無効です～");
            }
        }

        // キャンバスが開いていない場合は処理しない
        if (!diceCanvas.activeSelf)
            return;

        // 出目が既に決まっている場合は終了演出へ移行
        if (hasRolled)
        {
            // isReadyToClose turns true one frame after the roll, so a left click is honoured only
            // from the following frame on.
            if (isReadyToClose && Input.GetMouseButtonDown(0))
            {
                ResetDice();
                diceCanvas.SetActive(false);
            }
            // Returning here keeps new readings from changing a settled result.
            return;
        }

        // Bluetoothデータを取得して、最新のバネ座標をパース
        string latestData = BluetoothManager.Instance.GetLatestData();
        if (string.IsNullOrEmpty(latestData))
            return;

        // Only the first two comma-separated fields are used, parsed with the invariant culture so
        // a dot decimal point works under any system locale. A line with fewer fields or a
        // non-numeric value is ignored for this frame.
        string[] dataParts = latestData.Split(',');
        if (dataParts.Length >= 2 &&
            float.TryParse(dataParts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float roll) &&
            float.TryParse(dataParts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float pitch))
        {
            // 面判定を実行
            FaceInfo detectedFace = DetectFace(roll, pitch);

            // 同じ面判定が「一定時間」継続されているかを確認
            if (detectedFace.label == lastDetectedLabel)
            {
                if (Time.time - faceStartTime >= holdDuration && detectedFace.number != currentFaceNumber)
                {
                    currentFaceNumber = detectedFace.number;

                    Debug.Log("Bluetooth判定の出目は: " + currentFaceNumber);

                    //キャンバスに表示
                    hasRolled = true;
                    SetAllImagesInactive();

                    // 出目に応じて画像を表示
                    if (currentFaceNumber >= 1 && currentFaceNumber <= 12)
                    {
                        // faceImageObjects is indexed from zero, so face 1 uses element 0 and face
                        // 12 uses element 11.
                        faceImageObjects[currentFaceNumber - 1].SetActive(true);
                    }

                    //ソウルストーンを消費する
                    if (meboshiB != null)
                    {
                        // Mathf.Max keeps the count from going below zero.
                        meboshiB.SSpoint = Mathf.Max(0, meboshiB.SSpoint - 1);
                    }

                    //めぼしいものの判定
                    for (int i = 0; i < roomMeboshis.Length; i++)
                    {
                        // Every RoomMeboshi found in Start receives the same face number.
                        roomMeboshis[i].Hantei(currentFaceNumber);
                    }

                    //解釈の判定
                    if (shikai.able == true)
                    {
                        // Shikai is consulted only when its able flag is set; kogenhit decides
                        // whether Kogenmeboshi or Kekka receives the face number.
                        if (shikai.kogenhit == true)
                        {
                            shikai.Kogenmeboshi(currentFaceNumber);
                        }
                        else
                        {
                            shikai.Kekka(currentFaceNumber);
                        }
                    }

                    // Both coroutines run; the auto-hide after 1 s resets the dice even if the
                    // player never clicks. Closing earlier stops them.
                    StartCoroutine(HideCanvasAfterDelay(1.0f));  // 例：1秒後に非表示
                    StartCoroutine(ReadyToCloseCoroutine());
                    return;
                }
            }
            else
            {
                // 新しい面が検出された場合、計時菅理をリセット
                lastDetectedLabel = detectedFace.label;
                faceStartTime = Time.time;
            }
        }
    }

    private void SetAllImagesInactive()
    {
        zeroImageObj.SetActive(false);
        foreach (var face in faceImageObjects)
        {
            face.SetActive(false);
        }
    }

    // バネ座標から最も近い面を判定する
    private FaceInfo DetectFace(float roll, float pitch)
    {
        // Example: roll 90, pitch 0 lies about 1.49 from A's centre (90.79, -1.26) and much
        // farther from every other centre, so face A, number 1, is returned. Distances are plain
        // Euclidean on the raw values.
        Vector2 inputPos = new Vector2(roll, pitch);
        float minDist = float.MaxValue;
        FaceInfo detectedFace = null;

        foreach (var face in faces)
        {
            float dist = Vector2.Distance(inputPos, face.center);
            // Strict < keeps the earlier face in the list when two centres are equally near.
            if (dist < minDist)
            {
                minDist = dist;
                detectedFace = face;
            }
        }

        return detectedFace;
    }

    private IEnumerator ReadyToCloseCoroutine()
    {
        yield return null; // 1フレーム遅らせる（クリック判定防止）
        isReadyToClose = true;
    }

    /// <summary>
    /// Started alongside ReadyToCloseCoroutine after each roll. It hides the canvas and resets
    /// after delay seconds unless ResetDice stops it first.
    /// </summary>
    private IEnumerator HideCanvasAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        diceCanvas.SetActive(false);

        // リセット
        ResetDice();
    }

    private void ResetDice()
    {
        // A pending auto-hide would otherwise close the next opening.
        StopAllCoroutines();
        // Clearing lastDetectedLabel and faceStartTime makes the next opening wait a full
        // holdDuration on fresh readings. Setting currentFaceNumber to -1 lets any face be
        // confirmed again.
        hasRolled = false;
        isReadyToClose = false;
        currentFaceNumber = -1;
        lastDetectedLabel = "";
        faceStartTime = 0f;

        SetAllImagesInactive();
        zeroImageObj.SetActive(false);
    }

    /// <summary>
    /// Holds one face's label, its number and the (roll, pitch) point that DetectFace measures
    /// distance to.
    /// </summary>
    private class FaceInfo
    {
        public string label;
        public int number;
        public Vector2 center;

        public FaceInfo(string label, int number, float roll, float pitch)
        {
            this.label = label;
            this.number = number;
            center = new Vector2(roll, pitch);
        }
    }
}
