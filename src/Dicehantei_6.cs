/*
 * Reports the D6 face whose local axis points most nearly up in world space, with no threshold.
 */
using UnityEngine;

public class Dicehantei_6 : MonoBehaviour
{
    public int GetD6Face(Transform diceTransform)
    {
        Vector3[] faceNormals = {
            Vector3.up,    // 1
            Vector3.back,  // 2
            Vector3.left,  // 3
            Vector3.right, // 4
            Vector3.forward, // 5
            Vector3.down   // 6
        };

        //  法線を正規化
        for (int i = 0; i < faceNormals.Length; i++)
        {
            faceNormals[i] = faceNormals[i].normalized;
        }

        Vector3 worldUp = Vector3.up;
        int bestFace = -1;
        float bestDot = -1f;

        // At least one of six axes always scores 1/√3 or more, so the result is always from 1 to
        // 6. At identity rotation it is 1.
        for (int i = 0; i < faceNormals.Length; i++)
        {
            Vector3 worldNormal = diceTransform.TransformDirection(faceNormals[i]);
            float dot = Vector3.Dot(worldNormal, worldUp);

            if (dot > bestDot)
            {
                bestDot = dot;
                bestFace = i;
            }
        }
        return bestFace + 1;
    }



    /// <summary>
    /// Returns the same twelve φ directions as Dicehantei, but in a different order. The index must
    /// be from 0 to 11.
    /// </summary>
    public Vector3 GetFaceNormal(int index) // index: 0～11
    {
        float phi = (1 + Mathf.Sqrt(5f)) / 2f;
        Vector3[] faceNormals = {
        new Vector3(0f,1,-phi),     new Vector3(1f, phi, 0f),
        new Vector3(-1f, phi, 0f),      new Vector3(phi, 0f, -1f),
        new Vector3(-phi, 0f, -1f),     new Vector3(0f, -1f, -phi),
        new Vector3(0f, 1f, phi),       new Vector3(phi, 0f, 1f),
        new Vector3(-phi, 0f, 1f),      new Vector3(1f, -phi, 0f),
        new Vector3(-1f, -phi, 0f),     new Vector3(0f, -1f, phi)
    };

        return faceNormals[index].normalized;
    }

}
