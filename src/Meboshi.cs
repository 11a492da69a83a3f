/*
 * Drives the camera view for the M dice window and a row of point icons. Start sets SSpoint to 4
 * and hides the 12DiceCamera_M object. Each Update shows or hides that object to match
 * dicewindow_M and turns off mainCameraScript's isActive while it is shown. It then clamps SSpoint
 * to the slot count and, counting back from the last slot, gives SSpoint slots the usable sprite
 * and the rest the unusable one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Meboshi : MonoBehaviour
{
    public int SSpoint;
    private int dice;
    public GameObject cameraWindow_M;
    public Player_camera mainCameraScript;
    private bool isRolling = false;
    private bool hasStopped = false;
    public bool dicewindow_M;
    public bool kaihatu=true;

    //image切り替え用変数
    [SerializeField] private Sprite CanuseSprite;
    [SerializeField] private Sprite CannotSprite;
    [SerializeField] private List<Image> imageSlots;
    /// <summary>
    /// Both sizes are 100 × 100, so switching sprites does not change the icon size.
    /// </summary>
    private Vector2 starSize = new Vector2(100, 100);
    private Vector2 circleSize = new Vector2(100, 100);

    void Start()
    {
        SSpoint = 4;
        // GameObject.Find only finds active objects, so the lookup must happen before the object
        // is deactivated.
        cameraWindow_M = GameObject.Find("12DiceCamera_M");
        cameraWindow_M.SetActive(false);
    }

    void Update()
    {
        // Skipped when the camera object was not found, which leaves mainCameraScript untouched.
        if (cameraWindow_M)
        {
            cameraWindow_M.SetActive(dicewindow_M);

            if (!dicewindow_M)
            {
                cameraWindow_M.SetActive(false);
                // Hands mouse look back to Player_camera, which skips its sensitivity and look
                // code while isActive is false.
                mainCameraScript.isActive = true;

            }
            else
            {
                cameraWindow_M.SetActive(true);
                mainCameraScript.isActive = false;
            }
        }

        //image
        //SSpoint の数だけ星、残りは丸
        SSpoint = Mathf.Clamp(SSpoint, 0, imageSlots.Count);

        // Example with 5 slots and SSpoint 3: i values 0 to 2 map to slots 4, 3 and 2, which get
        // the star; slots 1 and 0 get the circle. Null slots are skipped, and every filled slot is
        // made active.
        for (int i = 0; i < imageSlots.Count; i++)
        {
            if (imageSlots[imageSlots.Count - 1 - i] != null)
            {
                int reverseIndex = imageSlots.Count - 1 - i;
                if (i < SSpoint)
                {
                    imageSlots[reverseIndex].sprite = CanuseSprite;
                    imageSlots[reverseIndex].rectTransform.sizeDelta = starSize;
                    imageSlots[reverseIndex].gameObject.SetActive(true);
                }
                else
                {
                    imageSlots[reverseIndex].sprite = CannotSprite;
                    imageSlots[reverseIndex].rectTransform.sizeDelta = circleSize;
                    imageSlots[reverseIndex].gameObject.SetActive(true);
                }
            }
        }
    }

}
