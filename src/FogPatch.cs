/*
 * Hides its renderer for good once Reveal is called; Start shows the patch until then.
 */
using UnityEngine;

public class FogPatch : MonoBehaviour
{
    private bool revealed = false;
    private Renderer rend;

    void Start()
    {
        rend = GetComponent<Renderer>();
        UpdateVisual();
    }

    public void Reveal()
    {
        if (!revealed)
        {
            revealed = true;
            UpdateVisual();
        }
    }

    private void UpdateVisual()
    {
        rend.enabled = !revealed;
    }
}
