/*
 * Holds the count of SS points, starting at 4, that DiceRotate_MB requires and spends to open its
 * dice canvas, and draws that count each frame onto a row of Image slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MeboshiB : MonoBehaviour
{
    public bool kaihatu = true;

    public int SSpoint = 0;
    private int dice = 0;

    [SerializeField] private Sprite CanuseSprite;
    [SerializeField] private Sprite CannotSprite;
    [SerializeField] private List<Image> imageSlots;

    private Vector2 starSize = new Vector2(100f, 100f);
    private Vector2 circleSize = new Vector2(100f, 100f);

    void Start()
    {
        SSpoint = 4;
    }

    void Update()
    {
        // The clamp caps the count at the number of slots, so with three slots the start value of
        // 4 becomes 3.
        SSpoint = Mathf.Clamp(SSpoint, 0, imageSlots.Count);
        for (int i = 0; i < imageSlots.Count; i++)
        {
            // Filling runs from the end of the list: with five slots and SSpoint 2, slots 4 and 3
            // get CanuseSprite and slots 0 to 2 get CannotSprite.
            int reversedIndex = imageSlots.Count - 1 - i;
            if (imageSlots[reversedIndex] != null)
            {
                // Spriteを適用（星型と円形）
                if (i < SSpoint)
                {
                    imageSlots[reversedIndex].sprite = CanuseSprite;
                    imageSlots[reversedIndex].rectTransform.sizeDelta = starSize;
                    imageSlots[reversedIndex].gameObject.SetActive(true);
                }
                else
                {
                    imageSlots[reversedIndex].sprite = CannotSprite;
                    imageSlots[reversedIndex].rectTransform.sizeDelta = circleSize;
                    imageSlots[reversedIndex].gameObject.SetActive(true);
                }
            }
        }
    }
}
