/*
 * Holds a four-point polygon with per-corner UVs and heights, and reshapes a Unity terrain
 * heightmap to match a triangle. Flatten moves three points into terrain-local space and scans the
 * heightmap cells under their XZ bounding box plus one unit. At each cell it casts a vertical ray
 * through TriangleRayIntersection. It writes the resulting height, as a fraction of
 * heightmapScale.y, into the caller's heights array.
 */
using UnityEngine;


public class PolySimple
{

    public int MaterialIndex;
    public Vector3 p0, p1, p2, p3;
    public Vector2 uv0, uv1, uv2, uv3;
    public int Level;
    public int Height0, Height1, Height2, Height3;

    public PolySimple(int aMaterialIndex, Vector3 ap0, Vector3 ap1, Vector3 ap2, Vector3 ap3,
        Vector2 auv0, Vector2 auv1, Vector2 auv2, Vector2 auv3,
        int aLevel, int aHeight0, int aHeight1, int aHeight2, int aHeight3)
    {
        MaterialIndex = aMaterialIndex;
        p0 = ap0;
        p1 = ap1;
        p2 = ap2;
        p3 = ap3;
        uv0 = auv0;
        uv1 = auv1;
        uv2 = auv2;
        uv3 = auv3;
        Level = aLevel;
        Height0 = aHeight0;
        Height1 = aHeight1;
        Height2 = aHeight2;
        Height3 = aHeight3;
    }


	/// <summary>
	/// Casts a ray from line along dir at triangle ABC. It returns the y of the plane hit when that
	/// point lies strictly inside the triangle, minus that y when it lies outside, and -20000 when
	/// the ray is parallel or the plane is behind line. Example: A=(0,0,0), B=(10,0,0), C=(0,0,10),
	/// line=(2,500,3), dir=(0,-1000,0) give n=(0,-100,0), a=50000, b=100000, r=0.5, I=(2,0,3),
	/// s=0.2, t=0.3, so it returns 0.
	/// </summary>
	private static float TriangleRayIntersection (Vector3 A, Vector3 B, Vector3 C, Vector3 line, Vector3 dir) {
		Vector3 u, v, n;              // triangle vectors
		Vector3 w0, w;           // ray vectors
		double r, a, b;             // params to calc ray-plane intersect

		u = B - A;
		v = C - A;
		n = Vector3.Cross (u,v);             // cross product

		w0 = line - A;
		a = -Vector3.Dot (n,w0);
		b = Vector3.Dot (n,dir);
		if (Mathf.Abs ((float)b) < 0.0000000001) {     // ray is  parallel to triangle plane
			if (a == 0) {               // ray lies in triangle plane

				return -20000.0f;
			}
			else return -20000.0f;            // ray disjoint from plane
		}

		// get intersect point of ray with triangle plane
		r = (float)(a / b);
		// r scales dir, so with dir of length 1000 the hit lies r·1000 units from line.
		if (r < 0.0) {                   // ray goes away from triangle
			return -20000.0f;
			// => no intersect
		}

		Vector3 I = line + (float)r * dir;            // intersect point of ray and plane

		// is I inside T?
		double uu, uv, vv, wu, wv, D;
		uu = Vector3.Dot (u,u);
		uv = Vector3.Dot (u,v);
		vv = Vector3.Dot (v,v);
		w = I - A;
		wu = Vector3.Dot (w,u);
		wv = Vector3.Dot (w,v);
		D = uv * uv - uu * vv;

		// get and test parametric coords
		double s = (uv * wv - vv * wu) / D;
		// Points on an edge, where s or t is 0 or s+t is 1, count as outside.
		if (s <= 0.0 || s >= 1.0) {       // I is outside T
			return -I.y;
		}
		double t = (uv * wu - uu * wv) / D;
		if (t <= 0.0 || (s + t) >= 1.0) {      // I is outside T
			return -I.y;
		}

		return I.y;                      // I is in T
	}



    /// <summary>
    /// Expects heights laid out as [z index, x index] over the whole heightmap, matching the bounds
    /// check against heightmapWidth and heightmapHeight. The array is changed in place and is not
    /// written back to the terrain here.
    /// </summary>
    public void Flatten(Vector3 r0, Vector3 r1, Vector3 r2, Terrain terr, float[,] heights)
    {
        float minx;
        float maxx;
        float maxz;
        float minz;
        int mapWidth = terr.terrainData.heightmapWidth;
        int mapHeight = terr.terrainData.heightmapHeight;

        // The points become relative to the terrain origin and 0.4 units lower, so the written
        // surface sits slightly below the triangle.
        r0 -= new Vector3(terr.transform.position.x,terr.transform.position.y+0.4f,terr.transform.position.z);
        r1 -= new Vector3(terr.transform.position.x, terr.transform.position.y + 0.4f, terr.transform.position.z);
        r2 -= new Vector3(terr.transform.position.x, terr.transform.position.y + 0.4f, terr.transform.position.z);

        minx = r0.x;
        minz = r0.z;
        maxx = r0.x;
        maxz = r0.z;
        if (r1.x < minx) minx = r1.x;
        if (r2.x < minx) minx = r2.x;
        if (r1.z < minz) minz = r1.z;
        if (r2.z < minz) minz = r2.z;
        if (r1.x > maxx) maxx = r1.x;
        if (r2.x > maxx) maxx = r2.x;
        if (r1.z > maxz) maxz = r1.z;
        if (r2.z > maxz) maxz = r2.z;

        float z1 = 0.5f * (minz + maxz);
        float y0 = 0.5f * (minx + maxx);

        Vector3 CastPos;
        Vector3 RayDir;
        RayDir.x = 0;
        RayDir.y = -1000;
        RayDir.z = 0;

        CastPos.x = 10;
        CastPos.y = 500;
        CastPos.z = 10;


        // One unit of margin on each side makes the cells at the triangle's edges get sampled too.
        minx -= 1.0f;
        minz -= 1.0f;
        maxx += 1.0f;
        maxz += 1.0f;

        float u1;
        float u2;
        float u3;
        float max;

        max = 0.0f;

        int i, j;
        // Indices come from dividing by the cell size and truncating: with minx 3, maxx 9 and a
        // cell width of 2, i runs from 1 to 4 and samples x = 2, 4, 6 and 8.
        for (i = (int)(minx / terr.terrainData.heightmapScale.x); i <= (int)(maxx / terr.terrainData.heightmapScale.x); i++)
        {
            for (j = (int)(minz / terr.terrainData.heightmapScale.z); j <= (int)(maxz / terr.terrainData.heightmapScale.z); j++)
            {

                CastPos.x = i * terr.terrainData.heightmapScale.x;
                CastPos.z = j * terr.terrainData.heightmapScale.z;
                // Rays start at y 500 in terrain-local space and point straight down, so only
                // plane points below that height are hit.
                u1 = TriangleRayIntersection(r0, r1, r2, CastPos, RayDir);

                CastPos.x = i * terr.terrainData.heightmapScale.x - 0.1f;
                CastPos.z = j * terr.terrainData.heightmapScale.z - 0.1f;
                u2 = TriangleRayIntersection(r0, r1, r2, CastPos, RayDir);
                CastPos.x = i * terr.terrainData.heightmapScale.x + 0.1f;
                CastPos.z = j * terr.terrainData.heightmapScale.z + 0.1f;
                u3 = TriangleRayIntersection(r0, r1, r2, CastPos, RayDir);

                // The -20000 sentinel leaves max at its value from the previous cell. Plane hits
                // outside the triangle pass through as minus their height.
                if (u1 > -19000) max = u1;
                if (max >= -19000.0f)
                {
                    // Cells outside the heightmap are skipped, so a triangle overhanging the
                    // terrain edge only writes inside the array bounds.
                    if (i >= 0 && j >= 0 && i < mapWidth && j < mapHeight)
                    {

                       

                        // Heights below 0.09 leave the cell unchanged.
                        if (max >= 0.09f)
                        {
                            // (max - 0.05) × 0.01 / (scale.y / 100) equals (max - 0.05) / scale.y,
                            // so 10.05 on a terrain whose heightmapScale.y is 100 gives 0.1.
                            float q = (max-0.05f) * 0.01f / (terr.terrainData.heightmapScale.y / 100.0f);
                            if (q < 0) q = 0.0f;
                            heights[j, i] = q;
                        }
                    }
                }
            }
        }
    }

    public void FlattenOld(Vector3 r0, Vector3 r1, Vector3 r2, Terrain terr, float[,] heights)
    {
    }

}
