/*
 * Logs the D12 face reported by Dicehantei each time it changes, starting from -1 so the first
 * reading always logs.
 */
using UnityEngine;

public class DiceDebug : MonoBehaviour
{
    public Dicehantei diceHantei;
    public Transform diceTransform;

    private int lastFace = -1;

    void Update()
    {
        if (diceHantei == null || diceTransform == null) return;

        int currentFace = diceHantei.GetD12Face(diceTransform);

        if (currentFace != lastFace)
        {
            Debug.Log("現在上を向いている出目: " + currentFace);
            lastFace = currentFace;
        }
    }
}
