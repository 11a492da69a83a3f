/*
 * Hides the inventory and menu panels at start and provides public methods that show or hide each
 * one on its own.
 */
using UnityEngine;

public class PrePanel : MonoBehaviour
{
    public GameObject PreInventory;
    public GameObject PreMenu;

    void Start()
    {
        PreInventory.SetActive(false);
        PreMenu.SetActive(false);
    }

    void Update()
    {
    }

    public void OpenInventory()
    {
        PreInventory.SetActive(true);
    }

    public void CloseInventory()
    {
        PreInventory.SetActive(false);
    }

    public void OpenMenu()
    {
        PreMenu.SetActive(true);
    }

    public void CloseMenu()
    {
        PreMenu.SetActive(false);
    }
}
