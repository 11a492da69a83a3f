/*
 * Keeps one serial link alive to whichever COM port is sending lines, and hands the newest line to
 * other scripts. Only the first instance stays and survives scene loads. Its coroutine scans COM1
 * to COM12 on a worker task, gives each port 200 ms to send a line, opens the first one that
 * answers, and starts a background thread that stores each trimmed line with its arrival time.
 * Update starts the whole scan again once no line has arrived for more than 3 seconds.
 * GetLatestData reads the stored line under the same lock the reader thread writes it under.
 */
using System.Collections;
using System.IO.Ports;
using System.Threading;
using UnityEngine;
using System;

public class BluetoothManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. Any later copy destroys its own GameObject, so only one
    /// connection loop ever runs.
    /// </summary>
    public static BluetoothManager Instance;

    private SerialPort serialPort;
    private Thread readThread;
    /// <summary>
    /// The reader thread writes this and GetLatestData reads it, both inside lock(this). It starts
    /// empty, so callers get an empty string until the first line arrives, and they keep getting
    /// the last line after the stream stops.
    /// </summary>
    private string latestData = "";
    private DateTime lastReceivedTime = DateTime.MinValue;
    /// <summary>
    /// Loop flag for ReadLoop. Once it is cleared, the thread exits after its current ReadLine
    /// returns or times out, which takes up to 500 ms.
    /// </summary>
    private bool isRunning = false;
    /// <summary>
    /// While set, Update does not start a second scan over the one already running.
    /// </summary>
    private bool isReconnecting = false; // 再接続中かどうか
    private System.Threading.Tasks.Task<bool> scan; // 実行中のポート探索

    void Awake()
    {
        //公開
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            StartCoroutine(StartConnectionLoop());
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // データ取得が3秒止まったら再接続
        if (serialPort != null && serialPort.IsOpen && !isReconnecting)
        {
            // OpenPort resets lastReceivedTime, so a new link gets a full 3 seconds before its
            // first line is due.
            if ((DateTime.Now - lastReceivedTime).TotalSeconds > 3)
            {
                Debug.LogWarning("データが3秒以上届いていないわ！再接続するわ！");
                StartCoroutine(StartConnectionLoop());
            }
        }
    }

    IEnumerator StartConnectionLoop()
    {
        isReconnecting = true;

        // CloseCurrentPort joins the old reader thread, so at most one ReadLoop uses serialPort at
        // a time.
        CloseCurrentPort(); // 古い接続を確実に閉じる

        while (true)
        {
            // Each silent port holds the scan for its 200 ms read timeout, so the scan runs off the
            // main thread while frames go on.
            scan = System.Threading.Tasks.Task.Run(() => TryOpenPortsWithDataCheck());
            while (!scan.IsCompleted) yield return null;
            // Result is read only after IsCompleted, so it never blocks the main thread. A failed
            // scan is retried every second until one succeeds.
            if (scan.Result)
            {
                Debug.Log("ポート接続に成功したわ！");
                isReconnecting = false;
                yield break;
            }
            Debug.LogWarning("接続できなかったわ！1秒後に再試行するわ！");
            yield return new WaitForSeconds(1.0f);
        }
    }

    bool TryOpenPortsWithDataCheck()
    {
        // Ports are probed in order, and the first one that yields a non-empty line is the one
        // used. Later ports are not tried after that, even if opening the chosen port then fails.
        for (int i = 1; i <= 12; i++)
        {
            string portName = "COM" + i;
            if (CheckPortHasData(portName, 115200))
            {
                Debug.Log("データ受信ありのポートを開いたわ！: " + portName);
                return OpenPort(portName, 115200);
            }
            else
            {
                Debug.Log(portName + "はデータが来ていないわ");
            }
        }
        return false;
    }

    bool CheckPortHasData(string portName, int baudRate)
    {
        try
        {
            // The probe port is disposed when the using block ends, before OpenPort opens the same
            // name again. Any failure counts as no data and is swallowed: a missing port, a busy
            // port, or 200 ms with no line.
            using (SerialPort tempPort = new SerialPort(portName, baudRate))
            {
                tempPort.ReadTimeout = 200;
                tempPort.Open();
                string line = tempPort.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    return true;
                }
            }
        }
        catch { }
        return false;
    }

    bool OpenPort(string portName, int baudRate)
    {
        try
        {
            CloseCurrentPort();

            serialPort = new SerialPort(portName, baudRate);
            serialPort.ReadTimeout = 500;
            serialPort.Open();

            isRunning = true;
            readThread = new Thread(ReadLoop);
            readThread.Start();
            lastReceivedTime = DateTime.Now;
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning(portName + "接続失敗: " + e.Message);
            return false;
        }
    }

    void ReadLoop()
    {
        while (isRunning)
        {
            try
            {
                // ReadLine blocks for up to 500 ms. Timeouts and errors from a port being closed
                // are swallowed, so the loop simply checks isRunning again.
                string line = serialPort.ReadLine();
                lock (this)
                {
                    latestData = line.Trim();
                    lastReceivedTime = DateTime.Now;
                }
            }
            catch { }
        }
    }

    public string GetLatestData()
    {
        lock (this)
        {
            return latestData;
        }
    }

    private void CloseCurrentPort()
    {
        // The flag is cleared before Close so that the reader loop ends once its ReadLine returns,
        // and Join below can finish.
        isRunning = false;
        if (serialPort != null && serialPort.IsOpen)
        {
            serialPort.Close();
        }
        if (readThread != null && readThread.IsAlive)
        {
            readThread.Join();
        }
    }

    void OnApplicationQuit()
    {
        scan?.Wait(); // 探索中なら、開いたポートも閉じられるよう終わりを待つ
        CloseCurrentPort();
    }
}
