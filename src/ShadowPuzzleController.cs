/*
 * Runs a rotation puzzle. While it is unsolved, the Horizontal and Vertical axes turn
 * rotateTarget, and once it lies within angleThreshold degrees of correctEulerAngles,
 * SolveSequence plays out. That sequence stops any ObjectTracker on the target, eases it onto the
 * exact angle, flashes sceneLight while swapping the kage objects and fires both animator
 * triggers. It then shakes the camera, plays the clear cues through ADXManager and loads
 * nextSceneName. Start needs ADXManager and all three kage objects to exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class ShadowPuzzleController : MonoBehaviour
{
    public Transform rotateTarget;                 // 回転対象
    public Vector3 correctEulerAngles;             // 設定された角度に当たるEuler角
    public float angleThreshold = 5.0f;
    public Light sceneLight;                       // 明るくするライトを指定
    public float lightPeakIntensity = 140f;        // 最大の明るさ
    public float lightFadeDuration = 0.5f;         // 明るくなる/元に戻る時間
    public Animator targetAnimator;                // ← Animator指定用
    public Animator targetAnimator1;
    public string animationTrigger = "Open";       // ← 再生したいアニメーションのトリガー名
    public string nextSceneName;
    public Camera mainCamera;              // プレイヤーのカメラ
    public float shakeDuration = 2f;       // 揺れる時間（秒）
    public float shakeIntensity = 0.05f;   // 揺れの強さ
    public GameObject kage;
    public GameObject kage1;
    public GameObject kage2;

    private bool isSolved = false;
    private bool canRotate = true; // 回転可能フラグ追加っ

    private GameObject ADXManager;

    void Start()
    {
        // Unsolved layout: kage and kage1 are hidden and kage2 is shown; the light flash in
        // SolveSequence swaps them.
        kage.SetActive(false);
        kage1.SetActive(false);
        kage2.SetActive(true);

        ADXManager = GameObject.Find("ADXManager");
        ADXManager.GetComponent<S_ADXplayer>().ADX_MiniPazzleStart();
    }

    void Update()
    {
        if (!isSolved && canRotate)
        {
            HandleRotationInput();

            if (CheckRotationMatch())
            {
                // SolveSequence sets isSolved before its first yield, so later frames skip this
                // block and the sequence starts only once.
                StartCoroutine(SolveSequence());
            }
        }
    }

    void HandleRotationInput()
    {
        float horizontal = Input.GetAxis("Horizontal"); 
        float vertical = Input.GetAxis("Vertical");    

        // Both turns use world axes at 100 degrees per second at full input, with vertical input
        // negated.
        rotateTarget.Rotate(Vector3.up, horizontal * 100f * Time.deltaTime, Space.World);
        rotateTarget.Rotate(Vector3.right, -vertical * 100f * Time.deltaTime, Space.World);
    }

    bool CheckRotationMatch()
    {
        Quaternion current = rotateTarget.rotation;
        Quaternion correct = Quaternion.Euler(correctEulerAngles);

        // Quaternion.Angle compares whole orientations, so a pose whose Euler angles read
        // differently from correctEulerAngles still matches when it is the same orientation.
        float angleDiff = Quaternion.Angle(current, correct);
        return angleDiff < angleThreshold;
    }

    IEnumerator SolveSequence()
    {
        isSolved = true;
        canRotate = false; // 二度回転できないように

        ObjectTracker tracker = rotateTarget.GetComponent<ObjectTracker>();
        if (tracker != null)
        {
            // StopTracking makes ObjectTracker.Update return at once, so the tracker no longer
            // rotates its target while this sequence runs.
            tracker.StopTracking(); // ← これで TRSonline が止まる！
        }

        // ✅ ゆっくり正解角度にスライド
        Quaternion startRot = rotateTarget.rotation;
        Quaternion endRot = Quaternion.Euler(correctEulerAngles);
        float time = 0f;
        float duration = 0.4f;

        while (time < duration)
        {
            rotateTarget.rotation = Quaternion.Slerp(startRot, endRot, time / duration);
            time += Time.deltaTime;
            yield return null;
        }
        rotateTarget.rotation = endRot;

        // サイン前の0.5秒待機
        yield return new WaitForSeconds(0.5f);

        // 明るくなって元に戻す
        if (sceneLight != null)
        {
            // The kage swap happens at peak brightness between the two fades; with no sceneLight,
            // the swap is skipped and the Start layout stays.
            yield return StartCoroutine(FadeLightIntensity(0f, lightPeakIntensity, lightFadeDuration));
            kage2.SetActive(false);
            kage.SetActive(true);
            kage1.SetActive(true);
            yield return StartCoroutine(FadeLightIntensity(lightPeakIntensity, 0f, lightFadeDuration));
        }

        // アニメーション開始
        if (targetAnimator != null && !string.IsNullOrEmpty(animationTrigger))
        {
            targetAnimator.SetTrigger(animationTrigger);
        }

        if (targetAnimator1 != null && !string.IsNullOrEmpty(animationTrigger))
        {
            targetAnimator1.SetTrigger(animationTrigger);
        }

        // カメラ揺れ
        if (mainCamera != null)
        {
            // The clear and door cues play only after the shake finishes, and not at all when
            // mainCamera is unassigned.
            yield return StartCoroutine(CameraShake(shakeDuration, shakeIntensity));
            ADXManager.GetComponent<S_ADXplayer>().ADX_MiniPazzleClear();
            ADXManager.GetComponent<S_ADXplayer>().ADX_BigDoor();
        }
        

        // 最後に2秒待ってから次のシーンへ
        yield return new WaitForSeconds(2f);

        // With an empty name, the sequence ends here and the current scene stays loaded.
        if (!string.IsNullOrEmpty(nextSceneName))
        {
            SceneManager.LoadScene(nextSceneName);
        }
    }

    IEnumerator FadeLightIntensity(float from, float to, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            // Example: fading from 0 to 140 over 0.5 seconds gives an intensity of 70 at 0.25
            // seconds.
            float t = Mathf.Lerp(from, to, elapsed / duration);
            sceneLight.intensity = t;
            elapsed += Time.deltaTime;
            yield return null;
        }
        sceneLight.intensity = to;
    }

    IEnumerator CameraShake(float duration, float intensity)
    {
        Vector3 originalPos = mainCamera.transform.localPosition;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            // Each frame picks a fresh offset of up to plus or minus intensity on local x and y,
            // 0.05 units by default; the original position is restored afterwards.
            float x = Random.Range(-1f, 1f) * intensity;
            float y = Random.Range(-1f, 1f) * intensity;
            mainCamera.transform.localPosition = originalPos + new Vector3(x, y, 0f);

            elapsed += Time.deltaTime;
            yield return null;
        }

        mainCamera.transform.localPosition = originalPos;
    }
}
