/*
 * A key-driven version of the dice check. R opens the dice canvas, spending one SSpoint on
 * Meboshi, or closes it if it is already open. While the canvas is open and unconfirmed, each
 * frame parses the latest "roll,pitch" line from BluetoothManager and picks the nearest of twelve
 * face centres, with no distance limit. A face is confirmed once it has held for stableThreshold
 * seconds. The confirmed number goes to RoomMeboshi.Hantei and, when Shikai.able is set, to
 * Shikai; the face image then shows for showImageDuration before the canvas closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class DiceController : MonoBehaviour
{
    public BluetoothManager bluetoothManager;
    private GameObject ADXManager;
    public GameObject diceCanvas;               // 判定画面（Canvas）
    public GameObject waitingImage;             // 待機中画像
    public GameObject[] diceFaceImages;         // 出目画像群
    public Meboshi meboshiScript;
    public Shikai shikaiScript;
    public RoomMeboshi roomMeboshi;

    private float faceStableStartTime;
    private bool resultConfirmed = false;

    /// <summary>
    /// Filled in Start with each face's label, number and roll/pitch centre. DetectFace scans the
    /// faces in that order.
    /// </summary>
    private List<FaceInfo> faces = new List<FaceInfo>();
    /// <summary>
    /// Label of the face currently being timed. It is empty after every open or close, so the first
    /// reading always starts the timer.
    /// </summary>
    private string currentLabel = "";
    /// <summary>
    /// -1 means no face yet. It changes together with currentLabel and is the number that gets
    /// confirmed.
    /// </summary>
    private int currentNumber = -1;

    public float stableThreshold = 3f;      // 安定判定時間 (秒)
    public float showImageDuration = 2f;    // 画像表示時間 (秒)

    void Start()
    {
        faces.Add(new FaceInfo("A", 1, 90.79f, -1.26f));
        faces.Add(new FaceInfo("B", 2, 152.63f, -15.99f));
        faces.Add(new FaceInfo("C", 3, -139.07f, -46.04f));
        faces.Add(new FaceInfo("D", 4, -152.44f, 14.23f));
        faces.Add(new FaceInfo("E", 5, 140.27f, 44.74f));
        faces.Add(new FaceInfo("F", 6, 89.44f, -61.37f));
        faces.Add(new FaceInfo("G", 7, -92.91f, 63.10f));
        faces.Add(new FaceInfo("H", 8, -40.43f, -45.15f));
        faces.Add(new FaceInfo("I", 9, 27.27f, -15.08f));
        faces.Add(new FaceInfo("J", 10, 41.73f, 47.53f));
        faces.Add(new FaceInfo("K", 11, -28.60f, 17.41f));
        faces.Add(new FaceInfo("L", 12, -91.00f, 0.39f));

        diceCanvas.SetActive(false);
        HideAllDFI();

        if (waitingImage != null)
        {
            waitingImage.SetActive(false);
        }

        ADXManager = GameObject.Find("ADXManager");
    }

    void Update()
    {
        // R toggles the window, so pressing it while a result is showing closes it early; CloseDW
        // also stops the result coroutine.
        if (Input.GetKeyDown(KeyCode.R))
        {
            if (!diceCanvas.activeSelf)
            {
                Debug.Log("あいたよ～");
                OpenDW();
            }

            else
            {
                CloseDW();
            }
        }
        if (diceCanvas.activeSelf && !resultConfirmed)
        {
            string data = bluetoothManager.GetLatestData();
            if (!string.IsNullOrEmpty(data))
            {
                string[] splitData = data.Split(',');
                // A line with fewer than two fields, or with a number that does not parse, is
                // skipped silently, and the running timer keeps counting.
                if (splitData.Length >= 2 &&
                    float.TryParse(splitData[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float roll) &&
                    float.TryParse(splitData[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float pitch))
                {
                    FaceInfo currentFace = DetectFace(roll, pitch);

                    // DetectFace has no distance cutoff and the angles are used as received, with
                    // no wrapping above 180. Every reading therefore maps to some face, and any
                    // steady pose confirms after stableThreshold seconds.
                    if (currentFace.label != currentLabel)
                    {
                        currentLabel = currentFace.label;
                        currentNumber = currentFace.number;
                        faceStableStartTime = Time.time;
                    }
                    else
                    {
                        if (Time.time - faceStableStartTime >= stableThreshold)
                        {
                            resultConfirmed = true;
                            Debug.Log($"確定した出目: {currentNumber}");

                            // roomMeboshi and shikaiScript are used here without null checks, so
                            // both must be assigned.
                            roomMeboshi.Hantei(currentNumber);
                            if (shikaiScript.able)
                            {
                                if (shikaiScript.kogenhit)
                                {
                                    shikaiScript.Kogenmeboshi(currentNumber);
                                }

                                else
                                {
                                    shikaiScript.Kekka(currentNumber);
                                }
                            }
                            StartCoroutine(ShowDFI(currentNumber));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the face at the smallest Euclidean distance in the roll/pitch plane. For example,
    /// (85, -5) is about 6.9 from A and goes to A. On a tie, the earlier face in list order wins.
    /// If the list is empty, it returns null.
    /// </summary>
    FaceInfo DetectFace(float roll, float pitch)
    {
        Vector2 rp = new Vector2(roll, pitch);

        FaceInfo closestFace = null;
        float closestDistance = float.MaxValue;

        foreach (var face in faces)
        {
            float distance = Vector2.Distance(rp, face.center);

            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestFace = face;
            }
        }

        return closestFace;
    }

    IEnumerator ShowDFI(int number)
    {
        if (waitingImage != null)
        {
            waitingImage.SetActive(false);
        }

        HideAllDFI();

        // Number n shows diceFaceImages[n - 1]. An out-of-range number ends the coroutine here
        // with the canvas still open.
        if (number >= 1 && number <= 12)
        {
            diceFaceImages[number - 1].SetActive(true);
            ADXManager.GetComponent<S_ADXplayer>().ADX_Find();
        }

        else
        {
            Debug.LogWarning("不正な出目: " + number);
            yield break;
        }

        yield return new WaitForSeconds(showImageDuration);

        HideAllDFI();
        CloseDW();
    }

    /// <summary>
    /// Each opening costs one SSpoint on meboshiScript, whether or not a result follows. Resetting
    /// the label and number makes the first reading restart the timer.
    /// </summary>
    void OpenDW()
    {
        Debug.Log("呼ばれたよ～");
        diceCanvas.SetActive(true);
        meboshiScript.SSpoint--;
        currentLabel = "";
        currentNumber = -1;
        resultConfirmed = false;

        if (waitingImage != null)
        {
            waitingImage.SetActive(true);
        }

        HideAllDFI();
    }

    void CloseDW()
    {
        // A result still on show would otherwise close the next opening.
        StopAllCoroutines();
        diceCanvas.SetActive(false);
        currentLabel = "";
        currentNumber = -1;
        resultConfirmed = false;

        if (waitingImage != null)
        {
            waitingImage.SetActive(false);
        }

        HideAllDFI();
    }

    void HideAllDFI()
    {
        foreach (var img in diceFaceImages)
        {
            img.SetActive(false);
        }
    }

    // 面ごとのラベル・出目・中心座標
    private class FaceInfo
    {
        public string label;
        public int number;
        public Vector2 center;

        /// <summary>
        /// Roll is stored as center.x and pitch as center.y, the same layout DetectFace uses for
        /// its reading.
        /// </summary>
        public FaceInfo(string label, int number, float roll, float pitch)
        {
            this.label = label;
            this.number = number;
            center = new Vector2(roll, pitch);
        }
    }
}
