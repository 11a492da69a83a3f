/*
 * Builds a square grid of fog objects around the player at start, and hides the cells near any
 * position passed to ClearFogAround. fogMap keys each patch by its grid cell, world position
 * divided by spacing, and both methods use that key so generation and clearing agree.
 */
using UnityEngine;
using System.Collections.Generic;

public class FogManager : MonoBehaviour
{
    public GameObject fogPrefab;
    public Transform player;
    public int width = 20;
    public int depth = 20;
    public float spacing = 2f;

    private Dictionary<Vector2Int, GameObject> fogMap = new();

    void Start()
    {
        GenerateFog();
    }

    void GenerateFog()
    {
        Vector3 playerPos = player.position;
        // Each axis spans -half to +half inclusive: width 20 gives 21 columns, so a 20 by 20
        // setting makes 441 patches.
        int halfW = width / 2;
        int halfD = depth / 2;

        for (int x = -halfW; x <= halfW; x++)
        {
            for (int z = -halfD; z <= halfD; z++)
            {
                Vector3 offset = new Vector3(x * spacing, 0f, z * spacing);
                // The grid snaps to multiples of spacing: player x 3.1 with spacing 2 rounds to 4.
                Vector3 worldPos = new Vector3(
                    Mathf.Round(playerPos.x / spacing) * spacing + offset.x,
                    0f,
                    Mathf.Round(playerPos.z / spacing) * spacing + offset.z
                );

                Vector2Int gridPos = new Vector2Int(Mathf.RoundToInt(worldPos.x / spacing), Mathf.RoundToInt(worldPos.z / spacing));
                if (!fogMap.ContainsKey(gridPos))
                {
                    GameObject fog = Instantiate(fogPrefab, worldPos, Quaternion.identity, transform);
                    fogMap.Add(gridPos, fog);
                }
            }
        }
    }

    public void ClearFogAround(Vector3 position, float radius = 2f)
    {
        Vector2Int center = new Vector2Int(Mathf.RoundToInt(position.x / spacing), Mathf.RoundToInt(position.z / spacing));
        // A square of cells is cleared, not a circle: radius 3 with spacing 2 gives range 2, a 5
        // by 5 block.
        int range = Mathf.CeilToInt(radius / spacing);

        for (int dx = -range; dx <= range; dx++)
        {
            for (int dz = -range; dz <= range; dz++)
            {
                Vector2Int target = new Vector2Int(center.x + dx, center.y + dz);
                if (fogMap.ContainsKey(target))
                {
                    GameObject fog = fogMap[target];
                    if (fog != null)
                    {
                        fog.SetActive(false);  // 無効化
                        fogMap.Remove(target); // 辞書からも削除
                    }
                }
            }
        }
    }
}
