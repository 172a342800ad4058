/*
 * Collects triangles for one material and turns them into a mesh object. Callers fill vectorlist
 * and uvlist in step, three entries per triangle. Finalize creates a static child of parentObject,
 * adds RoadElement2, loads the material from Resources by MaterialName, builds the mesh and
 * optionally gives it to the collider. It then empties both lists so the buffer can be filled
 * again.
 */
using UnityEngine;
using System.Collections.Generic;


public class MaterialBuffer {
    // Vertices, UV and Trianagles of a mesh, grouped by material
    public int Triangles;
    /// <summary>
    /// Triangle corners in order, where each three consecutive entries form one triangle.
    /// </summary>
    public List<Vector3> vectorlist=new List<Vector3>();
    /// <summary>
    /// Holds one UV for each entry of vectorlist, at the same index.
    /// </summary>
    public List<Vector2> uvlist=new List<Vector2>();
    public List<PolySimple> Polys=new List<PolySimple>();

    /// <summary>
    /// A value of 0 means no mesh is built; a value of 2 builds it with the renderer disabled.
    /// </summary>
    public int MaterialIndex = 0;
    /// <summary>
    /// A value of 1 assigns the built mesh to the MeshCollider.
    /// </summary>
    public int MakeCollider;
    public int WrappingMode = 0;
    public string MaterialName;
    public float Kp = 0;

    public MaterialBuffer(int aMaterialIndex, int aMakeCollider, int aWrappingMode, string aMaterialName)
    {
        MaterialIndex = aMaterialIndex;
        MaterialName = aMaterialName;
        MakeCollider = aMakeCollider;
        WrappingMode = aWrappingMode;
    }

    public void Finalize1()
    {
        Debug.Log("Hop");
    }

    public void Finalize(GameObject parentObject)
    {
        // mb (MaterialBuffer has been filled)
        int c = vectorlist.Count / 3;

        // Create a visible mesh
        if (c > 0 && MaterialIndex > 0)
        {
            GameObject objectMat;
            // Kp, rounded to a whole number, goes into the name before it is reset to 0 below.
            objectMat = new GameObject("WorldElementMat_" + MaterialIndex.ToString()+"_" + Kp.ToString("0"));
            objectMat.transform.parent = parentObject.transform; // stop objects having parents mixed up
            objectMat.isStatic = true; // for optimization

            // RoadElement2's RequireComponent attributes add the MeshFilter, MeshRenderer and
            // MeshCollider that GetComponent fetches below.
            RoadElement2 ren = (RoadElement2)objectMat.AddComponent(typeof(RoadElement2));

            MeshFilter mf = (MeshFilter)objectMat.GetComponent(typeof(MeshFilter));
            mf.mesh = new Mesh();

            // A name that Resources cannot find yields null, leaving the renderer without this
            // material.
            Material mat = Resources.Load(MaterialName, typeof(Material)) as Material;
            Kp = 0;
            ren.renderer.material = mat;


            // Find renderer for that nath and fill buffer

            Mesh m = mf.sharedMesh;
            if (m == null)
            {
                mf.mesh = new Mesh();
                m = mf.sharedMesh;
            }
            m.Clear();
            // c comes from integer division, so 7 corners give 2 triangles and the seventh corner
            // is dropped; uvlist must hold at least 3c entries.
            Vector3[] v = new Vector3[c * 3];
            int[] t = new int[c * 3];
            Vector2[] uv = new Vector2[c * 3];


            for (int x = 0; x < c; x++)
            {
                v[x * 3] = vectorlist[x * 3];
                v[x * 3 + 1] = vectorlist[x * 3 + 1];
                v[x * 3 + 2] = vectorlist[x * 3 + 2];
            }
            for (int x = 0; x < c; x++)
            {
                uv[x * 3] = uvlist[x * 3];
                uv[x * 3 + 1] = uvlist[x * 3 + 1];
                uv[x * 3 + 2] = uvlist[x * 3 + 2];
            }
            // Corners are not shared: triangle x uses vertices 3x, 3x+1 and 3x+2, so
            // RecalculateNormals gives each triangle its own flat normals.
            for (int x = 0; x < c; x++)
            {
                t[x * 3] = x * 3;
                t[x * 3 + 1] = x * 3 + 1;
                t[x * 3 + 2] = x * 3 + 2;
            }
            m.vertices = v;
            m.triangles = t;
            m.uv = uv;
            m.RecalculateNormals();
            m.RecalculateBounds();
            m.Optimize();

            // With MaterialIndex 2 the surface stays invisible but can still receive a collider
            // below.
            if (MaterialIndex == 2) objectMat.GetComponent<Renderer>().enabled = false;

            // Make collider
            if (MakeCollider == 1)
            {
                MeshCollider mc = (MeshCollider)objectMat.GetComponent(typeof(MeshCollider));
                mc.sharedMesh = m;
            }
           
        }

        // Clear buffers
        vectorlist.Clear();
        // Only the vertex and UV lists are cleared; Polys and Triangles keep their contents.
        uvlist.Clear();
    }

}
