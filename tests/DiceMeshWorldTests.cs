using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J19 reading a die, J20 the dodecahedron mesh, J28 dungeons, J29 fog, J34 effects.
public class DiceMeshWorldTests : EngineTest
{
    static GameObject Blank(string name) => Host.Prefab(() => Host.Make(name));

    static Vector2Int Cell(GameObject g) => new Vector2Int(Mathf.RoundToInt(g.transform.position.x), Mathf.RoundToInt(g.transform.position.z));

    static List<GameObject> Named(string name) => Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ToList();

    // The cells reachable from start through cells of the set, by their four neighbours.
    static HashSet<Vector2Int> Reach(HashSet<Vector2Int> cells, Vector2Int start)
    {
        var seen = new HashSet<Vector2Int> { start };
        var todo = new Queue<Vector2Int>(seen);
        while (todo.Count > 0)
        {
            var c = todo.Dequeue();
            foreach (var d in new[] { Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right })
                if (cells.Contains(c + d) && seen.Add(c + d)) todo.Enqueue(c + d);
        }
        return seen;
    }

    // ---- J19 ----

    [Fact]
    public void EachFaceUpReadsItsNumberAndDebugLogsChanges()
    {
        var die = Host.Make("Dice12", typeof(Dicehantei));
        var hantei = die.GetComponent<Dicehantei>();
        var debug = Host.Make("DiceDebug", typeof(DiceDebug)).GetComponent<DiceDebug>();
        debug.diceHantei = hantei;
        debug.diceTransform = die.transform;
        for (int i = 0; i < 12; i++)
        {
            die.transform.rotation = Quaternion.AngleAxis(25f * i, Vector3.up) * Quaternion.FromToRotation(hantei.GetFaceNormal(i), Vector3.up);
            Assert.Equal(i + 1, hantei.GetD12Face(die.transform));
            Host.Run(2);
        }
        var logged = Host.Log.Where(l => l.message.StartsWith("現在上を向いている出目: ")).Select(l => l.message.Split(' ')[1]);
        Assert.Equal(Enumerable.Range(1, 12).Select(n => n.ToString()), logged);
    }

    [Theory]
    [InlineData(0f, 6)]
    [InlineData(31f, 6)]
    [InlineData(33f, -1)]
    [InlineData(37.38f, -1)] // the corner shared by faces 6, 11 and 12 points up
    public void D12ReadsOnlyAFaceWithin32DegreesOfUp(float tilt, int face)
    {
        var die = Host.Make("Dice12", typeof(Dicehantei));
        var hantei = die.GetComponent<Dicehantei>();
        Vector3 top = hantei.GetFaceNormal(5), corner = (top + hantei.GetFaceNormal(10) + hantei.GetFaceNormal(11)).normalized;
        Vector3 up = Vector3.Slerp(top, corner, tilt / Vector3.Angle(top, corner));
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
        Assert.Contains(hantei.GetD12Face(die), new[] { 6, 12 });

        hantei.normalCorrectionEuler = new Vector3(0f, 0f, 90f);
        die.rotation = Quaternion.FromToRotation(Quaternion.Euler(0f, 0f, 90f) * hantei.GetFaceNormal(2), Vector3.up);
        Assert.Equal(3, hantei.GetD12Face(die));
        hantei.normalCorrectionEuler = Vector3.zero;
        Assert.NotEqual(3, hantei.GetD12Face(die));
    }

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
        cam.transform.rotation = Quaternion.LookRotation(new Vector3(1f, -0.5f, 1f));
        var aligner = die.GetComponent<DiceFaceAligner>();
        aligner.diceTransform = die.transform;
        aligner.cameraTransform = cam.transform;
        aligner.diceHantei = die.GetComponent<Dicehantei>();
        int done = 0;
        aligner.OnAlignComplete += () => done++;
        die.transform.rotation = Quaternion.AngleAxis(-100f, Vector3.up) * Quaternion.FromToRotation(aligner.diceHantei.GetFaceNormal(0), Vector3.up);
        Host.Run();

        aligner.AlignFaceToCamera();
        Host.Run(30);
        Assert.Equal(0, done);
        Host.Run(90);
        Assert.Equal(1, done);
        Vector3 face = die.transform.TransformDirection(aligner.faceRotations[0] * Vector3.forward);
        Assert.Equal(0f, Vector3.Angle(new Vector3(face.x, 0f, face.z), new Vector3(1f, 0f, 1f)), 1);
        Assert.Equal(1, aligner.diceHantei.GetD12Face(die.transform));
        Assert.Contains(Host.Log, l => l.message == "数字がカメラに読める向きに揃た！");

        // A die with no face up is left alone.
        die.transform.rotation = Quaternion.FromToRotation(new Vector3(1f, 1f, 1f), Vector3.up);
        Quaternion before = die.transform.rotation;
        aligner.AlignFaceToCamera();
        Host.Run(120);
        Assert.Equal(1, done);
        Assert.Equal(0f, Quaternion.Angle(before, die.transform.rotation));
        Assert.Contains(Host.Log, l => l.type == LogType.Warning && l.message == "出目が範囲外よ");
    }

    // ---- J20 ----

    [Fact]
    public void DodecahedronMeshHas60Vertices36TrianglesAndOutwardNormals()
    {
        var go = Host.Make("Dodecahedron", typeof(MeshFilter), typeof(MeshCollider), typeof(RegularDodecahedron));
        Host.Run();
        var mesh = go.GetComponent<MeshFilter>().sharedMesh;
        Assert.Same(mesh, go.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal("RegularDodecahedron", mesh.name);
        Assert.Equal(60, mesh.vertices.Length);
        Assert.Equal(36, mesh.triangles.Length / 3);
        Assert.Equal(60, mesh.normals.Length);
        for (int k = 0; k < 60; k++)
        {
            // Each pentagon is flat and faces out: its normal is the direction of its centre.
            Vector3 centre = Enumerable.Range(k / 5 * 5, 5).Aggregate(Vector3.zero, (s, v) => s + mesh.vertices[v]) / 5f;
            Assert.True(Vector3.Angle(mesh.normals[k], centre) < 0.1f, "normal " + k);
        }
        Assert.Equal(12, mesh.normals.Select(n => (Mathf.Round(n.x * 100), Mathf.Round(n.y * 100), Mathf.Round(n.z * 100))).Distinct().Count());
    }
}
