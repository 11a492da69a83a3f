/*
 * Builds a random layout by shuffling the blocks prefabs and placing one clone at each point of a
 * gridX × gridY × gridZ lattice, each clone turned by a random multiple of 90 degrees about Y.
 * Pressing Space destroys the previous clones and builds a new layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMake : MonoBehaviour
{
    public GameObject[] blocks;
    public int gridX;
    public int gridY;
    public int gridZ;
    public float spacing;
    private int[] angles = { 0, 90, 180, 270 };
    /// <summary>
    /// Holds every clone made by SetPosition so that ClearObjects can destroy them before the next
    /// layout.
    /// </summary>
    private List<GameObject> instantiatedObjects = new List<GameObject>();
    private List<Vector3> positions;

    void Start()
    {
        ShuffleArray(blocks);
        SetPosition();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            ShuffleArray(blocks);
            SetPosition();
            Debug.Log("配置を変更しました");
        }
    }

    // オブジェクトをランダムに配置
    void SetPosition()
    {
        ClearObjects();

        // The number of clones placed is the smaller of blocks.Length and gridX*gridY*gridZ;
        // leftover prefabs or grid points stay empty for this layout.
        positions = GenerateGridPositions(gridX, gridY, gridZ, spacing);

        // 格子の数か,blocksの要素数どちらか小さい方を基にループ
        for (int i = 0; i < Mathf.Min(blocks.Length, positions.Count); i++)
        {
            // ランダムで変わる生成オブジェクトの角度
            int angleIndex = Random.Range(0, angles.Length);
            // Random.Range with ints excludes the upper bound, so the index runs from 0 to 3 and
            // each of the four angles is equally likely.
            int randomAngle = angles[angleIndex];
            Quaternion rotation = Quaternion.Euler(0, randomAngle, 0);

            GameObject obj = Instantiate(blocks[i], positions[i], rotation);
            instantiatedObjects.Add(obj);
        }
    }

    void ClearObjects()
    {
        foreach (GameObject g in instantiatedObjects)
        {
            Destroy(g);
        }

        instantiatedObjects.Clear();
    }

    // 格子ごとのm座標
    List<Vector3> GenerateGridPositions(int x, int y, int z, float spacing)
    {
        // x is the outer loop and z the inner, so a 2×1×2 grid with spacing 3 yields (0,0,0),
        // (0,0,3), (3,0,0), (3,0,3), measured from the world origin.
        List<Vector3> result = new List<Vector3>();

        for (int i = 0; i < x; i++)
        {
            for (int j = 0; j < y; j++)
            {
                for (int k = 0; k < z; k++)
                {
                    Vector3 pos = new Vector3(i * spacing, j * spacing, k * spacing);
                    result.Add(pos);
                }
            }
        }

        return result;
    }

    // シャッフル用関数(Fisher-Yates<フィッシャー・イェーツ>)
    void ShuffleArray(GameObject[] array)
    {
        // Shuffles in place, so the public blocks array keeps the new order between layouts; j
        // runs from 0 to i inclusive, which gives each ordering an equal chance.
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);

            GameObject temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }
    }
}
