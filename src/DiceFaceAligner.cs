/*
 * Turns a twelve-sided die about the vertical axis so that the face Dicehantei reports points back
 * toward the camera, then raises OnAlignComplete. AlignFaceToCamera reads the face, looks up that
 * face's local direction in faceRotations, builds a heading-only correction and sets the target.
 * Update then eases the die toward that target each frame while aligning is set. When the die is
 * within half a degree, Update snaps it exactly onto the target.
 */
using UnityEngine;
using System;

public class DiceFaceAligner : MonoBehaviour
{
    public Transform diceTransform; // サイコロ本体
    public Transform cameraTransform; // VTuberカメラ
    public Dicehantei diceHantei;    // 出目判定用
    /// <summary>
    /// Used as the per-frame Slerp fraction. At 5 and 60 fps each frame covers about 8% of the
    /// remaining angle, so the turn slows as it nears the target.
    /// </summary>
    public float rotateSpeed = 5f;   // どれくらいの速さで回るか

    /// <summary>
    /// Only AlignFaceToCamera sets this, and only the snap in Update clears it.
    /// </summary>
    private bool aligning = false;
    private Quaternion targetRotation;
    /// <summary>
    /// Raised once per alignment, on the frame the snap happens.
    /// </summary>
    public event Action OnAlignComplete;

    // 12面ダイスの出目ごとの回転値（0～11番目が各面）
    public Quaternion[] faceRotations = new Quaternion[]
    {
        Quaternion.Euler(0, 0, 0),
        Quaternion.Euler(0, 90, 0),
        Quaternion.Euler(0, 270, 0),
        Quaternion.Euler(0, 180, 0),
        Quaternion.Euler(90, 0, 0),
        Quaternion.Euler(270, 0, 0),
        Quaternion.Euler(0, 45, 0),
        Quaternion.Euler(0, 135, 0),
        Quaternion.Euler(0, 225, 0),
        Quaternion.Euler(0, 315, 0),
        Quaternion.Euler(45, 0, 0),
        Quaternion.Euler(315, 0, 0),
    };

    void Update()
    {
        if (aligning)
        {
            diceTransform.rotation = Quaternion.Slerp(
                diceTransform.rotation,
                targetRotation,
                Time.deltaTime * rotateSpeed
            );

            // 角度差が小さくなったらピタッと止める
            if (Quaternion.Angle(diceTransform.rotation, targetRotation) < 0.5f)
            {
                diceTransform.rotation = targetRotation;
                aligning = false;
                Debug.Log("数字がカメラに読める向きに揃た！");

                OnAlignComplete?.Invoke();

            }


        }
    }

    public void AlignFaceToCamera()
    {
        // GetD12Face is 1-based, so a roll of 12 becomes index 11.
        int eyes = diceHantei.GetD12Face(diceTransform) - 1; //配列0オリジン

        // 出目範囲外チェック
        if (eyes < 0 || eyes >= faceRotations.Length)
        {
            Debug.LogWarning("出目が範囲外よ");
            return;
        }


        Quaternion localFaceRotation = faceRotations[eyes];
        Vector3 cameraForward = cameraTransform.forward;
        cameraForward.y = 0f;
        cameraForward.Normalize();

        // Rotates the local forward axis by the face's entry, then carries it into world space
        // with the die's current rotation.
        Vector3 faceNormal = diceTransform.TransformDirection(localFaceRotation * Vector3.forward);

        // 水平だけの法線に（Y成分を無視）
        Vector3 horizontalNormal = new Vector3(faceNormal.x, 0f, faceNormal.z).normalized;

        // 水平回転だけで揃える回転を作る
        Quaternion correctionRotation = Quaternion.FromToRotation(horizontalNormal, -cameraForward);

        // 最終的な目標回転
        targetRotation = correctionRotation * diceTransform.rotation;

        // The correction maps one flattened vector onto another, so it turns only about the
        // vertical axis. Left-multiplying applies it in world space on top of the current pose.
        aligning = true;
    }
}
