/*
 * Reads the same Bluetooth roll and pitch stream to settle a twelve-sided die roll while SANB's
 * dicewindow_S flag is set, and turns the result into a SAN loss. Faces are found by nearest
 * registered point and confirmed after holdDuration seconds of the same label. The first
 * confirmation per opening shows its image, exposes diceResult, picks a loss through
 * GetImpactLevel and subtracts it from SANB.San. A left click after that clears dicewindow_S in
 * SANB, which then hides the window.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class DiceRotate_SB : MonoBehaviour
{
    public SANB SANBScript;

    /// <summary>
    /// Keeps the last confirmed face between openings; SANB compares it frame to frame to catch a
    /// newly rolled 12.
    /// </summary>
    public int diceResult { get; private set; }

    public float stopThresholdTime = 1f;
    private float stopTimer = 0f;

    /// <summary>
    /// SAN loss for each impact level; diceResultConfirmed copies one of these into down, which
    /// LowDice applies.
    /// </summary>
    private int XL = 10, L = 8, M = 5, S = 3, XS = 1;
    private int down = 0;

    private GameObject ADXManager;

    // UI・判定関連
    public GameObject[] diceImages;
    /// <summary>
    /// Stays -1 until a result is shown; Update uses it to tell whether a shown result still needs
    /// clearing.
    /// </summary>
    private int lastDisplayedResult = -1;
    /// <summary>
    /// Guards diceResultConfirmed so only the first confirmed face of an opening changes SAN.
    /// </summary>
    private bool isResultConfirmed = false;
    private List<FaceInfo> faces = new List<FaceInfo>();
    private int currentFaceNumber = -1;
    private string lastDetectedLabel = "";
    private float faceStartTime = 0f;               // 判定開始時間
    private const float holdDuration = 1.0f;        // 安定判定に必要な秒数
    public bool isReadyToClose = false;             // 出目表示後に閉じられる状態か

    void Start()
    {
        // Looked up by name once; GetImpactLevel reads an S_ADXplayer from it to play a sound.
        ADXManager = GameObject.Find("ADXManager");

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

        ShowZeroImage(); // 初期表示
    }

    void Update()
    {
        // The condition reduces to: the window is closed while a result is still recorded
        // (lastDisplayedResult not -1). That case clears the display and every tracking field so
        // the next opening starts over.
        if (SANBScript.dicewindow_S != (lastDisplayedResult != -1) && SANBScript.dicewindow_S == false)
        {
            ResetDisplay();
            currentFaceNumber = -1;
            lastDetectedLabel = "";
            faceStartTime = 0f;
            isResultConfirmed = false;
            lastDisplayedResult = -1;
        }

        // While the window is closed, nothing is read and only the zero image stays visible.
        if (!SANBScript.dicewindow_S)
        {
            ShowZeroImage();
            return;
        }

        string latestData = BluetoothManager.Instance.GetLatestData();
        if (!string.IsNullOrEmpty(latestData))
        {
            string[] dataParts = latestData.Split(',');
            if (dataParts.Length >= 2 &&
                float.TryParse(dataParts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float roll) &&
                float.TryParse(dataParts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float pitch))
            {
                FaceInfo detectedFace = DetectFace(roll, pitch);

                if (detectedFace.label == lastDetectedLabel)
                {
                    // Example: label K held from 7.0 s to 8.0 s confirms face 11. A later,
                    // different stable face still updates currentFaceNumber, but
                    // diceResultConfirmed ignores it once a result is set.
                    if (Time.time - faceStartTime >= holdDuration && detectedFace.number != currentFaceNumber)
                    {
                        currentFaceNumber = detectedFace.number;
                        Debug.Log("現在の面の番号は: " + currentFaceNumber);
                        diceResultConfirmed(currentFaceNumber);
                    }
                }
                else
                {
                    lastDetectedLabel = detectedFace.label;
                    faceStartTime = Time.time;

                    // 判定中はゼロに戻す
                    if (!isResultConfirmed)
                    {
                        // Only before a result is confirmed; after that, the result image stays
                        // even if the die moves.
                        ShowZeroImage();
                    }
                }
            }
        }
        else if (!isResultConfirmed)
        {
            // A frame with no data also shows zero, unless a result is already on screen.
            ShowZeroImage();
        }

        // isReadyToClose is set in the same Update that applies the result, so a click in that
        // very frame already closes it. The window object itself is shown and hidden by SANB from
        // dicewindow_S.
        if (isReadyToClose && Input.GetMouseButtonDown(0))
        {
            SANBScript.dicewindow_S = false;
            isReadyToClose = false;
            currentFaceNumber = -1;
            ResetDisplay();
        }
    }

    private void diceResultConfirmed(int result)
    {
        if (!isResultConfirmed)
        {
            isResultConfirmed = true;
            lastDisplayedResult = result;
            diceResult = result;
            ShowFaceImage(result);

            // Example: San 35 and result 8 give M, so down is 5 and LowDice leaves San at 30.
            string impact = GetImpactLevel(diceResult, SANBScript.San);

            switch (impact)
            {
                case "XL": down = XL; break;
                case "L": down = L; break;
                case "M": down = M; break;
                case "S": down = S; break;
                case "XS": down = XS; break;
                case "Safe": down = XS; break;
                default: down = 0; break;
            }

            LowDice();

            // クリック可能状態へ移行
            isReadyToClose = true;
        }
    }

    // バネ座標から最も近い面を判定する
    private FaceInfo DetectFace(float roll, float pitch)
    {
        Vector2 inputPos = new Vector2(roll, pitch);
        float minDist = float.MaxValue;
        FaceInfo detectedFace = null;

        foreach (var face in faces)
        {
            float dist = Vector2.Distance(inputPos, face.center);
            if (dist < minDist)
            {
                minDist = dist;
                detectedFace = face;
            }
        }

        return detectedFace;
    }

    // --- UI 表示切り替え ---
    private void ShowZeroImage()
    {
        for (int i = 0; i < diceImages.Length; i++)
        {
            // Element 0 is the zero image.
            diceImages[i].SetActive(i == 0);
        }
    }

    private void ShowFaceImage(int faceNumber)
    {
        for (int i = 0; i < diceImages.Length; i++)
        {
            // Face n shows element n, so diceImages needs thirteen entries to show face 12.
            diceImages[i].SetActive(i == faceNumber);
        }
    }

    private void ResetDisplay()
    {
        ShowZeroImage();
        isResultConfirmed = false;
        lastDisplayedResult = -1;
    }

    // --- ダメージ判定 ---
    private string GetImpactLevel(int result, int currentSan)
    {
        // The sound call runs on every evaluation, before the level is chosen.
        ADXManager.GetComponent<S_ADXplayer>().ADX_Dice_Safe();

        // Thresholds by SAN: above 40, a 12 is XL, 10–11 is M and 5–9 is S. From 31 to 40, 10–11
        // is L, 7–9 is M and 5–6 is S. At 30 or below, S widens down to 4. Anything lower falls
        // through to XS.
        if (currentSan > 40)
        {
            if (result == 12) return "XL";
            if (result >= 10) return "M";
            if (result >= 5) return "S";
        }
        else if (currentSan > 30)
        {
            if (result == 12) return "XL";
            if (result >= 10) return "L";
            if (result >= 7) return "M";
            if (result >= 5) return "S";
        }
        else
        {
            if (result == 12) return "XL";
            if (result >= 10) return "L";
            if (result >= 7) return "M";
            if (result >= 4) return "S";
        }
        return "XS";
    }

    private void LowDice()
    {
        SANBScript.San = SANBScript.San - down;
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
