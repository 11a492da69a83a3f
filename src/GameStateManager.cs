/*
 * Keeps one instance across scene loads to store a player position and rotation. Any later
 * duplicate destroys its own GameObject, so the first instance and its saved values survive.
 */
using UnityEngine;

public class GameStateManager : MonoBehaviour
{
    public static GameStateManager Instance;

    public Vector3 playerPosition;
    public Quaternion playerRotation;

    void Awake()
    {
        // シーンをまたいで保持するための設定
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SavePlayerPosition(Vector3 position, Quaternion rotation)
    {
        playerPosition = position;
        playerRotation = rotation;
    }
}
