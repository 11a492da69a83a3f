/*
 * Swaps the targets' positions at random when the scene starts, so each target ends up on one of
 * the original spots; a list with fewer than two targets only logs a warning.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaandomPosition : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> targets;
    private void Start()
    {
        if (targets == null || targets.Count < 2)
        {
            Debug.LogWarning("ターゲットが2つ以上必要です。");
            return;
        }

        List<Vector3> positions = new List<Vector3>();
        foreach (var obj in targets)
        {
            positions.Add(obj.transform.position);
        }

        Shuffle(positions);

        for (int i = 0; i < targets.Count; i++)
        {
            targets[i].transform.position = positions[i];
        }
    }
    /// <summary>
    /// Fisher–Yates shuffle: integer Random.Range excludes its maximum, so i + 1 lets j equal i and
    /// an element may stay in place.
    /// </summary>
    private void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            (list[j], list[i]) = (list[i], list[j]);
        }
    }
}
