/*
 * Drives targetObject from orientation lines read off a serial port, relative to the first
 * reading. ReadSerialData polls the port once per frame and hands each line to ApplyRotation.
 * ApplyRotation parses ROLL, PITCH and YAW, applies a half-degree dead zone, scales by ten and
 * stores targetRotation, and Update eases the object toward it. Pressing Enter runs ResetRotation,
 * which pauses both, eases to identity over 2 seconds and retakes the baseline from the port. The
 * port is opened in Start and closed in OnDestroy.
 */
using UnityEngine;
using System.IO.Ports;
using System.Collections;
using System.Globalization;

public class TRS : MonoBehaviour
{
    private SerialPort serialPort;

    public string portName = "COM3";  // ArduinoのCOMポートを確認して
    public int baudRate = 115200;     // Arduino側のSerial.beginと合わせる
    public Vector3 rotationOffset = new Vector3(0, 0, 0);  // 回転の補正


    public Transform targetObject;  // 回転させるモデル
    
    private Quaternion targetRotation = Quaternion.identity; // 目標の回転
    private bool firstRead = true; // 初回の値を取得するかどうか
    private float initialRoll, initialPitch, initialYaw;  // 初期姿勢
    private bool isResetting = false; // リセット中かどうか

    void Start()
    {
        serialPort = new SerialPort(portName, baudRate);
        // With a ten millisecond timeout, a ReadLine waiting on an unfinished line throws
        // TimeoutException quickly instead of stalling the frame, and ReadSerialData ignores that
        // exception.
        serialPort.ReadTimeout = 10;

        try
        {
            serialPort.Open();
            Debug.Log("Serial port opened!");
            // Reading starts only if Open succeeded; otherwise targetRotation stays at identity
            // and Update keeps easing toward it.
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
            if (serialPort != null && serialPort.IsOpen && !isResetting)
            {
                try
                {
                    // At most one line is consumed per frame, and ReadLine is never called while
                    // the buffer is empty.
                    if (serialPort.BytesToRead > 0)
                    {
                        string data = serialPort.ReadLine();
                        if (!string.IsNullOrEmpty(data))
                        {
                            ApplyRotation(data);
                        }
                    }
                }
                catch (System.TimeoutException) { } // 読み込みタイムアウト無視
                catch (System.Exception e)
                {
                    Debug.LogWarning("Serial read error: " + e.Message);
                }
            }
            yield return null; // 毎フレーム実行（カクつき防止）
        }
    }

    void ApplyRotation(string data)
    {
        if (isResetting) return; // リセット中は処理しない

        // Example: "ROLL:1.5,PITCH:-2,YAW:30" yields 1.5, -2 and 30. Extra fields are ignored, and
        // lines with fewer than three are dropped without a message.
        string[] values = data.Split(',');
        if (values.Length >= 3)
        {
            try
            {
                // float.Parse throws FormatException on text it cannot read; the line is then
                // skipped and targetRotation keeps its last value.
                float roll = float.Parse(values[0].Replace("ROLL:", "").Trim(), CultureInfo.InvariantCulture);  
                float pitch = float.Parse(values[1].Replace("PITCH:", "").Trim(), CultureInfo.InvariantCulture); 
                float yaw = float.Parse(values[2].Replace("YAW:", "").Trim(), CultureInfo.InvariantCulture);  

                // 初回の値を取得して、その値をゼロにリセット
                if (firstRead)
                {
                    initialRoll = roll;
                    initialPitch = pitch;
                    initialYaw = yaw;
                    firstRead = false;
                    Debug.Log("初期姿勢を記録したわ！");
                }

                // 初期姿勢を基準にして回転量を計算
                float rollDiff = roll - initialRoll;
                float pitchDiff = pitch - initialPitch;
                float yawDiff = yaw - initialYaw;

                // 各軸の値が小さいかチェックしてゼロに戻す
                if (Mathf.Abs(rollDiff) < 0.5f) rollDiff = 0f;
                if (Mathf.Abs(pitchDiff) < 0.5f) pitchDiff = 0f;
                if (Mathf.Abs(yawDiff) < 0.5f) yawDiff = 0f;

                rollDiff *= 10f;
                pitchDiff *= 10f;
                yawDiff *= 10f;

                if (targetObject != null)
                {
                    // Each axis is negated, with roll going to X, yaw to Y and pitch to Z.
                    // rotationOffset is multiplied on the right, so it turns within the
                    // sensor-driven frame rather than adding to the angles.
                    targetRotation = Quaternion.Euler(-rollDiff, -yawDiff, -pitchDiff) * Quaternion.Euler(rotationOffset);
                }
            }
            catch (System.FormatException e)
            {
                Debug.LogWarning("データの解析に失敗したわ: " + e.Message);
            }
        }
    }

    void Update()
    {
        // Enterキーが押されたときにリセット処理を実行
        if (Input.GetKeyDown(KeyCode.Return) && !isResetting)
        {
            StartCoroutine(ResetRotation());
        }

        // 滑らかに回転
        if (!isResetting)
        {
            if (targetObject != null)
            {
                // With t set to deltaTime times 5, about 0.083 at 60 fps, each frame covers that
                // share of the remaining gap.
                targetObject.rotation = Quaternion.Slerp(targetObject.rotation, targetRotation, Time.deltaTime * 5f);
            }
        }
    }

    // 回転のリセット処理
    IEnumerator ResetRotation()
    {
        isResetting = true; // リセット中のフラグを立てる

        // 目標の姿勢（ゼロ回転）に戻す
        float duration = 2f;  // リセットの時間（調整可能）
        float elapsedTime = 0f;

        // targetRotation is left unchanged here, so after the reset Update eases back toward the
        // last stored pose until a new line arrives.
        Quaternion startRotation = targetObject.rotation;

        // 現在位置からゼロ位置に滑らかに移動
        while (elapsedTime < duration)
        {
            targetObject.rotation = Quaternion.Slerp(startRotation, Quaternion.identity, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // 完了したら完全にゼロに戻す
        targetObject.rotation = Quaternion.identity;

        // 新しいゼロポジションを更新
        if (serialPort != null && serialPort.IsOpen)
        {
            try
            {
                // If no bytes are waiting, or the line fails to parse, the old baseline stays in
                // use.
                if (serialPort.BytesToRead > 0)
                {
                    string data = serialPort.ReadLine();  // 現在のデータを読み取って新しい基準を作る
                    string[] values = data.Split(',');
                    if (values.Length >= 3)
                    {
                        initialRoll = float.Parse(values[0].Replace("ROLL:", "").Trim(), CultureInfo.InvariantCulture);
                        initialPitch = float.Parse(values[1].Replace("PITCH:", "").Trim(), CultureInfo.InvariantCulture);
                        initialYaw = float.Parse(values[2].Replace("YAW:", "").Trim(), CultureInfo.InvariantCulture);

                        Debug.Log("New zero position set!");
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Failed to read new zero position: " + e.Message);
            }
        }

        isResetting = false; // リセット完了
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
