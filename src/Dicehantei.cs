/*
 * Finds which of twelve dodecahedron face normals, built from cyclic permutations of (0, ±1, ±φ),
 * points most nearly up in world space after applying the dice's rotation and an optional
 * correction.
 */
using UnityEngine;

public class Dicehantei : MonoBehaviour
{
    [Header("法線補正角度 (degree)")]
    public Vector3 normalCorrectionEuler = Vector3.zero;

    /// <summary>
    /// Returns a face from 1 to 12, or -1 when no normal is within the threshold.
    /// </summary>
    public int GetD12Face(Transform diceTransform)
    {
        float phi = (1 + Mathf.Sqrt(5f)) / 2f;

        Vector3[] faceNormals = {
            new Vector3(-1f, -phi, 0f), new Vector3(-phi, 0f, -1f),
            new Vector3(phi, 0f, -1f),  new Vector3(-1f, phi, 0f),
            new Vector3(0f, -1f, phi),  new Vector3(0f, 1f, phi),
            new Vector3(0f, -1f, -phi), new Vector3(0f, 1f, -phi),
            new Vector3(1f, -phi, 0f),  new Vector3(-phi, 0f, 1f),
            new Vector3(phi, 0f, 1f),   new Vector3(1f, phi, 0f)
        };

        for (int i = 0; i < faceNormals.Length; i++)
        {
            faceNormals[i] = faceNormals[i].normalized;
        }

        // 回転補正を適用（法線全部に同じ回転をかける）
        Quaternion correction = Quaternion.Euler(normalCorrectionEuler);
        Vector3 worldUp = Vector3.up;

        int bestFace = -1;
        float bestDot = -1f;

        // The dot product must be above 0.85, which is about 32° from straight up.
        float threshold = 0.85f;

        for (int i = 0; i < faceNormals.Length; i++)
        {
            Vector3 correctedLocal = correction * faceNormals[i];
            Vector3 worldNormal = diceTransform.TransformDirection(correctedLocal);
            float dot = Vector3.Dot(worldNormal, worldUp);

            Debug.DrawRay(diceTransform.position, worldNormal * 2f, Color.Lerp(Color.red, Color.green, dot));

            // A strict comparison keeps the first of any tied normals. At identity rotation,
            // indices 3 and 11 both give 0.8507, so the method returns 4.
            if (dot > bestDot && dot > threshold)
            {
                bestDot = dot;
                bestFace = i;
            }
        }

        if (bestFace == -1)
        {
            return -1;
        }

        return bestFace + 1;
    }

    /// <summary>
    /// Returns the same unit normals in the same order as GetD12Face. The index must be from 0 to
    /// 11.
    /// </summary>
    public Vector3 GetFaceNormal(int index) // index: 0～11
    {
        float phi = (1 + Mathf.Sqrt(5f)) / 2f;
        Vector3[] faceNormals = {
        new Vector3(-1f, -phi, 0f), new Vector3(-phi, 0f, -1f),
        new Vector3(phi, 0f, -1f),  new Vector3(-1f, phi, 0f),
        new Vector3(0f, -1f, phi),  new Vector3(0f, 1f, phi),
        new Vector3(0f, -1f, -phi), new Vector3(0f, 1f, -phi),
        new Vector3(1f, -phi, 0f),  new Vector3(-phi, 0f, 1f),
        new Vector3(phi, 0f, 1f),   new Vector3(1f, phi, 0f)
    };

        return faceNormals[index].normalized;
    }

}
