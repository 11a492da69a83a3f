/*
 * Fades fadeCanvasGroup from opaque to clear on Start. ChangeScene fades it back to opaque over
 * fadeDuration and then loads nextSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTransition : MonoBehaviour
{
    public CanvasGroup fadeCanvasGroup; // フェード用のキャンバスグループ
    public float fadeDuration = 1f; // フェードにかかる時間
    public string nextSceneName; // 次のシーンの名前

    private bool isTransitioning = false;

    void Start()
    {
        StartCoroutine(FadeIn());
    }

    public void ChangeScene()
    {
        // The coroutine sets isTransitioning before its first yield, so every call after the first
        // is ignored.
        if (!isTransitioning)
        {
            StartCoroutine(FadeOutAndLoadScene());
        }
    }

    System.Collections.IEnumerator FadeIn()
    {
        fadeCanvasGroup.alpha = 1f;
        float timer = 0f;

        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            fadeCanvasGroup.alpha = 1f - (timer / fadeDuration);
            yield return null;
        }

        // Snaps to exactly 0, since the loop's last step can overshoot; for example, timer 1.02
        // with a 1 second duration gives -0.02.
        fadeCanvasGroup.alpha = 0f;
    }

    System.Collections.IEnumerator FadeOutAndLoadScene()
    {
        isTransitioning = true;
        float timer = 0f;

        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            fadeCanvasGroup.alpha = timer / fadeDuration;
            yield return null;
        }

        fadeCanvasGroup.alpha = 1f;
        SceneManager.LoadScene(nextSceneName);
    }
}
