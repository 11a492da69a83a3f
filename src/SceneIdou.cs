/*
 * Keeps one instance alive across scene loads. It adds the Meiro_Sample scene on top of the loaded
 * scenes and removes it again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneIdou : MonoBehaviour
{
    public static SceneIdou Instance { get; private set; }
    private void Awake()
    {
        // Any later copy destroys its own GameObject, so the first instance is the one that
        // persists.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject); // すでに存在してたら削除
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject); // 消されない
    }


    public void StartGame()
    {
        SceneManager.LoadSceneAsync("Meiro_Sample", LoadSceneMode.Additive).completed += operation =>
        {
            // Waits for loading to complete, because a scene can only be made active once it is
            // loaded.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Meiro_Sample"));
        };
    }

    public void CloseGame()
    {
        SceneManager.UnloadSceneAsync("Meiro_Sample").completed += operation =>
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("TestScene 1"));
        };
    }
}
