/*
 * Mirrors the dice window state and draws a row of SSpoint markers every frame. The dicewindow_M
 * flag shows or hides the camera window canvas and turns the camera script off while the window is
 * open. SSpoint starts at 10 and is clamped to the number of slots. The first SSpoint slots show a
 * large star, later slots up to index 9 show a small circle, and any slots from index 10 on are
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Meboshi1 : MonoBehaviour
{
    public int SSpoint;

    public int dice;

    public GameObject cameraWindow_M;   // 判定画面のCanvasなど
    public Player_camera mainCameraScript; // カメラを動かす用スクリプト

    public bool isRolling;       // 回転中かどうか
    public bool hasStopped;      // 回転が止まったかどうか
    public bool dicewindow_M;    // 判定画面が開いているかどうか

    [SerializeField] private Sprite starSprite;   // 使用済み（星）
    [SerializeField] private Sprite circleSprite; // 未使用（丸）

    [SerializeField] private List<Image> imageSlots;

    public bool kaihatu = true;

    // サイズ
    private Vector2 starSize = new Vector2(100f, 100f);
    private Vector2 circleSize = new Vector2(40f, 35f);
    void Start()
    {
        SSpoint = 10;
    }

    void Update()
    {
        cameraWindow_M.SetActive(dicewindow_M);

        if (!dicewindow_M)
        {
            cameraWindow_M.SetActive(false);
            mainCameraScript.isActive = true;
        }
        else
        {
            cameraWindow_M.SetActive(true);
            mainCameraScript.isActive = false;
        }
        // The clamp writes back into SSpoint: with 12 slots, 14 becomes 12, and any negative count
        // becomes 0.
        SSpoint = Mathf.Clamp(SSpoint, 0, imageSlots.Count); // 0～UIの枠数まで制限

        for (int i = 0; i < imageSlots.Count; i++)
        {
            // For example, SSpoint 3 with 12 slots gives stars in slots 0 to 2, circles in 3 to 9,
            // and hides 10 and 11.
            if (i < SSpoint)
            {
                imageSlots[i].sprite = starSprite;  // 使用済み（星）
                imageSlots[i].rectTransform.sizeDelta = starSize;
                imageSlots[i].gameObject.SetActive(true);
            }
            else if (i < 10) // SSpointより後なら、丸
            {
                imageSlots[i].sprite = circleSprite;  // 未使用（丸）
                imageSlots[i].rectTransform.sizeDelta = circleSize;
                imageSlots[i].gameObject.SetActive(true);
            }
            else
            {
                imageSlots[i].gameObject.SetActive(false); // 使わない枠は非表示
            }
        }
    }
}
