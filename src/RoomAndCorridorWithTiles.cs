/*
 * Builds a level once at Start. It lays room floor in each cell of a columns-by-rows grid over a
 * width-by-height area, then joins each room to its neighbours with corridors, then walls every
 * empty cell touching floor. All floor goes through AddFloorAt, which keeps one tile per rounded
 * (x, z) cell in floorPositions, and GenerateTiles reads that set, so it must run last. Two corner
 * cells can be pinned to scene transforms; they get the black prefab instead of a room from the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RoomAndCorridorWithTiles : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public int columns = 3;
    public int rows = 3;
    /// <summary>
    /// Largest drift in world units that a random room centre may take from its cell centre,
    /// applied separately on x and z.
    /// </summary>
    public float roomRandomOffset = 10f;
    public int detourMin = 2;
    public int detourMax = 5;
    /// <summary>
    /// Room sizes are inclusive at both ends. AddRoomFloor spans -size/2 to size/2, so an even size
    /// such as 6 gives 7 tiles per side.
    /// </summary>
    public int roomSizeMin = 5;
    public int roomSizeMax = 12;
    public Transform fixedLeftTopRoom;
    public Transform fixedRightBottomRoom;
    public GameObject floorPrefab;
    [SerializeField] public GameObject roomFloorPrefab;
    [SerializeField] public GameObject corridorFloorPrefab;
    /// <summary>
    /// Every floor cell spawned so far, keyed by rounded x and z. It also serves as the occupancy
    /// test when walls are placed.
    /// </summary>
    HashSet<Vector2Int> floorPositions = new HashSet<Vector2Int>();

    public GameObject wallPrefab;
    /// <summary>
    /// Corridor strips run from -corridorWidth/2 to corridorWidth/2 across the path, so a width of
    /// 3 gives 3 cells and a width of 4 gives 5.
    /// </summary>
    public int corridorWidth = 3;

    /// <summary>
    /// Stores true for cells first laid by a room and false for corridor cells. Only the first
    /// writer counts, because AddFloorAt skips keys that already exist.
    /// </summary>
    Dictionary<Vector2Int, bool> floorTypeMap = new Dictionary<Vector2Int, bool>();

    [SerializeField] public List<GameObject> wallPrefabs; // インスペクターで8個登録
    /// <summary>
    /// Round-robin cursor into wallPrefabs. It keeps its value across every wall placed.
    /// </summary>
    int wallIndex = 0;

    /// <summary>
    /// Filled by the room pass and read by the corridor pass, indexed [column, row].
    /// </summary>
    Vector3[,] roomCenters;
    int count = 0;

    /// <summary>
    /// Each random cell removes the prefab it picks, so no room prefab repeats. Once the list is
    /// empty, later random cells get floor but no room prefab.
    /// </summary>
    [SerializeField] public List<GameObject> rooms;// インスペクターで7個登録
 
    public GameObject black;
    public GameObject kokex;
    public GameObject kokez;
    /// <summary>
    /// Step interval between kokex and kokez spawns in MoveCorridorX and MoveCorridorZ.
    /// </summary>
    public int kokehaba;
    /// <summary>
    /// Length of the fixed perpendicular legs in both corridor shapes.
    /// </summary>
    public int haba;
   
    void Start()
    {
        // Order matters: walls are placed only around floor that already exists when GenerateTiles
        // runs.
        GenerateRoomsAndCorridors();
        GenerateTiles();
    }

    void GenerateRoomsAndCorridors()
    {
        // Example: a width of 100 over 3 columns gives columns about 33.33 wide, so cell (1, 0) is
        // centred near x 50, z 16.67 before the random offset.
        float columnWidth = (float)width / columns;
        float rowHeight = (float)height / rows;

        roomCenters = new Vector3[columns, rows];

        for (int x = 0; x < columns; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                Vector3 center;
                bool isRandom;

                // A pinned cell applies only when its transform is assigned. Otherwise the cell
                // falls through to random placement.
                if (x == 0 && y == rows - 1 && fixedLeftTopRoom != null)
                {
                    center = fixedLeftTopRoom.position;
                    isRandom = false;
                }
                else if (x == columns - 1 && y == 0 && fixedRightBottomRoom != null)
                {
                    center = fixedRightBottomRoom.position;
                    isRandom = false;
                }
                else
                {
                    float baseX = x * columnWidth + columnWidth / 2f;
                    float baseZ = y * rowHeight + rowHeight / 2f;
                    float offsetX = Random.Range(baseX - roomRandomOffset, baseX + roomRandomOffset);
                    float offsetZ = Random.Range(baseZ - roomRandomOffset, baseZ + roomRandomOffset);
                    center = new Vector3(offsetX, 0, offsetZ);
                    isRandom = true;
                }
                count++;
                roomCenters[x, y] = center;

                Debug.Log($"Room{count} ({x}, {y}) center at: {center}");

                // Integer Random.Range excludes its maximum, hence the +1 so that roomSizeMax can
                // be drawn.
                int roomSize = Random.Range(roomSizeMin, roomSizeMax + 1);
                // Floor is laid for every cell, pinned or random, before any corridor is drawn.
                AddRoomFloor(center.x, center.z, roomSize);

                if (isRandom)
                {
                    // rooms が空でないか確認してからインスタンス化
                    if (rooms.Count > 0)
                    {
                        int index = Random.Range(0, rooms.Count);
                        Instantiate(rooms[index], new Vector3(Mathf.RoundToInt(center.x), 1, Mathf.RoundToInt(center.z)), Quaternion.identity, transform);
                        rooms.RemoveAt(index); // 使用済みの部屋はリストから削除
                    }
                }
                else
                {
                    Instantiate(black, new Vector3(Mathf.RoundToInt(center.x), 1, Mathf.RoundToInt(center.z)), Quaternion.identity, transform);
                }
            }
        }

        // 回廊生成
        for (int x = 0; x < columns; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                Vector3 from = roomCenters[x, y];

                // Each room links only to the next cell in x and the next cell in y. Every
                // adjacent pair gets one corridor and the whole grid is connected.
                if (x + 1 < columns)
                {
                    // true selects the x-first walk for neighbours in x, and false selects the
                    // z-first walk for neighbours in y.
                    CreateDetourCorridor(from, roomCenters[x + 1, y], true);
                }

                if (y + 1 < rows)
                {
                    CreateDetourCorridor(from, roomCenters[x, y + 1], false);
                }
            }
        }
    }

    void AddRoomFloor(float centerX, float centerZ, int size)
    {
        int halfSize = size / 2;

        for (int dx = -halfSize; dx <= halfSize; dx++)
        {
            for (int dz = -halfSize; dz <= halfSize; dz++)
            {
                // Rounding snaps room tiles to the integer grid even when the centre is
                // fractional.
                Vector3 pos = new Vector3(Mathf.RoundToInt(centerX + dx), 0, Mathf.RoundToInt(centerZ + dz));
                AddFloorAt(pos, true);
            }
        }
    }

    void CreateDetourCorridor(Vector3 from, Vector3 to, bool horizontalFirst)
    {
        if (horizontalFirst)
        {
            CreateHorizontalFirstCorridor(from, to);
        }
        else
        {
            CreateVerticalFirstCorridor(from, to);
        }
    }

    void DrawCorridor(Vector3[] points)
    {
        for (int i = 0; i < points.Length - 1; i++)
        {
            DrawLineFloor(points[i], points[i + 1]);
        }
    }

    void DrawLineFloor(Vector3 start, Vector3 end)
    {
        Vector3 direction = (end - start).normalized;
        int steps = Mathf.CeilToInt(Vector3.Distance(start, end));

        Vector3 right = Vector3.Cross(direction, Vector3.up);

        for (int i = 0; i <= steps; i++)
        {
            Vector3 basePosition = start + direction * i;

            for (int j = -corridorWidth / 2; j <= corridorWidth / 2; j++)
            {
                Vector3 offset = right.normalized * j;
                AddFloorAt(basePosition + offset, false);
            }
        }
    }

    /// <summary>
    /// Rounds the position to a cell. HashSet.Add returns false for a cell already present, so each
    /// cell is instantiated and typed only the first time it is reached.
    /// </summary>
    void AddFloorAt(Vector3 position, bool isRoom)
    {
        Vector2Int key = new Vector2Int(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z));

        if (floorPositions.Add(key))
        {
            floorTypeMap[key] = isRoom; // フラグを保存

            GameObject prefab = isRoom ? roomFloorPrefab : corridorFloorPrefab;
            Instantiate(prefab, new Vector3(key.x, 0, key.y), Quaternion.identity, transform);
        }
    }

    void GenerateTiles()
    {
        // 上下左右＋斜め（1マス離れてる）方向を定義
        Vector2Int[] directions = new Vector2Int[]
        {
        Vector2Int.up,       // 上
        Vector2Int.down,     // 下
        Vector2Int.left,     // 左
        Vector2Int.right,    // 右
        new Vector2Int(1, 1),     // 右上
        new Vector2Int(1, -1),    // 右下
        new Vector2Int(-1, 1),    // 左上
        new Vector2Int(-1, -1)    // 左下
        };

        // Looks at all eight neighbours of each floor cell and places a wall on every neighbour
        // that is not floor.
        foreach (var pos in floorPositions)
        {
            foreach (var dir in directions)
            {
                Vector2Int neighbor = pos + dir;

                if (!floorPositions.Contains(neighbor))
                {
                    Vector3 wallPosition = new Vector3(neighbor.x, 0, neighbor.y);

                    // 異なる壁を順に割り当て
                    GameObject prefab = wallPrefabs[wallIndex];
                    // Cycles through wallPrefabs in order. With 8 prefabs, the ninth wall uses
                    // index 0 again.
                    wallIndex = (wallIndex + 1) % wallPrefabs.Count;

                    Instantiate(prefab, wallPosition, Quaternion.identity, transform);
                }
            }
        }
    }

    /// <summary>
    /// Walks in thirds of the x distance with z legs of haba steps between them, then corrects z
    /// and x so the path ends on the rounded target. Example from (10, 10) to (40, 18) with haba 3:
    /// x goes to 20, z to 13, x to 30; the remaining z gap is 5, so z moves min(3, 5) to 16; x goes
    /// to 40, and the fix moves z by 2 to 18.
    /// </summary>
    void CreateHorizontalFirstCorridor(Vector3 from, Vector3 to)
    {

        // The start is rounded to a cell, but totalDist uses the unrounded start. The final fix
        // steps absorb any gap this leaves.
        Vector3 currentPos = new Vector3(Mathf.Round(from.x), 0, Mathf.Round(from.z));

        int totalDist = Mathf.RoundToInt(to.x - from.x);
        int dir1 = (totalDist >= 0) ? 1 : -1;
        int steps1 = Mathf.Abs(totalDist);

        int straightSteps = haba;

        // Integer thirds leave the remainder to moveX3. For example, 31 splits into 10, 10 and 11.
        int moveX1 = steps1 / 3; // 横方向1
        int moveZ = straightSteps; // 緑色の直線（斜めブレなしで進む）
        int moveX2 = steps1 / 3; // 横方向2
        int moveX3 = steps1 - moveX1 - moveX2;

        // The z leg heads toward the target. When the z values are equal it goes +1, and the fix
        // step later walks it back.
        int dirZ = (Mathf.RoundToInt(to.z - from.z) >= 0) ? 1 : -1;

        // ① 横方向に移動
        MoveCorridorX(ref currentPos, moveX1, dir1);

        // ② 緑色の直線（安全な直線ラインで一直線）
        MoveCorridorZ(ref currentPos, moveZ, dirZ);

        // ③ 紫色の直線
        MoveCorridorX(ref currentPos, moveX2, dir1);

        // ④ オレンジ色の直線
        int whiteDist = Mathf.RoundToInt(to.z - currentPos.z);
        // Capped at haba and at the remaining z gap, so this leg does not move past the target's
        // z.
        int stepsWhite = Mathf.Min(straightSteps, Mathf.Abs(whiteDist));
        if (stepsWhite > 0)
        {
            int dirWhite = (whiteDist >= 0) ? 1 : -1;
            MoveCorridorZ(ref currentPos, stepsWhite, dirWhite);
        }

        // ⑤ 残りの横移動で、ターゲットまで完全に到達
        MoveCorridorX(ref currentPos, moveX3, dir1);
        // These corrections in z and then x guarantee arrival even when the haba leg overshot in
        // z. A zero distance makes them no-ops.
        int fixTotalZ = Mathf.RoundToInt(to.z - currentPos.z);
        int fixDirZ = (fixTotalZ >= 0) ? 1 : -1;
        MoveCorridorZ(ref currentPos, Mathf.Abs(fixTotalZ), fixDirZ);
        int fixTotal = Mathf.RoundToInt(to.x - currentPos.x);
        int fixDir = (fixTotal >= 0) ? 1 : -1;
        MoveCorridorX(ref currentPos, Mathf.Abs(fixTotal), fixDir);
    }

    /// <summary>
    /// The x-first walk with the axes swapped: thirds of the z distance with x legs of haba steps
    /// between them, then corrections in x and then z.
    /// </summary>
    void CreateVerticalFirstCorridor(Vector3 from, Vector3 to)
    {


        Vector3 currentPos = new Vector3(Mathf.Round(from.x), 0, Mathf.Round(from.z));

        int totalDist = Mathf.RoundToInt(to.z - from.z);
        int dir1 = (totalDist >= 0) ? 1 : -1;
        int steps1 = Mathf.Abs(totalDist);

        int straightSteps = haba;

        int moveZ1 = steps1 / 3; // 縦1
        int moveX = straightSteps; // 横の直線
        int moveZ2 = steps1 / 3; // 縦2
        int moveZ3 = steps1 - moveZ1 - moveZ2;

        int dirX = (Mathf.RoundToInt(to.x - from.x) >= 0) ? 1 : -1;

        // ① 縦方向移動
        MoveCorridorZ(ref currentPos, moveZ1, dir1);

        // ② 横の直線
        MoveCorridorX(ref currentPos, moveX, dirX);

        // ③ 縦移動2
        MoveCorridorZ(ref currentPos, moveZ2, dir1);

        // ④ オレンジ色の直線
        int whiteDist = Mathf.RoundToInt(to.x - currentPos.x);
        // Capped at haba and at the remaining x gap, so this leg does not move past the target's
        // x.
        int stepsWhite = Mathf.Min(straightSteps, Mathf.Abs(whiteDist));
        if (stepsWhite > 0)
        {
            int dirWhite = (whiteDist >= 0) ? 1 : -1;
            MoveCorridorX(ref currentPos, stepsWhite, dirWhite);
        }

        // ⑤ 残りの縦移動で、ターゲットまで完全に到達
        MoveCorridorZ(ref currentPos, moveZ3, dir1);
        int fixTotalX = Mathf.RoundToInt(to.x - currentPos.x);
        int fixDirX = (fixTotalX >= 0) ? 1 : -1;
        MoveCorridorX(ref currentPos, Mathf.Abs(fixTotalX), fixDirX);
        int fixTotal = Mathf.RoundToInt(to.z - currentPos.z);
        int fixDir = (fixTotal >= 0) ? 1 : -1;
        MoveCorridorZ(ref currentPos, Mathf.Abs(fixTotal), fixDir);
    }


    /// <summary>
    /// Moves one cell before painting on each step, so the starting cell is not painted here; the
    /// room floor at the start already covers it. Each step paints a strip corridorWidth wide along
    /// z.
    /// </summary>
    void MoveCorridorX(ref Vector3 currentPos, int steps, int direction)
    {
        for (int step = 0; step < steps; step++)
        {
            currentPos += Vector3.right * direction;

            // A kokex object appears on step 0 and then every kokehaba steps, one unit above the
            // path. It is not parented to this object. With kokehaba 4 and 10 steps, these are
            // steps 0, 4 and 8.
            if (step % kokehaba == 0)
            {
                Instantiate(kokex, new Vector3(currentPos.x, currentPos.y + 1, currentPos.z), Quaternion.identity);
            }

            for (int j = -corridorWidth / 2; j <= corridorWidth / 2; j++)
            {
                Vector3 offsetPos = currentPos + Vector3.forward * j;
                AddFloorAt(offsetPos, false);
            }
        }
    }

    /// <summary>
    /// Same walk along z. Each step paints a strip along x, and kokez objects are placed on the
    /// same interval.
    /// </summary>
    void MoveCorridorZ(ref Vector3 currentPos, int steps, int direction)
    {
        for (int step = 0; step < steps; step++)
        {
            currentPos += Vector3.forward * direction;

            if (step % kokehaba == 0)
            {
                Instantiate(kokez, new Vector3(currentPos.x, currentPos.y + 1, currentPos.z), Quaternion.identity);
            }


            for (int j = -corridorWidth / 2; j <= corridorWidth / 2; j++)
            {
                Vector3 offsetPos = currentPos + Vector3.right * j;
                AddFloorAt(offsetPos, false);
            }
        }
    }

}
