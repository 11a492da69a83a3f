/*
 * Runs a dice check when this object touches a collider tagged "down". It disables the player
 * control script, shows the dice canvas, and reads "roll,pitch" lines from the shared
 * BluetoothManager every frame. Each reading is matched to the nearest of twelve stored face
 * centres. A face that stays the same for stableThreshold seconds is confirmed once, and its
 * number (1 to 12) goes to DiceRotate_S1 and, when allowed, to Shikai. The matching face image
 * then shows for showImageDuration, after which the coroutine closes the canvas, deactivates the
 * touched object and turns player control back on.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class DevSan : MonoBehaviour
{
    public BluetoothManager bluetoothManager;

    public GameObject diceCanvas;
    public GameObject waitingImage;
    public GameObject[] diceFaceImages;

    public SAN sanScript;
    public Shikai shikaiScript;
    public DiceRotate_S1 diceRotateScript;
    public MonoBehaviour playerControlScript; // 有効化/無効化するプレイヤー操作コンポーネント

    /// <summary>
    /// Found by name in Start. ShowDiceFaceImage calls ADX_Find on its S_ADXplayer component
    /// whenever a result image appears.
    /// </summary>
    private GameObject ADXManager;
    /// <summary>
    /// Held from the trigger until the result has finished showing, then deactivated and cleared.
    /// </summary>
    private GameObject hitEnemyObject; // 衝突した敵オブジェクト

    // 面ごとの中心座標（A〜L）
    private readonly System.Collections.Generic.Dictionary<string, Vector2> faceCenters =
        new System.Collections.Generic.Dictionary<string, Vector2>()
    {
        { "A", new Vector2(90.79f, -1.27f) },
        { "B", new Vector2(152.63f, -15.99f) },
        { "C", new Vector2(-139.08f, -46.04f) },
        { "D", new Vector2(-152.45f, 14.23f) },
        { "E", new Vector2(140.27f, 44.74f) },
        { "F", new Vector2(89.44f, -61.37f) },
        { "G", new Vector2(-92.91f, 63f) },
        { "H", new Vector2(-40.43f, -45.14f) },
        { "I", new Vector2(27.27f, -15.08f) },
        { "J", new Vector2(41.73f, 47.53f) },
        { "K", new Vector2(-28.59f, 17.41f) },
        { "L", new Vector2(-90.99f, 0.39f) }
    };

    // 出目番号
    private readonly System.Collections.Generic.Dictionary<string, int> faceToNumber =
        new System.Collections.Generic.Dictionary<string, int>()
    {
        { "A", 1 }, { "B", 2 }, { "C", 3 }, { "D", 4 }, { "E", 5 }, { "F", 6 },
        { "G", 7 }, { "H", 8 }, { "I", 9 }, { "J", 10 }, { "K", 11 }, { "L", 12 }
    };

    /// <summary>
    /// Face from the previous reading. When it changes, the stability timer restarts; an empty
    /// string means there is no candidate yet.
    /// </summary>
    private string currentFace = "";
    private float faceStableStartTime = 0f;
    /// <summary>
    /// Set once a face is confirmed. From then on Update does nothing until the window is opened
    /// again, so one roll gives exactly one result.
    /// </summary>
    private bool resultConfirmed = false;

    public float stableThreshold = 3f;      // 安定判定時間 (秒)
    public float showImageDuration = 2f;    // 画像表示時間 (秒)

    void Start()
    {
        diceCanvas.SetActive(false);
        HideAllDiceFaceImages();

        if (waitingImage != null)
        {
            waitingImage.SetActive(false);
        }

        ADXManager = GameObject.Find("ADXManager");
    }

    void Update()
    {
        if (!diceCanvas.activeSelf || resultConfirmed) return;

        // "roll,pitch" 形式のデータ通信があると仮定
        string data = bluetoothManager.GetLatestData();
        // An empty string means BluetoothManager has not received a line yet, so the frame is
        // skipped.
        if (!string.IsNullOrEmpty(data))
        {
            Debug.Log("[Bluetooth Received Data] " + data); // データ確認！
        }
        else
        {
            Debug.LogWarning("[Bluetooth Received Data] 受信データなし");
            return;
        }

        // Only the first two comma-separated fields are used; any extra fields are ignored.
        string[] splitData = data.Split(',');
        if (splitData.Length < 2)
        {
            Debug.LogWarning("[Bluetooth Data Format Error] 要素不足: " + data);
            return;
        }

        float roll, pitch;

        // InvariantCulture always reads '.' as the decimal point, so "12.5" parses as 12.5
        // whatever the system locale is.
        if (!float.TryParse(splitData[0], NumberStyles.Float, CultureInfo.InvariantCulture, out roll))
        {
            Debug.LogWarning("[Bluetooth Data Parse Error] roll変換失敗: " + splitData[0]);
            return;
        }

        if (!float.TryParse(splitData[1], NumberStyles.Float, CultureInfo.InvariantCulture, out pitch))
        {
            Debug.LogWarning("[Bluetooth Data Parse Error] pitch変換失敗: " + splitData[1]);
            return;
        }

        // 角度補正
        if (roll > 180f) roll -= 360f;
        // Pitch gets the same wrap as roll above: a value over 180 moves into the negative half,
        // so 200 becomes -160, matching the signed face centres.
        if (pitch > 180f) pitch -= 360f;

        Debug.Log($"[Parsed Roll & Pitch] Roll: {roll:F2}, Pitch: {pitch:F2}");

        string estimatedFace = EstimateFace(roll, pitch);
        Debug.Log("判定面: " + estimatedFace);

        if (estimatedFace != currentFace)
        {
            currentFace = estimatedFace;
            faceStableStartTime = Time.time;
        }
        else
        {
            if (Time.time - faceStableStartTime >= stableThreshold)
            {
                // A steady "Unknown" also reaches the threshold. In that case the timer is reset
                // instead of confirming, so the check keeps waiting for a real face.
                if (estimatedFace != "Unknown")
                {
                    resultConfirmed = true;

                    // Every label EstimateFace can return other than "Unknown" is a key in
                    // faceToNumber, so the warning branch is reached only if the two tables
                    // differ.
                    if (faceToNumber.TryGetValue(currentFace, out int diceNumber))
                    {
                        Debug.Log($"確定した出目: {diceNumber}");

                        if (diceRotateScript != null)
                        {
                            diceRotateScript.ReceiveDiceNumber(diceNumber);
                        }
                        else
                        {
                            Debug.LogWarning("DiceRotate_S1の参照が設定されていません！");
                        }

                        // Shikai receives the number only while its able flag is set. Its kogenhit
                        // flag chooses Kogenmeboshi over Kekka.
                        if (shikaiScript != null && shikaiScript.able)
                        {
                            if (shikaiScript.kogenhit)
                            {
                                shikaiScript.Kogenmeboshi(diceNumber);
                            }
                            else
                            {
                                shikaiScript.Kekka(diceNumber);
                            }
                        }

                        StartCoroutine(ShowDiceFaceImage(diceNumber));
                    }
                    else
                    {
                        Debug.LogWarning("未知の面が検出されました: " + currentFace);
                    }
                }
                else
                {
                    // Unknown面は無効なので結果表示せず、リセット
                    Debug.LogWarning("ダイスの面が判定できなかったため、判定無効");
                    currentFace = "";
                    faceStableStartTime = Time.time;
                }
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // The activeSelf check stops a second touch from restarting a check that is already
        // running.
        if (collider.gameObject.tag == "down"&&!diceCanvas.activeSelf)
        {
            Debug.Log("当たったわよ！");

            // プレイヤー操作スクリプトを無効化
            if (playerControlScript != null)
            {
                playerControlScript.enabled = false;
                Debug.Log("プレイヤー操作スクリプトを無効化したわ！");
            }

            hitEnemyObject = collider.gameObject;

            Debug.Log("OpenDiceWindow実行！");
            OpenDiceWindow();
        }
    }

    /// <summary>
    /// Clears the candidate face and the confirmed flag. With currentFace empty, the first reading
    /// always starts a fresh timer.
    /// </summary>
    void OpenDiceWindow()
    {
        Debug.Log("=== OpenDiceWindow ===");

        diceCanvas.SetActive(true);
        Debug.Log($"diceCanvas.SetActive: {diceCanvas.activeSelf}");

        currentFace = "";
        resultConfirmed = false;

        if (waitingImage != null)
        {
            waitingImage.SetActive(true);
            Debug.Log("waitingImage ON！");
        }
        else
        {
            Debug.LogWarning("waitingImage が null よ！");
        }

        HideAllDiceFaceImages();
    }

    /// <summary>
    /// Resets the window state the same way OpenDiceWindow does, but does not touch the player
    /// script or the hit object; ShowDiceFaceImage restores those after calling this.
    /// </summary>
    void CloseDiceWindow()
    {
        diceCanvas.SetActive(false);
        currentFace = "";
        resultConfirmed = false;

        if (waitingImage != null)
        {
            waitingImage.SetActive(false);
        }

        HideAllDiceFaceImages();
    }

    string EstimateFace(float roll, float pitch)
    {
        Vector2 rp = new Vector2(roll, pitch);
        string closestFace = "Unknown";
        float closestDistance = float.MaxValue;

        foreach (var face in faceCenters)
        {
            float distance = Vector2.Distance(rp, face.Value);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestFace = face.Key;
            }
        }

        // 遠すぎる場合は無効判定（距離が35を超えたらUnknown扱い）
        float threshold = 35f;
        if (closestDistance > threshold)
        {
            Debug.LogWarning($"距離が遠すぎます: {closestDistance:F2} → 無効な面と判定");
            return "Unknown";
        }

        return closestFace;
    }

    IEnumerator ShowDiceFaceImage(int diceNumber)
    {
        if (waitingImage != null)
        {
            waitingImage.SetActive(false);
        }

        HideAllDiceFaceImages();

        // Number n shows diceFaceImages[n - 1], so the array must hold at least 12 entries. An
        // out-of-range number ends the coroutine here, leaving the canvas open with the waiting
        // image hidden.
        if (diceNumber >= 1 && diceNumber <= 12)
        {
            diceFaceImages[diceNumber - 1].SetActive(true);
            ADXManager.GetComponent<S_ADXplayer>().ADX_Find();
            Debug.Log($"出目 {diceNumber} の画像を表示中");
        }
        else
        {
            Debug.LogWarning("不正な出目: " + diceNumber);
            yield break;
        }

        // After the pause, the window closes first, and then the touched object is deactivated and
        // player control is turned back on.
        yield return new WaitForSeconds(showImageDuration);

        HideAllDiceFaceImages();
        CloseDiceWindow();

        // 敵オブジェクトを非アクティブにする
        if (hitEnemyObject != null)
        {
            hitEnemyObject.SetActive(false);
            Debug.Log("敵を非アクティブにしたわ！");
            hitEnemyObject = null;
        }

        // プレイヤー操作スクリプトを再び有効化
        if (playerControlScript != null)
        {
            playerControlScript.enabled = true;
            Debug.Log("プレイヤー操作スクリプトを再有効化したわ！");
        }
    }

    /// <summary>
    /// Every element of diceFaceImages must be assigned. Because this runs before a result image is
    /// shown, at most one face image is visible.
    /// </summary>
    void HideAllDiceFaceImages()
    {
        foreach (var image in diceFaceImages)
        {
            image.SetActive(false);
        }
    }
}
