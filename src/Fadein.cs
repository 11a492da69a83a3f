/*
 * Fades this object's CanvasGroup from opaque to clear over 2 seconds on start, waits half a
 * second, then deactivates the object. A CanvasGroup is added first if none exists.
 */
using System.Collections;
using UnityEngine;

public class Fadein : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = gameObject.AddComponent<CanvasGroup>(); // なければ自動追加
        }

        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        float duration = 2.0f; // 2秒かけて
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // On the last frame elapsed/duration can exceed 1. Lerp clamps it, and alpha is set to
            // exactly 0 after the loop.
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, elapsedTime / duration); // 徐々に透明に
            yield return null; // 次のフレームまで待つ
        }

        canvasGroup.alpha = 0f; // 完全透明

        yield return new WaitForSeconds(0.5f); // ちょっと余韻を感じさせるために0.5秒あけてから

        gameObject.SetActive(false); // Canvas自体を非アクティブにする
    }
}
