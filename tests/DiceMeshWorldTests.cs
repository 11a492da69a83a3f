/*
 * Tests for die reading, the dodecahedron mesh, the dungeon and tile generators, fog clearing and
 * the effect scripts, each on a freshly reset Host. Every test builds objects with Host.Make,
 * wires their public fields, advances frames with Host.Run or RunSeconds, then checks transforms,
 * object names and Host.Log. The static helpers are shared by the map tests. Blank supplies empty
 * prefabs whose clones are found by name through Named. Cell turns positions into grid cells, and
 * Reach flood-fills those cells to prove that floors are connected.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J19 reading a die, J20 the dodecahedron mesh, J28 dungeons, J29 fog, J34 effects.
public class DiceMeshWorldTests : EngineTest
{
    /// <summary>
    /// Wraps a freshly made empty object as a prefab, so the generators get something to clone and
    /// their copies can later be found as "name(Clone)".
    /// </summary>
    static GameObject Blank(string name) => Host.Prefab(() => Host.Make(name));

    /// <summary>
    /// Rounds x and z to whole cells and drops y, so a moss tile at (4, 1, 1) and a floor at (4, 0,
    /// 1) share cell (4, 1).
    /// </summary>
    static Vector2Int Cell(GameObject g) => new Vector2Int(Mathf.RoundToInt(g.transform.position.x), Mathf.RoundToInt(g.transform.position.z));

    /// <summary>
    /// Matches the whole name exactly, so "Wall" would not find "Wall(Clone)".
    /// </summary>
    static List<GameObject> Named(string name) => Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ToList();

    // The cells reachable from start through cells of the set, by their four neighbours.
    static HashSet<Vector2Int> Reach(HashSet<Vector2Int> cells, Vector2Int start)
    {
        // Start is seeded even when it is not in the set; callers compare the result's size with
        // the set's size, so a bad start shows up as a mismatch.
        var seen = new HashSet<Vector2Int> { start };
        // The queue starts with the same single cell, giving a breadth-first walk that is limited
        // to cells in the set.
        var todo = new Queue<Vector2Int>(seen);
        while (todo.Count > 0)
        {
            var c = todo.Dequeue();
            foreach (var d in new[] { Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right })
                if (cells.Contains(c + d) && seen.Add(c + d)) todo.Enqueue(c + d);
        }
        // HashSet.Add returns false for a cell already seen, so each cell is queued at most once
        // and the loop ends.
        return seen;
    }

    // ---- J19 ----

    [Fact]
    public void EachFaceUpReadsItsNumberAndDebugLogsChanges()
    {
        // The die needs only Dicehantei; the debug object is then pointed at it and at its
        // transform.
        var die = Host.Make("Dice12", typeof(Dicehantei));
        var hantei = die.GetComponent<Dicehantei>();
        var debug = Host.Make("DiceDebug", typeof(DiceDebug)).GetComponent<DiceDebug>();
        debug.diceHantei = hantei;
        debug.diceTransform = die.transform;
        for (int i = 0; i < 12; i++)
        {
            // FromToRotation brings face i's normal to world up, and the extra 25°·i spin about up
            // shows that heading does not change the reading, for example 275° for i = 11.
            die.transform.rotation = Quaternion.AngleAxis(25f * i, Vector3.up) * Quaternion.FromToRotation(hantei.GetFaceNormal(i), Vector3.up);
            // Face indices are zero-based and readings are one-based, so index i must read i + 1.
            Assert.Equal(i + 1, hantei.GetD12Face(die.transform));
            // Two frames per pose give the debug script time to see each new reading and log it.
            Host.Run(2);
        }
        // Keeps only the reading lines and takes the token after the space that ends their prefix,
        // which is the number.
        var logged = Host.Log.Where(l => l.message.StartsWith("現在上を向いている出目: ")).Select(l => l.message.Split(' ')[1]);
        // Exactly "1" to "12" in order, so each change is logged once and an unchanged reading is
        // not logged again.
        Assert.Equal(Enumerable.Range(1, 12).Select(n => n.ToString()), logged);
    }

    /// <summary>
    /// Tilts the die from face 6 toward the corner it shares with faces 11 and 12, so the cutoff is
    /// pinned between 31° and 33°.
    /// </summary>
    [Theory]
    [InlineData(0f, 6)]
    [InlineData(31f, 6)]
    [InlineData(33f, -1)]
    [InlineData(37.38f, -1)] // the corner shared by faces 6, 11 and 12 points up
    public void D12ReadsOnlyAFaceWithin32DegreesOfUp(float tilt, int face)
    {
        var die = Host.Make("Dice12", typeof(Dicehantei));
        var hantei = die.GetComponent<Dicehantei>();
        // Indices 5, 10 and 11 are faces 6, 11 and 12. The normalised sum of their normals points
        // at their shared corner.
        Vector3 top = hantei.GetFaceNormal(5), corner = (top + hantei.GetFaceNormal(10) + hantei.GetFaceNormal(11)).normalized;
        // Vector3.Slerp with t = tilt / angle yields a direction exactly tilt degrees from the top
        // normal. With tilt 0 the result is the normal itself, and with tilt 37.38 it is the
        // corner.
        Vector3 up = Vector3.Slerp(top, corner, tilt / Vector3.Angle(top, corner));
        // Rotates the die so that the sampled direction becomes world up.
        die.transform.rotation = Quaternion.FromToRotation(up, Vector3.up);
        Assert.Equal(face, hantei.GetD12Face(die.transform));
    }

    [Fact]
    public void D12OnAnEdgeReadsOneOfItsTwoFacesAndCorrectionTurnsTheTable()
    {
        var hantei = Host.Make("Dice12", typeof(Dicehantei)).GetComponent<Dicehantei>();
        var die = hantei.transform;
        // The two faces beside an edge are 63.4° apart, so each is 31.7° from up: inside the 0.85 band.
        die.rotation = Quaternion.FromToRotation(hantei.GetFaceNormal(5) + hantei.GetFaceNormal(11), Vector3.up);
        // On the edge either neighbouring face is accepted, because both lie equally inside the
        // band.
        Assert.Contains(hantei.GetD12Face(die), new[] { 6, 12 });

        // The correction rotation is set before the pose; the test expects the reading to apply it
        // to the face normals.
        hantei.normalCorrectionEuler = new Vector3(0f, 0f, 90f);
        // Face 3's normal, turned by the same 90° about z, is brought up, so only a corrected
        // reading returns 3.
        die.rotation = Quaternion.FromToRotation(Quaternion.Euler(0f, 0f, 90f) * hantei.GetFaceNormal(2), Vector3.up);
        Assert.Equal(3, hantei.GetD12Face(die));
        hantei.normalCorrectionEuler = Vector3.zero;
        // The same pose with the correction cleared must not read 3, which proves that the
        // correction was what made the match.
        Assert.NotEqual(3, hantei.GetD12Face(die));
    }

    /// <summary>
    /// The d6 has no cutoff band: 40° of x-tilt and 30° of z-tilt still read face 1, while each 90°
    /// turn selects the face listed.
    /// </summary>
    [Theory]
    [InlineData(0f, 0f, 0f, 1)]
    [InlineData(40f, 0f, 30f, 1)] // tilted well past the d12's band: still the nearest face
    [InlineData(90f, 0f, 0f, 2)]
    [InlineData(0f, 0f, -90f, 3)]
    [InlineData(0f, 0f, 90f, 4)]
    [InlineData(-90f, 0f, 0f, 5)]
    [InlineData(180f, 0f, 0f, 6)]
    public void D6ReadsTheFaceNearestUp(float x, float y, float z, int face)
    {
        var die = Host.Make("Dice6", typeof(Dicehantei_6));
        die.transform.rotation = Quaternion.Euler(x, y, z);
        Assert.Equal(face, die.GetComponent<Dicehantei_6>().GetD6Face(die.transform));
    }

    [Fact]
    public void AlignerYawsTopFaceTowardCameraAndReportsOnce()
    {
        var die = Host.Make("Dice12", typeof(Dicehantei), typeof(DiceFaceAligner));
        var cam = Host.Make("VTuberCamera");
        // The camera looks along (1, -0.5, 1), so a number that is readable from it must face
        // horizontally toward (-1, 0, -1).
        cam.transform.rotation = Quaternion.LookRotation(new Vector3(1f, -0.5f, 1f));
        var aligner = die.GetComponent<DiceFaceAligner>();
        aligner.diceTransform = die.transform;
        aligner.cameraTransform = cam.transform;
        aligner.diceHantei = die.GetComponent<Dicehantei>();
        int done = 0;
        aligner.OnAlignComplete += () => done++;
        // Face 1 is up, yawed -100° away from the target heading, so the aligner has a real turn
        // to make.
        die.transform.rotation = Quaternion.AngleAxis(-100f, Vector3.up) * Quaternion.FromToRotation(aligner.diceHantei.GetFaceNormal(0), Vector3.up);
        // One frame runs before the call, so the components have started.
        Host.Run();

        aligner.AlignFaceToCamera();
        // After 30 frames the turn must still be running, and completion must not yet have been
        // reported.
        Host.Run(30);
        Assert.Equal(0, done);
        // By 120 frames in total the event has fired exactly once.
        Host.Run(90);
        Assert.Equal(1, done);
        // faceRotations[0] * forward is face 1's reading direction in the die's own space.
        // TransformDirection carries it into world space, and the y part is then dropped before
        // comparing headings within 0.1°.
        Vector3 face = die.transform.TransformDirection(aligner.faceRotations[0] * Vector3.forward);
        Assert.Equal(0f, Vector3.Angle(new Vector3(face.x, 0f, face.z), new Vector3(-1f, 0f, -1f)), 1); // toward the camera
        // Only yaw changed, so face 1 is still the one up.
        Assert.Equal(1, aligner.diceHantei.GetD12Face(die.transform));
        Assert.Contains(Host.Log, l => l.message == "数字がカメラに読める向きに揃た！");

        // A die with no face up is left alone.
        die.transform.rotation = Quaternion.FromToRotation(new Vector3(1f, 1f, 1f), Vector3.up);
        Quaternion before = die.transform.rotation;
        aligner.AlignFaceToCamera();
        Host.Run(120);
        // No second completion, no rotation and one warning: an unreadable die is refused, not
        // turned.
        Assert.Equal(1, done);
        Assert.Equal(0f, Quaternion.Angle(before, die.transform.rotation));
        Assert.Contains(Host.Log, l => l.type == LogType.Warning && l.message == "出目が範囲外よ");
    }

    // ---- J20 ----

    [Fact]
    public void DodecahedronMeshHas60Vertices36TrianglesAndOutwardNormals()
    {
        // The MeshCollider is added alongside so the test can check that the built mesh is shared
        // with it.
        var go = Host.Make("Dodecahedron", typeof(MeshFilter), typeof(MeshCollider), typeof(RegularDodecahedron));
        Host.Run();
        var mesh = go.GetComponent<MeshFilter>().sharedMesh;
        // Assert.Same checks reference identity, so the collider uses the very mesh shown, not a
        // copy.
        Assert.Same(mesh, go.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal("RegularDodecahedron", mesh.name);
        // 60 vertices and 36 triangles mean 12 pentagons with 5 unshared vertices each, each
        // fanned into 3 triangles, so every face can carry its own flat normal.
        Assert.Equal(60, mesh.vertices.Length);
        Assert.Equal(36, mesh.triangles.Length / 3);
        Assert.Equal(60, mesh.normals.Length);
        for (int k = 0; k < 60; k++)
        {
            // Each pentagon is flat and faces out: its normal is the direction of its centre.
            Vector3 centre = Enumerable.Range(k / 5 * 5, 5).Aggregate(Vector3.zero, (s, v) => s + mesh.vertices[v]) / 5f;
            Assert.True(Vector3.Angle(mesh.normals[k], centre) < 0.1f, "normal " + k);
        }
    }

    // ---- J28 ----

    static readonly Dictionary<int, Vector2Int> PickedSpots = new Dictionary<int, Vector2Int>
    {
        [0] = new Vector2Int(16, 16), [1] = new Vector2Int(16, 49), [3] = new Vector2Int(49, 16), [4] = new Vector2Int(49, 49),
        [5] = new Vector2Int(49, 82), [7] = new Vector2Int(82, 49), [8] = new Vector2Int(82, 82),
    };

    /// <summary>
    /// valu1, valu2 and valu3 are switched together, so a test has either all of them or none of
    /// them.
    /// </summary>
    static DungeonGenerator Dungeon(bool picked)
    {
        var gen = Host.Make("DungeonGenerator", typeof(DungeonGenerator)).GetComponent<DungeonGenerator>();
        gen.floorPrefab = Blank("Floor");
        gen.wallPrefab = Blank("Wall");
        gen.valu1 = gen.valu2 = gen.valu3 = picked;
        return gen;
    }

    /// <summary>
    /// True only when every cell of the w × h rectangle is floor. For example, (5, 85, 15, 15)
    /// covers x 5 to 19 and z 85 to 99.
    /// </summary>
    static bool Block(HashSet<Vector2Int> cells, int x, int y, int w, int h) =>
        Enumerable.Range(x, w).All(i => Enumerable.Range(y, h).All(j => cells.Contains(new Vector2Int(i, j))));

    [Fact]
    public void DungeonCarvesFixedAndPickedRoomsJoinsThemAndFillsEveryCell()
    {
        // Seeding Unity's Random makes the picked rooms, and therefore the logged list,
        // repeatable.
        Random.InitState(28);
        var gen = Dungeon(true);
        gen.width = gen.height = 100;
        Host.Run();
        var floors = Named("Floor(Clone)");
        var walls = Named("Wall(Clone)");
        var cells = new HashSet<Vector2Int>(floors.Select(Cell));
        // 100 × 100 = 10000 tiles. The distinct count on the next line being 10000 as well means
        // that no cell got two tiles.
        Assert.Equal(10000, floors.Count + walls.Count);
        Assert.Equal(10000, floors.Concat(walls).Select(Cell).Distinct().Count());
        Assert.True(Block(cells, 5, 85, 15, 15));
        Assert.True(Block(cells, 80, 1, 20, 20));

        // Takes the text after the space and splits it on the list separator into the picked
        // indices. Every index must be a PickedSpots key, or the lookup below throws.
        var picks = Host.Log.Single(l => l.message.StartsWith("リスト: ")).message.Split(' ')[1].Split('、').Select(int.Parse).ToList();
        Assert.Equal(3, picks.Distinct().Count());
        // Each picked index must have carved a 3 × 3 floor block at its spot.
        Assert.All(picks, p => Assert.True(Block(cells, PickedSpots[p].x, PickedSpots[p].y, 3, 3)));
        // All floor is one piece: every room is reached from the first.
        Assert.Equal(cells.Count, Reach(cells, new Vector2Int(12, 92)).Count);
    }

    [Fact]
    public void DungeonWithoutPicksAtTheDefaultSizeFillsEveryCell()
    {
        // Width and height are left at their defaults, and with the flags off the logged list is
        // three 10s. The tile count then shows that the default width times height is 10000.
        Dungeon(false);
        Host.Run();
        Assert.Contains(Host.Log, l => l.message == "リスト: 10、10、10");
        Assert.Equal(10000, Named("Floor(Clone)").Count + Named("Wall(Clone)").Count);
    }

    /// <summary>
    /// Seven room prefabs, eight wall prefabs and two fixed room markers are the inputs that the
    /// tile tests measure the output against.
    /// </summary>
    static RoomAndCorridorWithTiles Tiles(Vector3 leftTop, Vector3 rightBottom)
    {
        var gen = Host.Make("Stage", typeof(RoomAndCorridorWithTiles)).GetComponent<RoomAndCorridorWithTiles>();
        gen.fixedLeftTopRoom = Host.Make("LeftTop").transform;
        gen.fixedLeftTopRoom.position = leftTop;
        gen.fixedRightBottomRoom = Host.Make("RightBottom").transform;
        gen.fixedRightBottomRoom.position = rightBottom;
        gen.roomFloorPrefab = Blank("RoomFloor");
        gen.corridorFloorPrefab = Blank("CorridorFloor");
        gen.wallPrefabs = Enumerable.Range(0, 8).Select(i => Blank("Wall" + i)).ToList();
        gen.rooms = Enumerable.Range(0, 7).Select(i => Blank("Room" + i)).ToList();
        gen.black = Blank("Black");
        gen.kokex = Blank("KokeX");
        gen.kokez = Blank("KokeZ");
        return gen;
    }

    [Fact]
    public void TilesLayRoomsCorridorsMossAndAWallRing()
    {
        Random.InitState(28);
        var gen = Tiles(new Vector3(15f, 0f, 85f), new Vector3(85f, 0f, 15f));
        gen.kokehaba = 3;
        gen.haba = 5;
        Host.Run();
        var placed = Enumerable.Range(0, gen.transform.childCount).Select(i => gen.transform.GetChild(i).gameObject).ToList();
        // RoomFloor clones also start with "Room", so they are excluded to leave only the placed
        // room prefabs.
        var rooms = placed.Where(g => g.name.StartsWith("Room") && !g.name.StartsWith("RoomFloor")).Select(g => g.name).ToList();
        Assert.Equal(Enumerable.Range(0, 7).Select(i => "Room" + i + "(Clone)"), rooms.OrderBy(n => n));
        // The room list is emptied, and each of the seven prefabs appears exactly once.
        Assert.Empty(gen.rooms);
        // One Black clone sits above each fixed room marker, raised to y = 1.
        Assert.Equal(new[] { new Vector3(15f, 1f, 85f), new Vector3(85f, 1f, 15f) }, placed.Where(g => g.name == "Black(Clone)").Select(g => g.transform.position));

        var floors = placed.Where(g => g.name.EndsWith("Floor(Clone)")).ToList();
        var cells = new HashSet<Vector2Int>(floors.Select(Cell));
        // Equal counts mean that no two floor tiles share a cell.
        Assert.Equal(floors.Count, cells.Count);
        Assert.Equal(cells.Count, Reach(cells, new Vector2Int(15, 85)).Count);

        // Every empty cell among the eight neighbours of any floor cell, diagonals included, must
        // hold exactly one wall.
        var ring = new HashSet<Vector2Int>(cells.SelectMany(c => Enumerable.Range(-1, 3).SelectMany(dx => Enumerable.Range(-1, 3).Select(dz => c + new Vector2Int(dx, dz))))
            .Where(c => !cells.Contains(c)));
        var walls = placed.Where(g => g.name.StartsWith("Wall")).ToList();
        Assert.True(ring.SetEquals(walls.Select(Cell)));
        var perPrefab = walls.GroupBy(g => g.name).Select(g => g.Count()).ToList();
        Assert.Equal(8, perPrefab.Count);
        // All eight wall prefabs are used, and their counts differ by at most one.
        Assert.True(perPrefab.Max() - perPrefab.Min() <= 1);
    }

    [Fact]
    public void CorridorDetoursByHabaEndsOnTheNextRoomWithMossEveryKokehabaSteps()
    {
        // Two 1 × 1 rooms at (0, 0) and (12, 6) leave one corridor whose shape is fully
        // determined.
        var gen = Tiles(Vector3.zero, new Vector3(12f, 0f, 6f));
        gen.columns = 2;
        gen.rows = 1;
        gen.roomSizeMin = gen.roomSizeMax = 1;
        gen.corridorWidth = 1;
        gen.haba = 2;
        gen.kokehaba = 2;
        Host.Run();
        var corridor = Enumerable.Range(0, gen.transform.childCount).Select(i => gen.transform.GetChild(i).gameObject)
            .Where(g => g.name == "CorridorFloor(Clone)").Select(Cell).ToList();
        // A third of x, haba in z, a third of x, haba more in z, the rest of x, then z onto the room at (12, 6).
        var path = new[] { (1, 0), (2, 0), (3, 0), (4, 0), (4, 1), (4, 2), (5, 2), (6, 2), (7, 2), (8, 2), (8, 3), (8, 4), (9, 4), (10, 4), (11, 4), (12, 4), (12, 5) };
        // Order matters, because corridor tiles are children in the order they were laid. The path
        // stops at (12, 5), one short of the room.
        Assert.Equal(path.Select(p => new Vector2Int(p.Item1, p.Item2)), corridor);
        // With kokehaba 2, KokeX sits on every other x step, counted from the first: x 1, 3, 5, 7,
        // 9 and 11 of the 12.
        Assert.Equal(new[] { 1, 3, 5, 7, 9, 11 }, Named("KokeX(Clone)").Select(g => Cell(g).x).OrderBy(x => x));
        // KokeZ likewise marks every other z step, at z 1, 3 and 5, raised to y = 1.
        Assert.Equal(new[] { new Vector3(4f, 1f, 1f), new Vector3(8f, 1f, 3f), new Vector3(12f, 1f, 5f) }, Named("KokeZ(Clone)").Select(g => g.transform.position).OrderBy(v => v.x));
        // Unlike corridor tiles, KokeZ clones are left at the scene root rather than under the
        // generator.
        Assert.All(Named("KokeZ(Clone)"), g => Assert.Null(g.transform.parent));
        // Each 1 × 1 room gets one RoomFloor.
        Assert.Equal(2, Named("RoomFloor(Clone)").Count);
    }

    // ---- J29 ----

    [Fact]
    public void WalkingClearsFogWithinThreeAndRevealHidesAPatch()
    {
        var player = Host.Make("Player", typeof(PlayerMovement));
        player.transform.position = new Vector3(5.3f, 0f, 0f);
        var pivot = Host.Make("CameraPivot", player.transform);
        var fog = Host.Make("FogManager", typeof(FogManager)).GetComponent<FogManager>();
        fog.fogPrefab = Host.Prefab(() => Host.Make("Fog", typeof(MeshRenderer), typeof(FogPatch)));
        fog.player = player.transform;
        var move = player.GetComponent<PlayerMovement>();
        move.cameraPivot = pivot.transform;
        move.fogManager = fog;
        Host.Run();
        var tiles = Enumerable.Range(0, fog.transform.childCount).Select(i => fog.transform.GetChild(i).gameObject).ToList();
        // A 21 × 21 grid. With the first tile at (-14, -20) and a 2-unit step, it spans x -14 to
        // 26 and z -20 to 20 around the player.
        Assert.Equal(21 * 21, tiles.Count);
        Assert.Equal(new Vector3(-14f, 0f, -20f), tiles[0].transform.position);
        // Standing still clears the 5 × 5 tiles around the player's tile (x 6): range = ceil(3 / 2).
        var cleared = tiles.Where(t => !t.activeSelf).ToList();
        Assert.Equal(25, cleared.Count);
        Assert.All(cleared, t => Assert.True(Mathf.Abs(t.transform.position.x - 6f) <= 4f && Mathf.Abs(t.transform.position.z) <= 4f));

        Host.Hold(KeyCode.D);
        Host.RunSeconds(1f);
        Host.Release(KeyCode.D);
        Assert.Equal(10.3f, player.transform.position.x, 3);
        // At 5 units a second the player reaches x 10.3, whose tile is x 10. Cleared columns now
        // run from x 2 to 14, so 7 columns × 5 rows = 35.
        Assert.Equal(35, tiles.Count(t => !t.activeSelf));
        Assert.False(tiles.Single(t => t.transform.position == new Vector3(14f, 0f, 4f)).activeSelf);
        Assert.True(tiles.Single(t => t.transform.position == new Vector3(16f, 0f, 0f)).activeSelf);

        // E turns the pivot 60° a second, and W then walks along its forward.
        Host.Hold(KeyCode.E);
        // 1.5 s at 60° a second turns the pivot 90°, so its forward becomes world +x.
        Host.RunSeconds(1.5f);
        Host.Release(KeyCode.E);
        Host.Hold(KeyCode.W);
        Host.RunSeconds(0.4f);
        Host.Release(KeyCode.W);
        // 0.4 s at the same 5 units a second moves 2 along +x, from 10.3 to 12.3, with z
        // unchanged.
        Assert.Equal(12.3f, player.transform.position.x, 3);
        Assert.Equal(0f, player.transform.position.z, 3);

        // The last tile, at (26, 20), is far from every position the player has taken, so it is
        // still visible.
        var patch = tiles[440];
        Assert.True(patch.GetComponent<MeshRenderer>().enabled);
        patch.GetComponent<FogPatch>().Reveal();
        // A second Reveal must not throw; any exception it logged would fail the test when it is
        // disposed.
        patch.GetComponent<FogPatch>().Reveal();
        Assert.False(patch.GetComponent<MeshRenderer>().enabled);
    }

    // ---- J34 ----

    [Fact]
    public void EffectKeysSpawnPreviousNextAndSameWithLabelAndRemoveTheOld()
    {
        var demo = Host.Make("Demo", typeof(csDemoSceneCode)).GetComponent<csDemoSceneCode>();
        demo.EffectNames = Enumerable.Range(0, 100).Select(i => "E" + i).ToArray();
        demo.Effect2Names = new[] { "E99", "E2" };
        // Each effect prefab carries csDestroyEffect, so Shown's Single() also proves that just
        // one effect exists at a time.
        demo.Effect = demo.EffectNames.Select(n => Host.Prefab(() => Host.Make(n, typeof(csDestroyEffect))).transform).ToArray();
        demo.Text1 = Host.Make("Text", typeof(Text)).GetComponent<Text>();
        Host.Run();
        (string, float) Shown() => (demo.Text1.text, Object.FindObjectsOfType<csDestroyEffect>().Single().transform.position.y);

        // The label is the one-based index, a colon, then the name. Effects not listed in
        // Effect2Names spawn at y = 5.
        Assert.Equal(("1:E0", 5f), Shown());
        Host.Press(KeyCode.Z);
        // Z from index 0 wraps to the last effect, E99, which is listed in Effect2Names and so
        // spawns at y = 0.2.
        Assert.Equal(("100:E99", 0.2f), Shown());
        Assert.Equal("E99(Clone)", Object.FindObjectOfType<csDestroyEffect>().name);
        Host.Press(KeyCode.X);
        Host.Press(KeyCode.X);
        Host.Press(KeyCode.X);
        // Three presses of X go from E99 to E0, E1 and then E2, and E2 is in the low list.
        Assert.Equal(("3:E2", 0.2f), Shown());
        var old = Object.FindObjectOfType<csDestroyEffect>();
        Host.Press(KeyCode.C);
        Assert.Equal(("3:E2", 0.2f), Shown());
        // UnityEngine.Object's == reports a destroyed object as null, so C replaced the old
        // instance rather than keeping it.
        Assert.True(old == null);
        Host.Press(KeyCode.X);
        Assert.Equal(("4:E3", 5f), Shown());
    }

    [Fact]
    public void LightDimsAfterDelayDownToZero()
    {
        var light = Host.Make("Light", typeof(Light), typeof(csLightIntancityControl));
        var control = light.GetComponent<csLightIntancityControl>();
        control._light = light.GetComponent<Light>();
        control.Down = 2f;
        // The expected values fit a half-second hold followed by a fall of Down per second: at
        // 0.75 s, 1 − 2 × 0.25 = 0.5.
        Host.RunSeconds(0.45f);
        Assert.Equal(1f, control._light.intensity);
        Host.RunSeconds(0.3f);
        Assert.InRange(control._light.intensity, 0.45f, 0.55f);
        Host.RunSeconds(0.5f);
        // By 1.25 s the intensity is clamped at 0, not negative.
        Assert.Equal(0f, control._light.intensity);
    }

    [Theory]
    [InlineData(1f, true)]
    [InlineData(0f, false)]
    public void PrefabMakerRemakesItsChildEveryDeadTime(float deadTime, bool remade)
    {
        var maker = Host.Make("Maker", typeof(csPrefebMake)).GetComponent<csPrefebMake>();
        maker.transform.position = new Vector3(1f, 2f, 3f);
        maker.MakePrefeb = Host.Prefab(() => Host.Make("Spark")).transform;
        maker.DeadTime = deadTime;
        Host.Run();
        // The first copy is made under the maker and placed at its position.
        var first = maker.transform.GetChild(0);
        Assert.Equal(new Vector3(1f, 2f, 3f), first.position);
        Host.RunSeconds(0.95f);
        Assert.True(first != null);
        Host.RunSeconds(0.1f);
        // With DeadTime 1 the child dies between 0.95 and 1.05 s and is replaced. With DeadTime 0
        // it lives on.
        Assert.Equal(remade, first == null);
        // Either way exactly one child remains, so a replacement never overlaps its predecessor.
        Assert.Equal(1, maker.transform.childCount);
        var second = maker.transform.GetChild(0);
        Host.RunSeconds(1f);
        Assert.Equal(remade, second == null);
        Assert.Equal(1, maker.transform.childCount);
    }
}
