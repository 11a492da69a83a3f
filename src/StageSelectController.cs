/*
 * Puts keyboard and controller focus on firstButton at start, and gives it back whenever the
 * selection is lost and Up or Down is pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageSelectController : MonoBehaviour
{
    public Button firstButton; // "GameScene 1"のButtonを指定

    void Start()
    {
        Debug.Log("Setting selected: " + firstButton.name);

        // Clearing first makes the next call a fresh selection, even if the button was already
        // selected.
        EventSystem.current.SetSelectedGameObject(null); // 念のため消してから
        EventSystem.current.SetSelectedGameObject(firstButton.gameObject);
    }


    void Update()
    {
        // 何も選択されてなかったら自動で復帰
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            // Only the arrow keys restore focus, so the selection stays empty until one is
            // pressed.
            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                EventSystem.current.SetSelectedGameObject(firstButton.gameObject);
            }
        }
    }
}
