/*
 * Builds a regular dodecahedron mesh in code at Start and assigns it to the object's MeshFilter
 * and MeshCollider. Each of the 12 pentagon faces has its own 5 vertices, filled in face order.
 * Each face is split into three triangles fanned from its first vertex, so no vertex is shared
 * between faces.
 */
using UnityEngine;

public class RegularDodecahedron : MonoBehaviour
{
    void Start()
    {
        Mesh m = RegularDodecahedronMesh();
        SetMesh(m);
    }

    // 正12面体のメッシュ生成
    Mesh RegularDodecahedronMesh()
    {
        // Phi is the golden ratio, about 1.618. The vertices are (±1, ±1, ±1) and (0, ±Phi,
        // ±1/Phi) with their cyclic permutations, all at distance √3 from the centre.
        float Phi = (1f + Mathf.Sqrt(5)) / 2;
        Mesh mesh = new Mesh();
        // 60 entries for 12 faces × 5 vertices; the triangle array holds 12 faces × 3 triangles ×
        // 3 indices = 108.
        Vector3[] vertices = new Vector3[3 * 4 * 5];
        int[] triangles = new int[3 * 4 * 9];

        int index = 0;
        // Each of the four sign pairs (i, j) produces one face of five vertices, filling slots 0
        // to 19.
        foreach (int i in new int[] { 1, -1 })
        {
            foreach (int j in new int[] { 1, -1 })
            {
                vertices[index++] = new Vector3(0, i * Phi, j / Phi);
                vertices[index++] = new Vector3(-i * j, i, j);
                vertices[index++] = new Vector3(-i * j / Phi, 0, j * Phi);
                vertices[index++] = new Vector3(i * j / Phi, 0, j * Phi);
                vertices[index++] = new Vector3(i * j, i, j);
            }
        }

        // The cyclic coordinate shifts (x, y, z) → (z, x, y) and (y, z, x) turn the first four
        // faces into the other eight, filling slots 20 to 59.
        for (index = 0; index < 20; index++)
        {
            vertices[index + 20] = new Vector3(vertices[index].z, vertices[index].x, vertices[index].y);
            vertices[index + 40] = new Vector3(vertices[index].y, vertices[index].z, vertices[index].x);
        }

        index = 0;
        for (int i = 0; i < 12; i++)
        {
            // Face i uses vertices 5i to 5i+4 as the fan (0,1,2), (0,2,3), (0,3,4).
            triangles[index++] = i * 5;
            triangles[index++] = i * 5 + 1;
            triangles[index++] = i * 5 + 2;
            triangles[index++] = i * 5;
            triangles[index++] = i * 5 + 2;
            triangles[index++] = i * 5 + 3;
            triangles[index++] = i * 5;
            triangles[index++] = i * 5 + 3;
            triangles[index++] = i * 5 + 4;
        }

        mesh.name = "RegularDodecahedron";
        mesh.SetVertices(vertices);
        mesh.SetTriangles(triangles, 0);
        // Because faces share no vertices, each vertex takes its own face's normal, so the
        // pentagons shade flat.
        mesh.RecalculateNormals();

        return mesh;
    }

    void SetMesh(Mesh mesh)
    {
        // The same mesh is used for drawing and for collisions.
        gameObject.GetComponent<MeshFilter>().sharedMesh = mesh;
        gameObject.GetComponent<MeshCollider>().sharedMesh = mesh;
    }

    private void SaveMesh(Mesh mesh, string path)
    {

    }
}
