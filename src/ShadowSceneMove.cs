/*
 * Keeps a saved player position and rotation across scene loads in one surviving instance. Callers
 * save with either overload, check HasSavedPosition, and read the position and rotation back. The
 * object's own position at first wake is kept as firstPlayerPosition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShadowSceneMove : MonoBehaviour
{
    public static ShadowSceneMove Instance;
    public GameObject player; // プレイヤーをドラッグ＆ドロップして設定するかも！
    public Vector3 savedPlayerPosition;   // 前にいた場所
    public bool hasSavedPlayerPosition = false;
    public Quaternion savedPlayerRotation;
    public Vector3 firstPlayerPosition;

    /// <summary>
    /// A duplicate from a reloaded scene destroys itself before touching Instance, so the first
    /// instance and its saved data remain.
    /// </summary>
    void Awake()
    {
        // すでにインスタンスがある場合は削除
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        firstPlayerPosition = transform.position;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Leaves savedPlayerRotation unchanged, so reading it later returns whatever the two-argument
    /// overload last stored, or the default value if nothing was stored.
    /// </summary>
    public void SavePlayerPosition(Vector3 position)
    {
        savedPlayerPosition = position;
        hasSavedPlayerPosition = true;
    }

    public Vector3 GetSavedPlayerPosition()
    {
        // Returns the zero vector until a save has happened. HasSavedPosition tells that apart
        // from a real save at the origin.
        return savedPlayerPosition;
    }

    public bool HasSavedPosition()
    {
        return hasSavedPlayerPosition;
    }

    

    public void SavePlayerPosition(Vector3 position, Quaternion rotation)
    {
        savedPlayerPosition = position;
        savedPlayerRotation = rotation;
        hasSavedPlayerPosition = true;
    }

    public Quaternion GetSavedPlayerRotation()
    {
        return savedPlayerRotation;
    }
}
