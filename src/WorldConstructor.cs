/*
 * Builds the level's geometry and road network once when the scene starts. CreateRoadCurve turns
 * the RoadNode children of _NewTrack into a distance-indexed spline, sets up one MaterialBuffer
 * per material index, then walks the Tile children of _World in sorted order. For each tile with a
 * (...) description, ProcessTile loads a cell text resource, maps its quads and road points onto
 * the tile's corners, bends them with TransformCoord, and fills the buffers, passing the tile to
 * Finalize. Collected road points then go to RoadManager and TileGenerator is started. Start
 * finally hides the Tile objects and reports the build time to MissionControl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// MonoBehaviour whose Start runs the whole build once; apart from GenerationMode, all state is
/// static and shared by the static helpers below.
/// </summary>
public class WorldConstructor : MonoBehaviour {

        /// <summary>
        /// Read by CreateRoadCurve from the component on _World and passed to TransformCoord for
        /// every vertex: 7 follows the road spline, 1 to 6, 13 and 14 apply sine bends, and any
        /// other value leaves points where they are.
        /// </summary>
        public int GenerationMode;

        /// <summary>
        /// World-space road segments from every processed tile; emptied before tiles are processed
        /// and copied into RoadManager afterwards.
        /// </summary>
        public static List<RoadPoint> WorldTracks = new List<RoadPoint>();
        /// <summary>
        /// Road points of the most recently loaded cell, still in tile-fraction coordinates; reused
        /// while consecutive tiles ask for the same cell.
        /// </summary>
        public static List<RoadPoint> CellTracks = new List<RoadPoint>();
	  /// <summary>
	  /// Quads of the most recently loaded cell, cached the same way as CellTracks.
	  /// </summary>
	  public static List<PolySimple> Polys = new List<PolySimple>();
	  /// <summary>
	  /// Resource path of the cell whose data is held in Polys and CellTracks; ProcessTile skips
	  /// reloading when the next tile asks for the same path. Being static, it keeps its value
	  /// between builds together with the cached lists.
	  /// </summary>
	  public static string LastCellType = string.Empty;

       /// <summary>
       /// Generation runs synchronously inside Start, so the measured span covers the whole build,
       /// including the RoadManager and TileGenerator start-up.
       /// </summary>
       void Start () {
            Debug.Log("Start World Constructor ################################!");
		
		DateTime starttime = DateTime.Now;
	            Debug.Log("BUILD WORLD ################################!");
	            CreateRoadCurve();
	            DisableEdit();
	            Debug.Log("END WORLD ################################!");
		
		TimeSpan exectime = DateTime.Now - starttime;
		Debug.Log ("Builded in: " + ((int)exectime.TotalMilliseconds).ToString() + " ms");
		
		// The scene must contain _Main carrying MissionControl; it receives the build time in
		// whole milliseconds.
		GameObject MainMissionController = GameObject.Find("_Main"); 
        	MissionControl scriptMissionController = MainMissionController.GetComponent<MissionControl>();
		scriptMissionController.SetLoadingTime((int)exectime.TotalMilliseconds);
		
       }

	/// <summary>
	/// Smallest and largest road distance seen by mode 7 of TransformCoord; CreateRoadCurve resets
	/// them before tiles are processed, so after a build they span the distances the tiles reached.
	/// </summary>
	public static float MinPosY = 0;
	public static float MaxPosY = 0;

	/// <summary>
	/// Spline control points in world space, filled by CreateRoadCurve from the RoadNode objects.
	/// </summary>
	public static List<Vector3> roadnodes = new List<Vector3>();
      /// <summary>
      /// Distance along the spline at which each node is reached, same index as roadnodes;
      /// TransformCoord searches it to find the segment for a point.
      /// </summary>
      public static List<float> roadkp = new List<float>();

 
	/// <summary>
	/// A local height equal to the marker -1.11 drops the vertex to -50; otherwise the local y is
	/// added to the tile's y. Example: tile at y 10 with local y 2.5 gives 12.5.
	/// </summary>
	static float GetHeight(Vector3 P, Vector3 p, int HeightMode, float f0, float f1)
    	{
		
                // The comparison is exact, so the cell data must hold exactly -1.11 for the marker
                // to apply.
                if (p.y == -1.11f) { return -50; };

                return P.y + p.y;

        }
        /// <summary>
        /// Bends a world-space point by Mode. Modes 1, 3, 5 and 13 shift z by a sine of x, modes 2,
        /// 4, 6 and 14 shift x by a sine of z, each with a small vertical sine wave; mode 7 re-maps
        /// the point onto the road spline.
        /// </summary>
        static Vector3 TransformCoord(int Mode, Vector3 source)
        {
            Vector3 d = source;

	      // Example for mode 1 at x = 100: z ends up 25·sin(0.9) ≈ 19.6 further and y gains
	      // 5·sin(2) ≈ 4.5.
	      if (Mode == 1)
		{
                        d.z = source.z + 15.0f * Mathf.Sin(source.x * 0.006f);
                        d.z = source.z + 25.0f * Mathf.Sin(source.x * 0.009f);
                        d.y = source.y + 5f * Mathf.Sin(source.x * 0.02f);
                }
                else
                if (Mode == 2)
                {
                        d.x = source.x + 15.0f * Mathf.Sin(source.z * 0.006f);
                        d.x = source.x + 25.0f * Mathf.Sin(source.z * 0.009f);
                        d.y = source.y + 5f * Mathf.Sin(source.z * 0.02f);
                }


                // This starts a second if chain; modes 1 and 2 match none of its branches and pass
                // through unchanged.
                if (Mode == 3)
                {
                        d.z = source.z + 15.0f * Mathf.Sin(source.x * 0.016f);
                        d.z = source.z + 25.0f * Mathf.Sin(source.x * 0.019f);
                        d.y = source.y + 5f * Mathf.Sin(source.x * 0.03f);
                }
		else
                if (Mode == 4)
                {
                        d.x = source.x + 15.0f * Mathf.Sin(source.z * 0.016f);
                        d.x = source.x + 25.0f * Mathf.Sin(source.z * 0.019f);
                        d.y = source.y + 5f * Mathf.Sin(source.z * 0.03f);
                }
		else
                if (Mode == 5)
                {
                        // Modes 5 and 6 use a 1-unit vertical wave instead of the 5-unit wave of
                        // modes 3 and 4.
                        d.z = source.z + 11.0f * Mathf.Sin(source.x * 0.016f);
                        d.z = source.z + 11.0f * Mathf.Sin(source.x * 0.019f);
                        d.y = source.y + 1f * Mathf.Sin(source.x * 0.03f);
                }
		else
                if (Mode == 6)
                {
                        d.x = source.x + 15.0f * Mathf.Sin(source.z * 0.016f);
                        d.x = source.x + 25.0f * Mathf.Sin(source.z * 0.019f);
                        d.y = source.y + 1f * Mathf.Sin(source.z * 0.03f);
                }
                else
                if (Mode == 13)
                {
                        // Modes 13 and 14 use the same 0.011 frequency for both sideways terms and
                        // a 2-unit vertical wave.
                        d.z = source.z + 15.0f * Mathf.Sin(source.x * 0.011f);
                        d.z = source.z + 25.0f * Mathf.Sin(source.x * 0.011f);
                        d.y = source.y + 2f * Mathf.Sin(source.x * 0.03f);
                }else
			if (Mode == 14)
                	{
                        	d.x = source.x + 15.0f * Mathf.Sin(source.z * 0.011f);
                        	d.x = source.x + 25.0f * Mathf.Sin(source.z * 0.011f);
                        	d.y = source.y + 2f * Mathf.Sin(source.z * 0.03f);
                	}
			else
                if (Mode == 7)
                {
			// Curve
			float world_coord = source.z - 50.0f;

			// world_coord is the distance along the road, source.z minus 50; a vertex at z = 250
			// sits 200 units along. The extremes are kept in MinPosY and MaxPosY.
			if(world_coord < MinPosY)
			{
				MinPosY = world_coord;
			}
			if(world_coord > MaxPosY)
			{
				MaxPosY = world_coord;
			}

			// Looks for the segment i whose range [roadkp[i], roadkp[i+1]) contains the distance;
			// if none does, d keeps the input point.
			for (int i = 0; i < roadnodes.Count; i++)
			{
				if (world_coord >= roadkp[i] && world_coord < roadkp[i + 1])
				{
					// Fraction through the segment, 0 at node i rising toward 1 at node i+1;
					// example: kp 100 and 200 with distance 150 gives 0.5.
					float localKP = (world_coord - roadkp[i] ) / (roadkp[i + 1] - roadkp[i] );

					// For segment 0 the preceding control point is taken from the end of the list,
					// so the curve into node 0 is shaped by the node four from the end.
					int idx0 = i - 1;
					if (idx0 < 0)
					{
						// wrap around
						idx0 = roadnodes.Count-4;
					}

					// p1 and p2 are the segment's ends; p0 and p3 only shape the tangents at those
					// ends.
					Vector3 p0 = roadnodes[idx0];
					Vector3 p1 = roadnodes[i];
					Vector3 p2 = roadnodes[i + 1];
					Vector3 p3 = roadnodes[i + 2];

					// Catmull-Rom to cubic Bézier: the inner control points are p1 + (p2 - p0)/6
					// and p2 - (p3 - p1)/6, and the lines below expand that Bézier into the form
					// c3·u³ + c2·u² + c1·u + p1, so u = 0 yields p1 and u = 1 yields p2.
					var t = 1.0 / 6.0;

					double cx1 = 3.0 * (p1.x + (p2.x - p0.x) * t - p1.x);
					double cx2 = 3.0 * (p2.x - (p3.x - p1.x) * t - (p1.x + (p2.x - p0.x) * t)) - cx1;
					double cx3 = p2.x - p1.x - cx1 - cx2;

					double cy1 = 3.0 * (p1.y + (p2.y - p0.y) * t - p1.y);
					double cy2 = 3.0 * (p2.y - (p3.y - p1.y) * t - (p1.y + (p2.y - p0.y) * t)) - cy1;
					double cy3 = p2.y - p1.y - cy1 - cy2;

					double cz1 = 3.0 * (p1.z + (p2.z - p0.z) * t - p1.z);
					double cz2 = 3.0 * (p2.z - (p3.z - p1.z) * t - (p1.z + (p2.z - p0.z) * t)) - cz1;
					double cz3 = p2.z - p1.z - cz1 - cz2;

					// Road centre at this distance, from the polynomial evaluated at the segment
					// fraction.
					float x = (float)(cx3 * localKP * localKP * localKP + cx2 * localKP * localKP + cx1 * localKP + p1.x);
					float y = (float)(cy3 * localKP * localKP * localKP + cy2 * localKP * localKP + cy1 * localKP + p1.y);
					float z = (float)(cz3 * localKP * localKP * localKP + cz2 * localKP * localKP + cz1 * localKP + p1.z);

					// make a control

					float delta = (localKP + 0.1f);

					// A second sample 0.1 further along the segment gives the forward direction;
					// the heading comes from its x and z difference only.
					float x2 = (float)(cx3 * delta * delta * delta + cx2 * delta * delta + cx1 * delta + p1.x);
					float y2 = (float)(cy3 * delta * delta * delta + cy2 * delta * delta + cy1 * delta + p1.y);
					float z2 = (float)(cz3 * delta * delta * delta + cz2 * delta * delta + cz1 * delta + p1.z);
					// calc angle
					float angle = -Mathf.Atan2(z2 - z, x2 - x);
					


					// The offset direction (sin a, cos a) is perpendicular to the heading, so
					// source.x becomes a distance across the road (x = 0 lies on the curve) and
					// source.y is added to the curve height.
					d.x = x + Mathf.Sin(angle) * -source.x;
					d.y = y + source.y;
					d.z = z + Mathf.Cos(angle) * -source.x;

					// A point at exactly y = 0 stays at 0 instead of taking the spline height.
					if(source.y == 0)
					{
						d.y = 0;
					}


					// Stops at the first segment whose range matches.
					break;

				}

			}

		}

		return d;
		
	}
	
	

	
	/// <summary>
	/// Turns one placed tile into geometry. tiletype is the text inside the tile name's
	/// parentheses; p0 to p3 are the tile's world corners after the rotation step in
	/// CreateRoadCurve. Cell x and z values are 0 to 1 fractions blended across those corners, then
	/// raised, bent and appended to the material buffers; road points go to WorldTracks.
	/// </summary>
	static void ProcessTile(int GenerationMode, GameObject parent, string tiletype, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        { 
		string[] parts = tiletype.Split(new Char[] { ';' });
                        
		int celltype = 0;
		
		// The rand;_;start;count form picks cell start to start+count-1, seeded from the tile
		// corner so the same spot yields the same cell each build. Example: rand;a;10;3 gives 10,
		// 11 or 12.
		if(parts[0] == "rand")
		{
			if(parts.Length >= 4)
			{
        			int startval = int.Parse(parts[2]);
                        	int diff = int.Parse(parts[3]);
				
				// This sets the global UnityEngine.Random seed, so later Random calls continue
				// from it. Example: corner (100, 0, -50) gives 1234567 + 17900 - 9150 = 1243317.
				UnityEngine.Random.seed = 1234567 + ((int)p0.x * 179) + ((int)p0.z * 183);
				celltype = startval + UnityEngine.Random.Range(0, diff );
			}
			else
			{
				return;	
			}
		}
		
		else
		if(parts[0] == "big")
		{
			 // Big tiles take the cell number from the third field; other tiles take it from the
			 // first.
			 celltype = int.Parse(parts[2]);
		}
		else
		{
			celltype = int.Parse(parts[0]);
		} 
		
		// A cell number of zero or below means the tile produces nothing.
		if(celltype <= 0)
		{
			return;
		}
		
                // Tiles need at least two fields, so a bare number such as 5 with no ';' is
                // skipped.
                if (parts.Length < 2)
                {
                        return;
                }
                
		// Example: cell 7 loads the text resource Cells/Cell0007.
		string filename = "Cells/Cell" + celltype.ToString("0000");
		
		// Same path as the previous tile: the parsed Polys and CellTracks are kept and the
		// resource is not read again.
		if(filename == LastCellType) 
		{
		}
		else
		{
		
			// Both caches are emptied first, so the new cell replaces the previous one rather than
			// adding to it.
			Polys.Clear();
                	CellTracks.Clear();
		
			// The text resource must exist at this path; its content is read one line at a time.
			TextAsset textObject = (TextAsset)Resources.Load(filename, typeof(TextAsset));
			StringReader par = new StringReader(textObject.text);
			using (par)
                	{

                      		string line;
                      		while (true)
                        	{
					line = par.ReadLine();	 
					if(line == null)
					{
						break;
					}
					// Blank lines are skipped, and lines whose first field is neither poly nor
					// roadpoint are ignored.
					if (line != null && line != "")
                            		{
                                		string[] linevalues = line.Split(new Char[] { ';' });

			
						// Layout: poly;material;four x,y,z corners;four u,v pairs, 22 fields in
						// all. Corner x and z are tile fractions and y is a height above the tile;
						// the trailing constants are the same for every quad.
						if (linevalues[0] == "poly")
                                		{

                                    			Polys.Add(new PolySimple(int.Parse(linevalues[1]),
                                            	new Vector3(float.Parse(linevalues[2]), float.Parse(linevalues[3]), float.Parse(linevalues[4])),
                                           	new Vector3(float.Parse(linevalues[5]), float.Parse(linevalues[6]), float.Parse(linevalues[7])),
                                            	new Vector3(float.Parse(linevalues[8]), float.Parse(linevalues[9]), float.Parse(linevalues[10])),
                                            	new Vector3(float.Parse(linevalues[11]), float.Parse(linevalues[12]), float.Parse(linevalues[13])),
                                            	new Vector2(float.Parse(linevalues[14]), float.Parse(linevalues[15])),
                                            	new Vector2(float.Parse(linevalues[16]), float.Parse(linevalues[17])),
                                            	new Vector2(float.Parse(linevalues[18]), float.Parse(linevalues[19])),
                                            	new Vector2(float.Parse(linevalues[20]), float.Parse(linevalues[21])),
                                            	0,
                                            	1, 1,
                                            	1, 1
                                            	));
                                		}
						
						// Layout: roadpoint;type;start x,y,z;end x,y,z, 8 fields, using the same
						// tile-fraction convention as poly corners.
						if (linevalues[0] == "roadpoint")
						{
							CellTracks.Add(new RoadPoint(int.Parse(linevalues[1]),
                                          	new Vector3(float.Parse(linevalues[2]), float.Parse(linevalues[3]), float.Parse(linevalues[4])),
                                           	new Vector3(float.Parse(linevalues[5]), float.Parse(linevalues[6]), float.Parse(linevalues[7]))
                                           	));
						}
                            		}
				}
				par.Close();
			}	     
		}

		// Recorded on a cache hit as well, so it always names the cell now held in Polys and
		// CellTracks.
		LastCellType = filename;


		float Height0 = 1.0f;
		float Height1 = 0.0f;

		// Each quad becomes two triangles in the buffer of its material index, which must be below
		// the 103 buffers set up in CreateRoadCurve.
		for (int i = 0; i < Polys.Count; i++)
                        {

                                int Material = Polys[i].MaterialIndex;

                                float OFSp0x = Polys[i].p0.x;
                                float OFSp0z = Polys[i].p0.z;

                                // Bilinear mapping: x blends along edges p0→p1 and p3→p2, then z
                                // blends between those two points. Example: (0,0) lands on p0,
                                // (1,0) on p1, (1,1) on p2, (0,1) on p3, and (0.5,0.5) on the tile
                                // centre.
                                Vector3 px0 = (OFSp0x * p1 + (1.0f - OFSp0x) * p0);
                                Vector3 px1 = (OFSp0x * p2 + (1.0f - OFSp0x) * p3);

                                Vector3 PP0 = OFSp0z * px1 + (1.0f - OFSp0z) * px0;
					
                                // All tile corners share the tile's y, so the height is the tile y
                                // plus the local y unless the -50 marker applies.
                                PP0.y = GetHeight(PP0, Polys[i].p0, Polys[i].Height0, Height0, Height1);

				// The bend follows the height step, so mode 7 sees the raised y and pins only
				// points whose final y is 0.
				PP0 = TransformCoord(GenerationMode, PP0);


				// The other three corners repeat the same mapping with their own fractions.
				float OFSp1x = Polys[i].p1.x;
                                float OFSp1z = Polys[i].p1.z;
                                Vector3 px2 = (OFSp1x * p1 + (1.0f - OFSp1x) * p0);
                                Vector3 px3 = (OFSp1x * p2 + (1.0f - OFSp1x) * p3);
                                Vector3 PP1 = OFSp1z * px3 + (1.0f - OFSp1z) * px2;

                                PP1.y = GetHeight(PP1, Polys[i].p1, Polys[i].Height1, Height0, Height1);
				PP1 = TransformCoord(GenerationMode, PP1);


				float OFSp2x = Polys[i].p2.x;
                                float OFSp2z = Polys[i].p2.z;
                                Vector3 px4 = (OFSp2x * p1 + (1.0f - OFSp2x) * p0);
                                Vector3 px5 = (OFSp2x * p2 + (1.0f - OFSp2x) * p3);
                                Vector3 PP2 = OFSp2z * px5 + (1.0f - OFSp2z) * px4;

                                PP2.y = GetHeight(PP2, Polys[i].p2, Polys[i].Height2, Height0, Height1);
				PP2 = TransformCoord(GenerationMode, PP2);


				float OFSp3x = Polys[i].p3.x;
                                float OFSp3z = Polys[i].p3.z;
                                Vector3 px6 = (OFSp3x * p1 + (1.0f - OFSp3x) * p0);
                                Vector3 px7 = (OFSp3x * p2 + (1.0f - OFSp3x) * p3);
                                Vector3 PP3 = OFSp3z * px7 + (1.0f - OFSp3z) * px6;

                                PP3.y = GetHeight(PP3, Polys[i].p3, Polys[i].Height3, Height0, Height1);
				PP3 = TransformCoord(GenerationMode, PP3);



				// Triangles PP0-PP1-PP2 and PP0-PP2-PP3 split the quad along the PP0-PP2 diagonal,
				// so the corner order in the cell data sets the winding.
				MaterialBuffers[Material].vectorlist.Add(PP0);
                            	MaterialBuffers[Material].vectorlist.Add(PP1);
                            	MaterialBuffers[Material].vectorlist.Add(PP2);

                            	MaterialBuffers[Material].vectorlist.Add(PP0);
                            	MaterialBuffers[Material].vectorlist.Add(PP2);
                            	MaterialBuffers[Material].vectorlist.Add(PP3);

				// wrapping UVs
                            	if (MaterialBuffers[Material].WrappingMode == 0)
                            	{
					// Mode 0 copies the cell's stored UVs in the same six-vertex order as the
					// positions, keeping uvlist in step with vectorlist.
					MaterialBuffers[Material].uvlist.Add(Polys[i].uv0);
                                	MaterialBuffers[Material].uvlist.Add(Polys[i].uv1);
                                	MaterialBuffers[Material].uvlist.Add(Polys[i].uv2);

                                	MaterialBuffers[Material].uvlist.Add(Polys[i].uv0);
                                	MaterialBuffers[Material].uvlist.Add(Polys[i].uv2);
                                	MaterialBuffers[Material].uvlist.Add(Polys[i].uv3);

                            	}
                            	else
                            	if (MaterialBuffers[Material].WrappingMode == 1)
                            	{
                                // top
                                	float WScale = 1.0f * 0.1f;

                                	// Mode 1 projects the final x and z from above: one texture
                                	// repeat per 10 world units, measured from the quad's lowest x
                                	// and z rounded down to a multiple of 10.
                                	float minx = PP0.x;
                                	float minz = PP0.z;

                                	if (PP1.x < minx) { minx = PP1.x; }
                                	if (PP2.x < minx) { minx = PP2.x; }
                                	if (PP3.x < minx) { minx = PP3.x; }

                                	if (PP1.z < minz) { minz = PP1.z; }
                                	if (PP2.z < minz) { minz = PP2.z; }
                                	if (PP3.z < minz) { minz = PP3.z; }

                                	// Example: minimum x 123.4 becomes 10·floor(12.34) = 120, so a
                                	// corner at 123.4 gets u = 0.34 and one at 131.0 gets u = 1.1.
                                	minx = 10.0f * Mathf.Floor((minx * 0.1f));
                                	minz = 10.0f * Mathf.Floor((minz * 0.1f));

					MaterialBuffers[Material].uvlist.Add(new Vector2((PP0.x - minx) * WScale, (PP0.z - minz) * WScale) );
                                	MaterialBuffers[Material].uvlist.Add(new Vector2((PP1.x - minx) * WScale, (PP1.z - minz) * WScale) );
                                	MaterialBuffers[Material].uvlist.Add(new Vector2((PP2.x - minx) * WScale, (PP2.z - minz) * WScale) );

                                	MaterialBuffers[Material].uvlist.Add(new Vector2((PP0.x - minx) * WScale, (PP0.z - minz) * WScale) );
                                	MaterialBuffers[Material].uvlist.Add(new Vector2((PP2.x - minx) * WScale, (PP2.z - minz) * WScale) );
                                	MaterialBuffers[Material].uvlist.Add(new Vector2((PP3.x - minx) * WScale, (PP3.z - minz) * WScale) );

                            	}
				
	                            // Kp takes the x of the first tile corner that adds geometry to
	                            // this buffer; 0 counts as unset, so a corner at x = 0 leaves it
	                            // for a later tile.
	                            if (MaterialBuffers[Material].Kp == 0)
                            	{
                                	// set kp value
                                	MaterialBuffers[Material].Kp = p0.x;
                            	}
	

                            	// Once more than 400 triangles (over 1200 vertices) are queued,
                            	// the buffer is handed to Finalize with this tile as parent,
                            	// without waiting for the end of the tile.
                            	if (MaterialBuffers[Material].vectorlist.Count / 3 > 400)
                            	{
                                	MaterialBuffers[Material].Finalize(parent);
                            	}

			}

		// Road points use the same corner mapping for both ends and go in world space into
		// WorldTracks, which grows across all tiles of the build.
		for (int i = 0; i < CellTracks.Count; i++)
                        {
                                
				float OFSp0x = CellTracks[i].p0.x;
                                float OFSp0z = CellTracks[i].p0.z;

                                Vector3 px0 = (OFSp0x * p1 + (1.0f - OFSp0x) * p0);
                                Vector3 px1 = (OFSp0x * p2 + (1.0f - OFSp0x) * p3);

                                Vector3 PP0 = OFSp0z * px1 + (1.0f - OFSp0z) * px0;
					
                                // Only the two ends are transformed, so under mode 7 each end is
                                // bent separately and a straight cell segment becomes a chord of
                                // the curve.
                                PP0.y = GetHeight(PP0, CellTracks[i].p0, 1, Height0, Height1);

				PP0 = TransformCoord(GenerationMode, PP0);

				float OFSp1x = CellTracks[i].p1.x;
                                float OFSp1z = CellTracks[i].p1.z;

                                Vector3 px2 = (OFSp1x * p1 + (1.0f - OFSp1x) * p0);
                                Vector3 px3 = (OFSp1x * p2 + (1.0f - OFSp1x) * p3);

                                Vector3 PP1 = OFSp1z * px3 + (1.0f - OFSp1z) * px2;
					
                                PP1.y = GetHeight(PP1, CellTracks[i].p1, 1, Height0, Height1);

                                PP1 = TransformCoord(GenerationMode, PP1);


                                // The type from the cell data is kept unchanged and later becomes
                                // the RoadManager point type.
                                WorldTracks.Add(new RoadPoint(CellTracks[i].Type,PP0, PP1));

			}


		// Every buffer still holding vertices is handed to Finalize with this tile as parent, so
		// each tile's geometry is submitted before the next tile is processed.
		for (int i = 0; i < MaterialBuffers.Count; i++)
		{
			if (MaterialBuffers[i].vectorlist.Count > 0)
			{
				MaterialBuffers[i].Finalize(parent);
			}
		}
		
        }

	/// <summary>
	/// One buffer per material index; list position equals the material number used in cell data,
	/// so the order of the Add calls in CreateRoadCurve matters.
	/// </summary>
	private static List<MaterialBuffer> MaterialBuffers = new List<MaterialBuffer>();


	/// <summary>
	/// Builds the road spline, resets state, creates the material buffers, processes every Tile
	/// under _World, then feeds road points to RoadManager and starts TileGenerator, in that order.
	/// </summary>
	static void CreateRoadCurve()
      {
            Debug.Log("Create World");


            Debug.Log("Create World");
            // Road nodes come from children of _NewTrack whose names start with RoadNode; without
            // that object the spline falls back to a single node at the origin.
            GameObject TrackAnchors = GameObject.Find("_NewTrack");

            if (TrackAnchors != null)
            {
                roadnodes.Clear();
                roadkp.Clear();
                Transform[] components = TrackAnchors.GetComponentsInChildren<Transform>();
                if (components != null)
                {
                    foreach (var tr in components)
                    {
                        if (tr != null)
                        {
                            if (tr.name.IndexOf("RoadNode") == 0)
                            {
                                // Inserting at index 0 reverses the order in which the children
                                // were returned, so the last RoadNode found becomes roadnodes[0];
                                // roadkp gets a placeholder 0 per node, filled in below.
                                roadnodes.Insert(0, new Vector3(tr.transform.position.x, tr.transform.position.y, tr.transform.position.z));
                                roadkp.Insert(0, 0);
                            }
                        }
                    }
                }

            }
            else
            {
                roadnodes.Clear();
                roadkp.Clear();
                // additional nodes before
                roadnodes.Insert(0, new Vector3(0, 0, 0));
                roadkp.Insert(0, 0);

            }


            // Reset to opposite extremes so the first mode-7 vertex of this build sets both
            // bounds.
            MinPosY = 1000000.0f;
            MaxPosY = -100000.0f;

            float currkp = 0;

		float totalkp = 0;

		if (roadkp.Count > 0)
		{
			roadkp[0] = 0;


                  // roadkp[i] becomes the summed straight-line distance from node 0 to node i.
                  for (int i = 1; i < roadnodes.Count; i++)
			{
				float kplen = Vector3.Distance(roadnodes[i], roadnodes[i - 1]);
				currkp += kplen;

				// totalkp leaves out the last two segments, so it equals roadkp[Count-3].
				if(i < roadnodes.Count-2)
				{
					totalkp += kplen;
				}

				roadkp[i] = currkp;
				Debug.Log (" x- " + i.ToString() + ") d: " + kplen.ToString() + " KP: " + roadkp[i].ToString() + " v: " + roadnodes[i].ToString());
			}


			// Rounds totalkp to the nearest 100 and scales every distance by the same factor, so
			// node Count-3 lands on a whole multiple of 100. Example: 1234 gives (int)12.84 = 12,
			// so 1200 and a factor near 0.9724; a node at 617 moves to 600.
			float roundedkp = 	(((int)((totalkp) * 0.01f + 0.5f) ) ) * 100.0f;
			float mulval = roundedkp / totalkp;

			for (int i = 0; i < roadnodes.Count; i++)
			{
				roadkp[i] = mulval * roadkp[i];
				Debug.Log (" y- " + i.ToString() + ") KP: " + roadkp[i].ToString() + " v: " + roadnodes[i].ToString());
			
			}


		}



            // Cleared and rebuilt on each call so list positions match the table below.
            MaterialBuffers.Clear();

            // Regular 

            MaterialBuffers.Add(new MaterialBuffer(0, 1, 0, "Materials/grass"));                                        // Terrain
            // Each entry's first argument equals its list position, 0 to 102. Some entries share a
            // material path: 22 uses the same one as 7, 23 as 3, and 57 as 56.
            MaterialBuffers.Add(new MaterialBuffer(1, 1, 0, "Materials/1001) RoadTextures"));                           
            MaterialBuffers.Add(new MaterialBuffer(2, 1, 0, "Materials/1002) Collider"));        
            MaterialBuffers.Add(new MaterialBuffer(3, 1, 0, "Materials/1023) Mud"));       
            MaterialBuffers.Add(new MaterialBuffer(4, 1, 1, "Materials/1004) Grass"));                               
            MaterialBuffers.Add(new MaterialBuffer(5, 0, 0, "Materials/1005) Vegetation"));    
            MaterialBuffers.Add(new MaterialBuffer(6, 1, 0, "Materials/1006) Pavement"));                               
            MaterialBuffers.Add(new MaterialBuffer(7, 1, 0, "Materials/1022) Dirt"));                               
            MaterialBuffers.Add(new MaterialBuffer(8, 1, 0, "Materials/1008) Building"));                               
            MaterialBuffers.Add(new MaterialBuffer(9, 1, 0, "Materials/1009) Building"));                             
            MaterialBuffers.Add(new MaterialBuffer(10, 1, 0, "Materials/1010) Building"));                                
            MaterialBuffers.Add(new MaterialBuffer(11, 1, 0, "Materials/1011) RoadToGrass"));
            MaterialBuffers.Add(new MaterialBuffer(12, 0, 0, "Materials/1012) Signs"));                                    
            MaterialBuffers.Add(new MaterialBuffer(13, 0, 0, "Materials/1013) Corn"));                                 
            MaterialBuffers.Add(new MaterialBuffer(14, 1, 0, "Materials/1014) Road"));                                      
            MaterialBuffers.Add(new MaterialBuffer(15, 1, 0, "Materials/1015) RoadShoulders"));                                      
            MaterialBuffers.Add(new MaterialBuffer(16, 1, 0, "Materials/1016) ChainFence"));                                      
            MaterialBuffers.Add(new MaterialBuffer(17, 1, 0, "Materials/1017) CementWall"));                                      
            MaterialBuffers.Add(new MaterialBuffer(18, 1, 0, "Materials/1018) Village1"));                                      
            MaterialBuffers.Add(new MaterialBuffer(19, 1, 0, "Materials/1019) Village2"));                                      
            MaterialBuffers.Add(new MaterialBuffer(20, 1, 0, "Materials/1020) Village3"));                                      
            MaterialBuffers.Add(new MaterialBuffer(21, 1, 1, "Materials/1021) Asphalt"));                                  
            MaterialBuffers.Add(new MaterialBuffer(22, 1, 1, "Materials/1022) Dirt"));                                  
            MaterialBuffers.Add(new MaterialBuffer(23, 1, 1, "Materials/1023) Mud"));                                   
            MaterialBuffers.Add(new MaterialBuffer(24, 1, 0, "Materials/1024) Highway"));   
            MaterialBuffers.Add(new MaterialBuffer(25, 1, 0, "Materials/1025) RoadFence"));    
            MaterialBuffers.Add(new MaterialBuffer(26, 1, 0, "Materials/1026) WallBrick"));   
            MaterialBuffers.Add(new MaterialBuffer(27, 1, 0, "Materials/1027) WallCement"));   
            MaterialBuffers.Add(new MaterialBuffer(28, 1, 0, "Materials/1028) RockWall"));   
            MaterialBuffers.Add(new MaterialBuffer(29, 1, 0, "Materials/1029) Building01"));   
            MaterialBuffers.Add(new MaterialBuffer(30, 1, 0, "Materials/1030) Building02"));   
            MaterialBuffers.Add(new MaterialBuffer(31, 1, 0, "Materials/1031) Building03"));   
            MaterialBuffers.Add(new MaterialBuffer(32, 1, 0, "Materials/1032) Building04"));   
            MaterialBuffers.Add(new MaterialBuffer(33, 1, 0, "Materials/1033) Tunnel"));   
            MaterialBuffers.Add(new MaterialBuffer(34, 1, 0, "Materials/1034) Containers"));   
            MaterialBuffers.Add(new MaterialBuffer(35, 1, 0, "Materials/1035) Fences"));   
            MaterialBuffers.Add(new MaterialBuffer(36, 1, 0, "Materials/1036) Water"));   
            MaterialBuffers.Add(new MaterialBuffer(37, 1, 0, "Materials/1037) Rock"));   
            MaterialBuffers.Add(new MaterialBuffer(38, 1, 0, "Materials/1038) Hedge"));   
            MaterialBuffers.Add(new MaterialBuffer(39, 1, 1, "Materials/1039) Sand"));   
            MaterialBuffers.Add(new MaterialBuffer(40, 1, 1, "Materials/1040) Straw"));   
            MaterialBuffers.Add(new MaterialBuffer(41, 1, 0, "Materials/1041) PoliceVan"));   
            MaterialBuffers.Add(new MaterialBuffer(42, 1, 0, "Materials/1042) Wall"));   
            MaterialBuffers.Add(new MaterialBuffer(43, 1, 0, "Materials/1043) Wood"));   
            MaterialBuffers.Add(new MaterialBuffer(44, 1, 0, "Materials/1044) Ads1"));   
            MaterialBuffers.Add(new MaterialBuffer(45, 1, 0, "Materials/1045) House1"));   
            MaterialBuffers.Add(new MaterialBuffer(46, 1, 0, "Materials/1046) House2"));   
            MaterialBuffers.Add(new MaterialBuffer(47, 1, 0, "Materials/1047) House3"));   
            MaterialBuffers.Add(new MaterialBuffer(48, 1, 0, "Materials/1048) Roof1"));   
            MaterialBuffers.Add(new MaterialBuffer(49, 1, 0, "Materials/1049) Garage1"));   
            MaterialBuffers.Add(new MaterialBuffer(50, 1, 0, "Materials/1050) Skyscapers1"));   
            MaterialBuffers.Add(new MaterialBuffer(51, 1, 0, "Materials/1051) Warehouse"));   
            MaterialBuffers.Add(new MaterialBuffer(52, 1, 0, "Materials/1052) Rock"));   
            MaterialBuffers.Add(new MaterialBuffer(53, 1, 0, "Materials/1053) MountainRoad"));     
            MaterialBuffers.Add(new MaterialBuffer(54, 1, 0, "Materials/1054) WoodTile"));   
            MaterialBuffers.Add(new MaterialBuffer(55, 1, 0, "Materials/1055) Bark"));   
            MaterialBuffers.Add(new MaterialBuffer(56, 0, 0, "Materials/1056) Green"));
            MaterialBuffers.Add(new MaterialBuffer(57, 0, 0, "Materials/1056) Green"));   
            MaterialBuffers.Add(new MaterialBuffer(58, 1, 0, "Materials/1058) Ind1"));   
            MaterialBuffers.Add(new MaterialBuffer(59, 1, 0, "Materials/1059) Ind2"));   
            MaterialBuffers.Add(new MaterialBuffer(60, 1, 0, "Materials/1060) CityWooden"));   
            MaterialBuffers.Add(new MaterialBuffer(61, 1, 0, "Materials/1061) ParkingPlace"));   
            MaterialBuffers.Add(new MaterialBuffer(62, 1, 0, "Materials/1062) BrickHouse"));   
            MaterialBuffers.Add(new MaterialBuffer(63, 1, 0, "Materials/1063) Square1"));   
            MaterialBuffers.Add(new MaterialBuffer(64, 1, 0, "Materials/1064) Square2"));   
            MaterialBuffers.Add(new MaterialBuffer(65, 1, 0, "Materials/1065) Crossing"));   
	      MaterialBuffers.Add(new MaterialBuffer(66, 0, 0, "Materials/1066) Paprat"));   
            MaterialBuffers.Add(new MaterialBuffer(67, 0, 0, "Materials/1067) Plants"));       
	      MaterialBuffers.Add(new MaterialBuffer(68, 1, 0, "Materials/1068) Highrise"));   
            MaterialBuffers.Add(new MaterialBuffer(69, 1, 0, "Materials/1069) Geto"));   
            MaterialBuffers.Add(new MaterialBuffer(70, 1, 0, "Materials/1070) Warehouse"));   
            MaterialBuffers.Add(new MaterialBuffer(71, 1, 0, "Materials/1071) Parkhouse"));   
            MaterialBuffers.Add(new MaterialBuffer(72, 1, 0, "Materials/1072) Industry"));   
            MaterialBuffers.Add(new MaterialBuffer(73, 1, 0, "Materials/1073) GarageDoor"));   
            MaterialBuffers.Add(new MaterialBuffer(74, 1, 0, "Materials/1074) MetalRoof"));   
            MaterialBuffers.Add(new MaterialBuffer(75, 1, 0, "Materials/1075) Concrete"));   
            MaterialBuffers.Add(new MaterialBuffer(76, 1, 0, "Materials/1076) Bricks"));   
            MaterialBuffers.Add(new MaterialBuffer(77, 1, 0, "Materials/1077) IndProps"));   
            MaterialBuffers.Add(new MaterialBuffer(78, 1, 0, "Materials/1078) Shops"));   
            MaterialBuffers.Add(new MaterialBuffer(79, 1, 0, "Materials/1079) TrafficLights"));   
		MaterialBuffers.Add(new MaterialBuffer(80, 0, 0, "Materials/1080) LightRed"));   
		MaterialBuffers.Add(new MaterialBuffer(81, 1, 0, "Materials/1081) WrongWay"));   
		MaterialBuffers.Add(new MaterialBuffer(82, 1, 0, "Materials/1082) LightGreen"));   
		MaterialBuffers.Add(new MaterialBuffer(83, 1, 0, "Materials/1083) Tende"));   
		MaterialBuffers.Add(new MaterialBuffer(84, 1, 0, "Materials/1084) Logos"));   
		MaterialBuffers.Add(new MaterialBuffer(85, 1, 0, "Materials/1085) Dirt1"));   
		MaterialBuffers.Add(new MaterialBuffer(86, 1, 0, "Materials/1086) Dirt2"));   
		MaterialBuffers.Add(new MaterialBuffer(87, 1, 0, "Materials/1087) Dirt3"));   
		MaterialBuffers.Add(new MaterialBuffer(88, 1, 0, "Materials/1088) Farmland"));   
		MaterialBuffers.Add(new MaterialBuffer(89, 1, 0, "Materials/1089) Flowers"));   
		MaterialBuffers.Add(new MaterialBuffer(90, 1, 0, "Materials/1090) WoodHouse"));   
		MaterialBuffers.Add(new MaterialBuffer(91, 1, 0, "Materials/1091) Stripes1"));   
		MaterialBuffers.Add(new MaterialBuffer(92, 1, 0, "Materials/1092) SkyscapersA"));   
		MaterialBuffers.Add(new MaterialBuffer(93, 1, 0, "Materials/1093) SkyscapersB"));   
		MaterialBuffers.Add(new MaterialBuffer(94, 1, 0, "Materials/1094) SkyscapersC"));   
		MaterialBuffers.Add(new MaterialBuffer(95, 1, 0, "Materials/1095) SkyscapersD"));   
		MaterialBuffers.Add(new MaterialBuffer(96, 1, 0, "Materials/1096) SkyscapersE"));   
		MaterialBuffers.Add(new MaterialBuffer(97, 1, 0, "Materials/1097) SkyscapersF"));   
		MaterialBuffers.Add(new MaterialBuffer(98, 1, 0, "Materials/1098) SkyscapersG"));   
		MaterialBuffers.Add(new MaterialBuffer(99, 1, 0, "Materials/1099) SkyscapersH"));   
		MaterialBuffers.Add(new MaterialBuffer(100, 1, 0, "Materials/1100) WhiteHouse"));   
		MaterialBuffers.Add(new MaterialBuffer(101, 1, 0, "Materials/1101) RoadElement1"));   
		MaterialBuffers.Add(new MaterialBuffer(102, 1, 0, "Materials/1102) GasStation"));   
           

            // Emptied here so WorldTracks holds only road points from this build's tiles.
            WorldTracks.Clear();

            GameObject TrackStart = GameObject.Find("_World");
            var axScript = TrackStart.GetComponent<WorldConstructor>();

            // CreateRoadCurve is static, so it reads the generation mode from the WorldConstructor
            // component on _World.
            int GenerationMode = axScript.GenerationMode;

            Transform[] trackpieces = TrackStart.GetComponentsInChildren<Transform>();

            // Tiles are processed in key order (name, then position text) rather than hierarchy
            // order; a second tile with the same name and position makes Add throw
            // ArgumentException.
            var sortedTrack = new SortedList<string, Transform>();

            if (trackpieces != null)
            {
                foreach (var tr in trackpieces)
                {


                    if (tr != null)
                    {
                        if (tr.name.IndexOf("Tile") == 0)
                        {

                            sortedTrack.Add(tr.name + " " + tr.transform.position, tr);

                        }

                    }
                }


                List<Transform> sortedTransform = new List<Transform>(sortedTrack.Values);

                // Removes objects named WorldElementMat or RoadElementMat under _World before any
                // tile is processed.
                Clear();

                foreach (var tr in sortedTransform)
                {
                    if (tr != null)
                    {
   				if (tr.name.IndexOf("Tile") == 0)
                            {
                                string s = tr.name;

					// Snaps the tile in the scene: local x and z to the nearest 100, y to the
					// nearest 10. Example: (149, 12, 251) becomes (100, 10, 300).
					float px = 	(Mathf.RoundToInt ( tr.localPosition.x / 100.0f)) * 100.0f;
					float py = 	(Mathf.RoundToInt ( tr.localPosition.y / 10.0f)) * 10.0f;
					float pz = 	(Mathf.RoundToInt ( tr.localPosition.z / 100.0f)) * 100.0f;

					tr.localPosition = new Vector3(px, py, pz);

				      tr.gameObject.isStatic = true;

                                // The description is the text between the first '(' and the first
                                // ')'; 'Tile (big;a;12)' yields 'big;a;12'.
                                int startIndex = s.IndexOf("(");
                                int endIndex = s.IndexOf(")");
                                if ((startIndex >= 0) && (endIndex >= 0))
                                {
                                    string substring = s.Substring(startIndex + 1, endIndex - startIndex - 1);
                                    string[] parts = substring.Split(new Char[] { ';' });

                                    float Width = 50.0f;
                                    float Depth = 50.0f;

                                    // Normal tiles span 100 by 100 units around their position,
                                    // big tiles 500 by 500.
                                    if (parts[0] == "big")
                                    {
                                        Width = 250.0f;
                                        Depth = 250.0f;
                                    }

                                    // Corners use the world position, which already reflects the
                                    // snapped local position. The unrotated order is p0 (-x,-z),
                                    // p1 (-x,+z), p2 (+x,+z), p3 (+x,-z), clockwise seen from
                                    // above.
                                    Vector3 p0 = new Vector3(tr.position.x - Width, tr.position.y, tr.position.z - Depth);
                                    Vector3 p1 = new Vector3(tr.position.x - Width, tr.position.y, tr.position.z + Depth);
                                    Vector3 p2 = new Vector3(tr.position.x + Width, tr.position.y, tr.position.z + Depth);
                                    Vector3 p3 = new Vector3(tr.position.x + Width, tr.position.y, tr.position.z - Depth);

                                    // Rounded to whole degrees, so 89.9999 counts as 90. Only 90,
                                    // 180 and 270 rotate the corner order; any other angle keeps
                                    // the unrotated layout.
                                    int angle = Mathf.RoundToInt(tr.eulerAngles.y);

                                    // Each quarter turn moves every label one corner further
                                    // round: p0 sits at (-x,+z) for 90, (+x,+z) for 180 and
                                    // (+x,-z) for 270, so the cell's fraction layout turns with
                                    // the tile.
                                    if (angle == 90)
                                    {

                                        p3 = new Vector3(tr.position.x - Width, tr.position.y, tr.position.z - Depth);
                                        p0 = new Vector3(tr.position.x - Width, tr.position.y, tr.position.z + Depth);
                                        p1 = new Vector3(tr.position.x + Width, tr.position.y, tr.position.z + Depth);
                                        p2 = new Vector3(tr.position.x + Width, tr.position.y, tr.position.z - Depth);
                                    }
                                    else if (angle == 180)
                                    {

                                        p2 = new Vector3(tr.position.x - Width, tr.position.y, tr.position.z - Depth);
                                        p3 = new Vector3(tr.position.x - Width, tr.position.y, tr.position.z + Depth);
                                        p0 = new Vector3(tr.position.x + Width, tr.position.y, tr.position.z + Depth);
                                        p1 = new Vector3(tr.position.x + Width, tr.position.y, tr.position.z - Depth);
                                    }
                                    else if (angle == 270)
                                    {
                                        p1 = new Vector3(tr.position.x - Width, tr.position.y, tr.position.z - Depth);
                                        p2 = new Vector3(tr.position.x - Width, tr.position.y, tr.position.z + Depth);
                                        p3 = new Vector3(tr.position.x + Width, tr.position.y, tr.position.z + Depth);
                                        p0 = new Vector3(tr.position.x + Width, tr.position.y, tr.position.z - Depth);

                                    }

                                    // The tile object becomes the parent passed to Finalize for
                                    // the geometry built from it.
                                    ProcessTile(GenerationMode, tr.gameObject, substring, p0, p1, p2, p3);         


                                }
                                else
                                {
                                    Debug.Log("Objects under _World transform must be called: 'Tile (name_of_tile)'");
                                }

                            }
                          

                    }
                }
            }


            // Roads

        GameObject RoadSet = GameObject.Find("_Roads");

            // The scene must contain _Roads; road points reach RoadManager only when it carries
            // that component.
            RoadManager axRoadManager = RoadSet.GetComponent<RoadManager>();

            if (axRoadManager != null)
            {

                Debug.Log("Total roadpoints in the world: " + WorldTracks.Count.ToString());


                // The three lists are emptied and refilled in step, so index i in each describes
                // the same road segment.
                axRoadManager.PointsFrom.Clear();
                axRoadManager.PointsTo.Clear();
		      axRoadManager.PointsType.Clear();


                for (int i = 0; i < WorldTracks.Count; i++)
                {
                    axRoadManager.PointsFrom.Add(WorldTracks[i].p0);
                    axRoadManager.PointsTo.Add(WorldTracks[i].p1);
			    axRoadManager.PointsType.Add(WorldTracks[i].Type);
                }

		    Debug.Log ("Now start Traffic Manager");
                // StartManager runs only after all three lists are filled.
                axRoadManager.StartManager();

                Debug.Log("Road manager started");

            }

	     GameObject TileGame = GameObject.Find("_World");
	     // TileGenerator on _World is started last, after geometry and roads are built, and only
	     // when the component is present.
	     TileGenerator TileGeneratorScript = TileGame.GetComponent<TileGenerator>();

	      if (TileGeneratorScript != null)
            {
			TileGeneratorScript.StartManager();
		}
      }

        /// <summary>
        /// Destroys every object under _World whose name starts with WorldElementMat or
        /// RoadElementMat; DestroyImmediate removes them at once, so they are gone before new
        /// geometry is added in the same frame.
        /// </summary>
        private static void Clear()
        {
            GameObject TrackStart = GameObject.Find("_World");
            Transform[] trackpieces = TrackStart.GetComponentsInChildren<Transform>();

            if (trackpieces != null)
            {
                foreach (var tr in trackpieces)
                {


                    if (tr != null)
                    {
                        if (tr.name.IndexOf("WorldElementMat") == 0 || tr.name.IndexOf("RoadElementMat") == 0)
				    {
                            	GameObject.DestroyImmediate(tr.gameObject);
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Called by Start after the build, once the Tile names and positions have been read; the
        /// Tile objects stay in the scene but are neither drawn nor collided with.
        /// </summary>
        private static void DisableEdit()
        {
            GameObject TrackStart = GameObject.Find("_World");
            Transform[] trackpieces = TrackStart.GetComponentsInChildren<Transform>();

            if (trackpieces != null)
            {
                foreach (var tr in trackpieces)
                {

                    if (tr != null)
                    {
                        if (tr.name.IndexOf("Tile") == 0)
                        {
                            // Every Tile object needs both a renderer and a collider component for
                            // these two lines.
                            tr.gameObject.renderer.enabled = false;
                            tr.gameObject.collider.enabled = false;
                        }
                    }
                }

            }


            
        }
    }
