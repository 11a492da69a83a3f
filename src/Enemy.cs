/*
 * Casts a ray from the enemy along its local rayDirection each frame. When the first thing hit is
 * the player, it logs whether the player is facing the enemy, judged by a dot product against
 * eyeContactThreshold.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [Header("目が合った判定")]
    public Transform player;
    public SAN SANScript;

    [Header("Rayの設定")]
    public Vector3 rayDirection = Vector3.forward;
    public float rayLength = 10f;
    public Color rayColor = Color.red;
    public float eyeContactThreshold = 0.95f;

    void Update()
    {
        // ローカル方向をワールド方向に変換
        Vector3 worldDirection = transform.TransformDirection(rayDirection.normalized);

        // 自身の位置から、ワールド方向にRayを飛ばす
        Vector3 rayOrigin = transform.position;

        // デバッグ用のRay表示
        Debug.DrawRay(rayOrigin, worldDirection * rayLength, rayColor);

        RaycastHit hit;
        // Only the nearest collider within rayLength counts, so anything between the enemy and the
        // player stops the check.
        if (Physics.Raycast(rayOrigin, worldDirection, out hit, rayLength))
        {
            // プレイヤーが当たっていたら
            if (hit.transform == player)
            {
                // 向きの判定（敵 → プレイヤー と プレイヤーの向きの内積）
                Vector3 toEnemy = (transform.position - player.position).normalized;
                // Both vectors are unit length, so the dot is the cosine of the angle between
                // them. 1 means the player looks straight at the enemy, and the default 0.95
                // allows about 18 degrees off.
                float dot = Vector3.Dot(player.forward, toEnemy);

                if (dot > eyeContactThreshold)
                {
                    Debug.Log("目が合った！");
                }
                else
                {
                    Debug.Log("目は合ってない");
                }
            }
        }
    }
}
