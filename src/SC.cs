/*
 * Runs a button-driven scene change. OnButtonPressed shows targetImage and fades its alpha from 0
 * to 1 over fadeDuration. Update then waits for the S_start StartSFX sound to stop, and
 * ChangeScene runs fadeDuration seconds after that. When leaving Title, ChangeScene first destroys
 * objects whose scene has no build index; it then calls ADX_GameStart and loads nextSceneName.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;


public class SC : MonoBehaviour
{
    public Image targetImage;
    public float fadeDuration = 1f;
    public string nextSceneName;
    public GameObject Sound;

    bool flag = false;

    private string currentSceneName;

    private GameObject ADXManager;
    void Start()
    {
        currentSceneName = SceneManager.GetActiveScene().name;
        targetImage.gameObject.SetActive(false);
        // Found by name only once; ChangeScene needs it, so an active object named ADXManager must
        // exist when this runs.
        ADXManager = GameObject.Find("ADXManager");
    }

    void Update()
    {
        if (flag)
        {
            // Runs every frame after the button press. The scene change is queued once, when
            // StartSFX has stopped, and it fires fadeDuration seconds later.
            if (!(Sound.GetComponent<S_start>().StartSFX.isPlaying))
            {
                Invoke("ChangeScene", fadeDuration);
                flag = false;
            }
        }
    }

    public void OnButtonPressed()
    {
        targetImage.gameObject.SetActive(true);
        StartCoroutine(FadeIn());
        flag = true;
    }

    IEnumerator FadeIn()
    {
        float elapsedTime = 0f;
        Color color = targetImage.color;
        color.a = 0f;
        targetImage.color = color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            // Clamped so the last frame's overshoot, for example elapsed 1.02 with a 1 second
            // duration, still gives alpha 1.
            color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            targetImage.color = color;
            yield return null;
        }
    }

    private void ChangeScene()
    {
        if (currentSceneName == "Title")
        {
            DestroyAllPersistentObjects();
            Debug.Log("[SC] Titleからの遷移なので、保存オブジェクトを削除したわ！");
        }
        ADXManager.GetComponent<S_ADXplayer>().ADX_GameStart();
        SceneManager.LoadScene(nextSceneName);
    }

    private void DestroyAllPersistentObjects()
    {
        // DontDestroyOnLoad に登録されたオブジェクトを全部取る！
        var allObjects = FindObjectsOfType<GameObject>(true);
        foreach (var obj in allObjects)
        {
            // シーン内に存在するオブジェクトのみ（Assetは除く）
            if (obj.scene.buildIndex == -1 && obj != gameObject)
            {
                // Destroy is deferred to the end of the frame, so the ADXManager call and
                // LoadScene that follow in ChangeScene still run.
                Destroy(obj);
            }
        }
    }
}
