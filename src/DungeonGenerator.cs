/*
 * Builds a tile dungeon in an int grid and then spawns one floor or wall prefab per cell; 1 marks
 * floor and 0, the default, marks wall. The grid is cut into gridDivisions by gridDivisions cells,
 * each holding one room. Cells (0,2) and (2,0) always get fixed large rooms, up to three randomly
 * picked cells get 3×3 rooms at set spots, and the rest get random sizes and positions. After
 * every room is carved, each one is joined to its right and lower neighbours by corridors that
 * meet halfway between their centres.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonGenerator : MonoBehaviour
{
    /// <summary>マップ幅</summary>
    public int width = 100;
    /// <summary>マップ高</summary>
    public int height = 100;

    /// <summary>split回数</summary>
    public int gridDivisions = 3;

    //↓マップ1つ
    /// <summary>部屋の最小サイズ</summary>
    public int roomMinSize = 4;
    /// <summary>部屋の最大サイズ</summary>
    public int roomMaxSize = 8;



    /// <summary>床</summary>
    public GameObject floorPrefab;
    /// <summary>壁</summary>
    public GameObject wallPrefab;


     /// <summary>
     /// Counts cells in loop order (gridX outer, gridY inner), so with 3 divisions it equals
     /// gridX*3 + gridY. It is compared with A, B and C to find the small-room cells. It only rises
     /// inside the branches for gridX and gridY 0 to 2, and it is not reset between calls.
     /// </summary>
     private int num=0;

    private List<int> ints=new List <int>();

    /// <summary>
    /// Each flag lets one of the three random picks take effect. A cleared flag leaves its target
    /// at 10, which no cell number reaches.
    /// </summary>
    public bool valu1 = false;  
    public bool valu2 = false;
    public bool valu3 = false;
    /// <summary>生成するマップの配列</summary>
    private int[,] map;
    /// <summary>部屋の配列</summary>
    private Rect[,] roomGrid;

    void Start()
    {


        // Generation has to finish first, because DrawDungeon reads every map cell.
        GenerateDungeon();
        DrawDungeon();
    }

    void GenerateDungeon()
    {

        // 初期リストに番号を格納
        List<int> ints = new List<int>
    {
        0, // 1
        1, // 2
        3, // 4
        4, // 5
        5, // 6
        7, // 8
        8  // 9
    };

        // System.Randomを使用してランダムに値を取得・削除
        System.Random random = new System.Random();

        // A value of 10 means no pick. The list holds cell numbers 0 to 8 without 2 and 6, which
        // are cells (0,2) and (2,0), the two that always get fixed rooms.
        int A = 10, B = 10, C = 10;

         // 1. ランダムに値を取得してリストから削除
        int randomIndex1 = random.Next(ints.Count);
        if (valu1 == true) 
        {
            A = ints[randomIndex1];
        }
        // The entry is removed whether or not valu1 is set, so the three picks are always
        // distinct. Next draws from 7 entries, then 6, then 5, leaving four.
        ints.RemoveAt(randomIndex1);

        // 2. ランダムに値を取得してリストから削除
        int randomIndex2 = random.Next(ints.Count);
        if (valu2 == true)
        {
            B = ints[randomIndex2];
        }
        ints.RemoveAt(randomIndex2);

        // 3. ランダムに値を取得してリストから削除
        int randomIndex3 = random.Next(ints.Count);
        if (valu3 == true)
        {
            C = ints[randomIndex3];
        }
        ints.RemoveAt(randomIndex3);

        // ログに出力して確認
        Debug.Log("リスト: " + A + "、" + B + "、" + C);
        Debug.Log("残りのリスト: " + string.Join(", ", ints));


        // The fixed coordinates below assume a map of at least 100 by 100. The 20×20 room at
        // (80,1) covers x 80 to 99, and the 15×15 room at (5,85) covers y 85 to 99.
        map = new int[width, height];
        roomGrid = new Rect[gridDivisions, gridDivisions];

        //生成マップを等間隔に切り分ける ※gridDivisionsで等間隔の列が決まる
        int cellWidth = width / gridDivisions;
        int cellHeight = height / gridDivisions;

        

        for (int gridX = 0; gridX < gridDivisions; gridX++)
        {
            for (int gridY = 0; gridY < gridDivisions; gridY++)
            {
                
                //等間隔の列の壁の外側からの幅
                //minX~maxX の間が等間隔の列になる
                int minX = gridX * cellWidth + 1;
                // For cell (1,1) this gives minX 34 and maxX 64. The resulting span of 30 is used
                // only to cap the random room size.
                int maxX = (gridX + 1) * cellWidth - 2;
                int minY = gridY * cellHeight + 1;
                int maxY = (gridY + 1) * cellHeight - 2;

                int roomWidth=0;
                int roomHeight=0;

                // These two cells skip the random size path, and their positions are also fixed
                // below.
                if (gridX == 0 && gridY == 2)
                {
                    roomWidth = 15;
                    roomHeight = 15;
                }
                else if (gridX == 2 && gridY == 0)
                {
                    roomWidth = 20;
                    roomHeight = 20;
                }
                else if(num == A || num == B || num == C)
                {
                    roomWidth = 3;
                    roomHeight = 3;
                }
                else
                {
                    // The int overload of Random.Range excludes its maximum, so the defaults 4 and
                    // 8 give sizes 4 to 7 whenever the cell span is larger than 8.
                    roomWidth = Random.Range(roomMinSize, Mathf.Min(roomMaxSize, maxX - minX));
                    roomHeight = Random.Range(roomMinSize, Mathf.Min(roomMaxSize, maxY - minY));
                }

                int roomX=0;
                int roomY=0;

                //gridX=0 gridY=0：左上　16,16
                //gridX=0 gridY=1: 左　16,49
                //gridX=0 gridY=2: 左下　5,85

                //gridX=1 gridY=0: 上　49,16
                //gridX=1 gridY=1: 中央　49,49
                //gridX=1 gridY=2: 下   49,82

                //gridX=2 gridY=0: 右上　80,1
                //gridX=2 gridY=1: 右   82,49
                //gridX=2 gridY=2: 右下　82,82

                if (gridX==0)
                {
                    if(gridY==0)
                    {
                        // A picked cell puts its 3×3 room just past the upper end of the random
                        // position range, which here is 2 to 15.
                        if (num == A || num == B || num == C)
                        {
                            roomX = 16;
                            roomY = 16;
                        }
                        else
                        {
                            roomX = Random.Range(2,16);
                            roomY = Random.Range(2,16);
                        }
                        num++;
                    }
                    else if(gridY==1)
                    {
                        if (num == A || num == B || num == C)
                        {
                            roomX = 16;
                            roomY = 49;
                        }
                        else
                        {
                            roomX = Random.Range(2, 16);
                            roomY = Random.Range(35, 49);
                        }
                        num++;
                    }
                    else if (gridY == 2)
                    {
                        // This cell ignores A, B and C, because its number 2 is never in the pick
                        // list.
                        roomX = 5;
                        roomY = 85;
                        num++;
                    }
                }
                else if(gridX==1)
                {
                    if (gridY == 0)
                    {
						if (num == A || num == B || num == C)
						{
							roomX = 49;
							roomY = 16;
						}
						else
						{
                            roomX = Random.Range(35, 49);
                            roomY = Random.Range(2,16);
                        }
                        num++;
                    }
                    else if (gridY == 1)
                    {
						if (num == A || num == B || num == C)
						{
							roomX = 49;
							roomY = 49;
						}
						else
						{
							roomX = Random.Range(35, 49);
							roomY = Random.Range(35, 49);
						}
						num++;
                    }
                    else if (gridY == 2)
                    {
						if (num == A || num == B || num == C)
						{
							roomX = 49;
							roomY = 82;
						}
						else
						{
							roomX = Random.Range(35, 49);
							roomY = Random.Range(68, 82);
						}
						num++;
                    }
                }
                else if (gridX == 2)
                {
                    if (gridY == 0)
                    {
                        // This cell's number 6 is also never picked. Its 20×20 room spans x 80 to
                        // 99 and y 1 to 20.
                        roomX = 80;
                        roomY = 1;
                        num++;
                    }
                    else if (gridY == 1)
                    {
                        if (num == A || num == B || num == C)
                        {
                            roomX = 82;
                            roomY = 49;
                        }
                        else
                        {
                            roomX = Random.Range(68, 82);
                            roomY = Random.Range(35, 49);
                        }
                        num++;
                    }
                    else if (gridY == 2)
                    {
                        if (num == A || num == B || num == C)
                        {
                            roomX = 82;
                            roomY = 82;
                        }
                        else
                        {
                            roomX = Random.Range(68, 82);
                           roomY = Random.Range(68, 82);
                        }
                        num++;
                    }
                   
                }
               

                //部屋とする　部屋の左下の座標ｘｙ　部屋の大きさｗｈ
                Rect room = new Rect(roomX, roomY, roomWidth, roomHeight);
                // The room is stored so the second pass can find each cell's neighbours once every
                // cell has a room.
                roomGrid[gridX, gridY] = room;
                CarveRoom(room);
            }
                
        }

        // This pass runs only after all rooms exist, because each cell links forward to the cells
        // at gridX+1 and gridY+1. Linking only forward joins every adjacent pair exactly once,
        // which is 12 pairs for a 3×3 grid.
        for (int gridX = 0; gridX < gridDivisions; gridX++)
        {
            for (int gridY = 0; gridY < gridDivisions; gridY++)
            {
                if (gridX < gridDivisions - 1)
                {
                    ConnectRooms(roomGrid[gridX, gridY], roomGrid[gridX + 1, gridY]);
                }
                if (gridY < gridDivisions - 1)
                {
                    ConnectRooms(roomGrid[gridX, gridY], roomGrid[gridX, gridY + 1]);
                }
            }
        }
    }

    /// <summary>
    /// Rect xMax and yMax are x+width and y+height, and the loops stop before them. A 3×3 room at
    /// (49,49) therefore fills x and y 49 to 51.
    /// </summary>
    void CarveRoom(Rect room)
    {
        //部屋の床を掘る
        for (int x = (int)room.xMin; x < (int)room.xMax; x++)
        {
            for (int y = (int)room.yMin; y < (int)room.yMax; y++)
            {
                map[x, y] = 1;
            }
        }
    }

    Vector2Int GetRoomCenter(Rect room)
    {
        // The half sizes are floats and the cast truncates them. A 3×3 room at (16,16) has centre
        // 17.5, which becomes (17,17).
        return new Vector2Int((int)(room.x + room.width / 2), (int)(room.y + room.height / 2));
    }

    void ConnectRooms(Rect roomA, Rect roomB)
    {
        Vector2Int centerA = GetRoomCenter(roomA);
        Vector2Int centerB = GetRoomCenter(roomB);

        // Integer division floors the midpoint. For example, centres (17,17) and (17,50) meet at
        // (17,33); both corridors end there, which joins the pair.
        Vector2Int midPoint = new Vector2Int((centerA.x + centerB.x) / 2, (centerA.y + centerB.y) / 2);

        CarveStraightPath(centerA, midPoint);
        CarveStraightPath(centerB, midPoint);
    }

    /// <summary>
    /// Carves an L-shaped path that includes both endpoints. It moves along x first on start's row,
    /// then along y on end's column. Each step moves one cell toward end, so both loops stop
    /// exactly on it.
    /// </summary>
    void CarveStraightPath(Vector2Int start, Vector2Int end)
    {
        // 方向を決定
        int xDir = start.x < end.x ? 1 : (start.x > end.x ? -1 : 0);
        int yDir = start.y < end.y ? 1 : (start.y > end.y ? -1 : 0);

        Vector2Int current = start;

        // 横方向に移動して掘る
        while (current.x != end.x)
        {
            map[current.x, current.y] = 1;
            current.x += xDir;
        }

        // 縦方向に移動して掘る
        while (current.y != end.y)
        {
            map[current.x, current.y] = 1;
            current.y += yDir;
        }

        // 最後のポイントを掘る
        map[current.x, current.y] = 1;
    }
    void DrawDungeon()
    {
        // Map x becomes world x and map y becomes world z, at height 0. A 100 by 100 map spawns
        // 10,000 objects.
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Vector3 pos = new Vector3(x, 0, y);

                if (map[x, y] == 1)
                {
                    Instantiate(floorPrefab, pos, Quaternion.identity);
                }
                else
                {
                    Instantiate(wallPrefab, pos, Quaternion.identity);
                }
            }
        }
    }
}
