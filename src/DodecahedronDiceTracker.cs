/*
 * Reads "ROLL:x,PITCH:y,YAW:z" lines from one fixed serial port and logs which of twelve face
 * normals points most nearly up. Start opens the port and launches a coroutine that reads at most
 * one line per frame, and only when bytes are waiting. Each parsed line becomes an up vector in
 * the die's own frame and is blended into a running average. The top face is the normal with the
 * largest dot product against that average. OnDestroy closes the port.
 */
using UnityEngine;
using System.IO.Ports;
using System.Collections;
using System.Globalization;

/// <summary>
/// 12面ダイスの傾き(Roll/Pitch/Yaw)から上面判定する例。
/// カンマ区切りの文字列をSplitで解析しています。
/// </summary>
public class DodecahedronDiceTracker : MonoBehaviour
{
    public string portName = "COM3";
    public int baudRate = 115200;

    private SerialPort serialPort;

    // 平滑化した Up ベクトルを保持
    private Vector3 smoothedUpVector = Vector3.up;

    // 12面体の面法線ベクトルをわっちで簡易定義（理想的には実データ要調整）
    private Vector3[] faceNormals = new Vector3[]
    {
        new Vector3(0.000f, 1.000f, 0.000f),
        new Vector3(0.894f, 0.447f, 0.000f),
        new Vector3(0.276f, 0.447f, 0.851f),
        new Vector3(-0.724f, 0.447f, 0.526f),
        new Vector3(-0.724f, 0.447f, -0.526f),
        new Vector3(0.276f, 0.447f, -0.851f),
        new Vector3(0.724f, -0.447f, 0.526f),
        new Vector3(-0.276f, -0.447f, 0.851f),
        new Vector3(-0.894f, -0.447f, 0.000f),
        new Vector3(-0.276f, -0.447f, -0.851f),
        new Vector3(0.724f, -0.447f, -0.526f),
        new Vector3(0.000f, -1.000f, 0.000f)
    };

    void Start()
    {
        // シリアルポート初期化
        serialPort = new SerialPort(portName, baudRate);
        // A short timeout caps how long a read inside the coroutine can hold the main thread.
        serialPort.ReadTimeout = 50; // タイムアウトを短くして待ち時間を減らす

        try
        {
            serialPort.Open();
            Debug.Log("Serial port opened!");

            // 受信用コルーチン開始
            StartCoroutine(ReadSerialData());
        }
        catch (System.Exception e)
        {
            Debug.LogError("Failed to open serial port: " + e.Message);
        }
    }

    IEnumerator ReadSerialData()
    {
        while (true)
        {
            if (serialPort != null && serialPort.IsOpen)
            {
                try
                {
                    // Checking BytesToRead first skips the read when nothing has arrived. A
                    // partial line can still hit the timeout, and that exception is ignored.
                    if (serialPort.BytesToRead > 0)
                    {
                        string line = serialPort.ReadLine();
                        if (!string.IsNullOrEmpty(line))
                        {
                            ProcessSensorData(line);
                        }
                    }
                }
                catch (System.TimeoutException) { }
                catch (System.Exception ex)
                {
                    Debug.LogWarning("Serial read error: " + ex.Message);
                }
            }

            yield return null;
        }
    }

    void ProcessSensorData(string data)
    {
        // 仮にデータが "ROLL:12.3,PITCH:45.6,YAW:78.9" 形式と仮定
        string[] tokens = data.Split(',');

        // Lines with fewer than three fields are dropped. Replace strips the labels, so bare
        // numbers such as "12.3" also parse.
        if (tokens.Length < 3) return;

        try
        {
            float roll = float.Parse(tokens[0].Replace("ROLL:", "").Trim(), CultureInfo.InvariantCulture);
            float pitch = float.Parse(tokens[1].Replace("PITCH:", "").Trim(), CultureInfo.InvariantCulture);
            float yaw = float.Parse(tokens[2].Replace("YAW:", "").Trim(), CultureInfo.InvariantCulture);

            // 正規化したベクトルで平滑化ベクトルを更新
            // The sensor's attitude turned back onto world up gives the up direction in the die's
            // own frame, where the face normals are.
            Vector3 currentUp = (Quaternion.Inverse(Quaternion.Euler(pitch, yaw, roll)) * Vector3.up).normalized;
            UpdateSmoothedVector(currentUp);

            int topFaceIndex = GetTopFaceIndex();

            // Index 0 to 11 is reported as face 1 to 12.
            Debug.Log($"上面の面は {topFaceIndex + 1} 面よ！");
        }
        catch (System.FormatException)
        {
            Debug.LogWarning("データ解析失敗！");
        }
    }

    /// <summary>
    /// Exponential smoothing with alpha 0.1: each reading moves the average a tenth of the way. For
    /// example, going from (0,1,0) toward (1,0,0) gives (0.1,0.9,0) before renormalising. The
    /// average starts at world up, so the first readings lean toward face 1.
    /// </summary>
    void UpdateSmoothedVector(Vector3 currentUp)
    {
        // 平滑係数を調整してブレを抑制（0.1〜0.3推奨）
        float alpha = 0.1f;

        smoothedUpVector = Vector3.Lerp(smoothedUpVector, currentUp, alpha).normalized;
    }

    /// <summary>
    /// The highest dot product wins, which is the normal at the smallest angle to the smoothed up
    /// vector. A tie keeps the lower index.
    /// </summary>
    int GetTopFaceIndex()
    {
        int topFaceIndex = 0;
        float maxDot = -1f;

        for (int i = 0; i < faceNormals.Length; i++)
        {
            float dot = Vector3.Dot(smoothedUpVector, faceNormals[i]);
            if (dot > maxDot)
            {
                maxDot = dot;
                topFaceIndex = i;
            }
        }

        return topFaceIndex;
    }

    void OnDestroy()
    {
        if (serialPort != null && serialPort.IsOpen)
        {
            serialPort.Close();
            Debug.Log("Serial port closed.");
        }
    }
}
