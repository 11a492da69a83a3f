/*
 * Turns a confirmed dice number into a SAN loss on the linked SAN1 script. A number of 5 or more
 * costs XL (10), 4 costs L (8), 3 costs M (5), 2 costs S (3), and anything lower costs XS (1). The
 * result is then raised to 0 if it went negative.
 */
using UnityEngine;

public class DiceRotate_S1 : MonoBehaviour
{
    public SAN1 SANScript;

    private int XL = 10;
    private int L = 8;
    private int M = 5;
    private int S = 3;
    private int XS = 1;

    /// <summary>
    /// For example, a roll of 4 with San at 6 gives impact L, a loss of 8 and San -2, which is then
    /// set to 0.
    /// </summary>
    public void ReceiveDiceNumber(int diceNumber)
    {
        Debug.Log("DiceRotate_S1で受け取った出目: " + diceNumber);

        // 影響度判定
        string impactLevel = GetImpactLevel(diceNumber, SANScript.San);

        // 影響度に応じてダウン量を決定
        int downAmount = 0;
        // GetImpactLevel returns only the five labels handled here, so downAmount is always one of
        // the five amounts.
        switch (impactLevel)
        {
            case "XL":
                downAmount = XL;
                break;
            case "L":
                downAmount = L;
                break;
            case "M":
                downAmount = M;
                break;
            case "S":
                downAmount = S;
                break;
            case "XS":
                downAmount = XS;
                break;
        }

        // SANスクリプトのSANを減らす
        SANScript.San -= downAmount;

        // SAN値がマイナスにならないように補正
        if (SANScript.San < 0)
        {
            SANScript.San = 0;
        }

        // ログ表示
        Debug.Log($"影響度：{impactLevel} ダウン量：{downAmount} SAN値残り：{SANScript.San}");
    }

    /// <summary>
    /// Ranks by the dice number alone, so numbers 5 to 12 all land in XL.
    /// </summary>
    string GetImpactLevel(int diceNumber, int sanValue)
    {
        if (diceNumber >= 5) return "XL";
        else if (diceNumber == 4) return "L";
        else if (diceNumber == 3) return "M";
        else if (diceNumber == 2) return "S";
        else return "XS";
    }
}
