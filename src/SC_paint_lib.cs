/*
 * Paints onto Texture2D pixels and builds flat stroke meshes in the XZ plane. Paint, Paint_line
 * and Fill read pixels into the shared pixels buffer, blend or flood them on the CPU, then write
 * them back and apply the texture. Draw_line grows one stroke mesh across calls from the
 * caller-filled Points list. A new_line call starts it, and each call without end_line adds a
 * provisional tail that the next call or Clean_mesh removes. Joint discs stay as the final block
 * of vertices. Draw_bezier and Draw_circle build self-contained meshes from their arguments.
 */
using UnityEngine;
using System.Collections.Generic;

public class SC_paint_lib {

	/// <summary>
	/// Scratch pixel block shared by the painting and fill methods. Each call overwrites it before
	/// use.
	/// </summary>
	private static Color[] pixels;
	/// <summary>
	/// Fill's per-pixel flags, one per texture pixel, marking pixels already coloured or queued.
	/// </summary>
	private static List<bool> pixels_check;

	/// <summary>
	/// Control points filled by the caller for Draw_line. CRInterp reads them as a Catmull-Rom
	/// chain, so at least four are needed.
	/// </summary>
	public static List<Vector3> Points = new List<Vector3>(1000);

	/// <summary>
	/// Points.Count at the end of the previous Draw_line call. A new line sets it to 3 so that
	/// resampling starts at spline parameter 0.
	/// </summary>
	private static int _i_old_points_count = 0;
	/// <summary>
	/// Resampled stroke points, flattened to y = 0 and shifted 7 units along -Z. They have not been
	/// turned into quads yet. Between calls the last two points are kept so the strip can continue.
	/// </summary>
	private static List<Vector3> Points_mesh = new List<Vector3>(10000);
	/// <summary>
	/// The most recent point removed from Points_mesh. The end of a continued line uses it for its
	/// direction.
	/// </summary>
	private static Vector3 last_point = Vector3.down;
	/// <summary>
	/// Joint discs of the current line, indexed locally. They are appended after the strip in
	/// vertices, so each call can strip them off the end again.
	/// </summary>
	private static List<Vector3> Circles_vertices = new List<Vector3>(1000);
	private static List<int> Circles_triangles = new List<int>(3000);
	/// <summary>
	/// The accumulated stroke mesh that Draw_line edits in place between calls.
	/// </summary>
	private static List<Vector3> vertices = new List<Vector3>(20000);
	private static List<int> triangles = new List<int>(60000);

	/// <summary>
	/// Working lists for Draw_bezier. They are cleared at the start of every call, so no state
	/// carries between calls.
	/// </summary>
	private static List<Vector3> circles_bezier = new List<Vector3>(50);
	private static List<Vector3> Circ_vertices_bezier = new List<Vector3>(1000);
	private static List<int> Circ_triangles_bezier = new List<int>(3000);
	private static List<Vector3> vertices_bezier = new List<Vector3>(10000);
	private static List<int> triangles_bezier = new List<int>(30000);

	/// <summary>
	/// Maps a UV in [0,1] to the nearest pixel coordinate. For example, uv (0.5, 0.25) on a 256x128
	/// texture gives (128, 32). uv = 1 gives width or height, which is one past the last pixel.
	/// </summary>
	public static Vector2 Get_pixel_hit (Vector2 uv, Texture2D tex) {
		int pixelU = Mathf.RoundToInt (tex.width * uv.x);
		int pixelV = Mathf.RoundToInt (tex.height * uv.y);
		return new Vector2 (pixelU,pixelV);
	}

	/// <summary>
	/// Stamps a capsule of the given radius from start to end. Only the bounding box of the
	/// segment, padded by radius and clamped to the texture, is read and written back.
	/// </summary>
	public static void Paint_line (Vector2 start, Vector2 end, float radius, Color color, float hardness, Texture2D tex) {
		float sqrRadius = radius * radius;
		// Despite the names, left/top bound y and bottom/right bound x. bottom and left are the x
		// and y origin of the block.
		int left = Mathf.RoundToInt (Mathf.Clamp (Mathf.Min (start.y, end.y) - radius, 0f, tex.height));
		int bottom = Mathf.RoundToInt (Mathf.Clamp (Mathf.Min (start.x, end.x) - radius, 0f, tex.width));
		int top = Mathf.RoundToInt (Mathf.Clamp (Mathf.Max (start.y, end.y) + radius, 0f, tex.height));
		int right = Mathf.RoundToInt (Mathf.Clamp (Mathf.Max (start.x, end.x) + radius,	0f, tex.width));
		int width = right - bottom; int height = top - left;
		
		// GetPixels returns the block row by row from its bottom-left corner, so pixel (i, j) is
		// at j * width + i.
		pixels = tex.GetPixels (bottom, left, width, height, 0);
		Vector2 orig = new Vector2 (bottom, left);
		Vector2 fullDirection = end - start;
		// If start equals end, this is the zero vector. Nearest_Point_Strict then returns start,
		// and the stroke becomes a dot.
		Vector2 lineDirection = fullDirection.normalized;

		for (int j = 0; j < height; j++) {
			for (int i = 0; i < width; i++) {
				Vector2 pixel = new Vector2 (i, j) + orig;
				Vector2 pixelCenterPos = pixel + new Vector2 (0.5f, 0.5f);
				
				// Squared distance from the pixel centre to the closest point on the segment.
				// Comparing squares avoids a square root per pixel.
				float sqrMagnitude = (pixelCenterPos - Nearest_Point_Strict(fullDirection, lineDirection, start, pixel)).sqrMagnitude;
				if (sqrMagnitude > sqrRadius)
					continue;
				// Linear_Falloff gets squared values here, so the weight is 1 - d²/r². For
				// example, radius 4 and distance 2 give 1 - 4/16 = 0.75, and with hardness 0.5 the
				// weight is 0.375.
				sqrMagnitude = Linear_Falloff (sqrMagnitude, sqrRadius) * hardness;
				if (sqrMagnitude > 0f) {
					Color orig_col = Blend_color (color, pixels [j * width + i], sqrMagnitude);
					pixels [j * width + i] = orig_col;
				}
			}
		}

		tex.SetPixels (bottom, left, width, height, pixels, 0);
		// Apply(false) uploads the CPU pixels to the GPU without regenerating mipmaps.
		tex.Apply (false);
	}

	/// <summary>
	/// Stamps a disc at pos. It uses the same falloff and blending as Paint_line, but the distance
	/// is measured to a single point.
	/// </summary>
	public static void Paint(Vector2 pos, float radius, Color color, float hardness, Texture2D tex) {
		// The square around the disc is clamped to the texture. A brush at the edge then reads a
		// smaller block instead of out-of-range pixels.
		Vector2 bottomLeft = new Vector2(Mathf.Clamp(pos.x - radius, 0, tex.width), Mathf.Clamp(pos.y - radius, 0, tex.height));
		Vector2 topRight = new Vector2(Mathf.Clamp(pos.x + radius, 0, tex.width), Mathf.Clamp(pos.y + radius, 0, tex.height));

		int width = Mathf.RoundToInt(topRight.x - bottomLeft.x);
		int height = Mathf.RoundToInt(topRight.y - bottomLeft.y);
		float sqrRadius = radius*radius;

		pixels = tex.GetPixels(Mathf.RoundToInt(bottomLeft.x), Mathf.RoundToInt(bottomLeft.y), width, height, 0);

		for (int j = 0; j < height; j++) {
			for (int i = 0; i < width; i++) {
				// The unrounded bottomLeft is used here, while the block origin passed to
				// GetPixels is rounded.
				Vector2 pixel = new Vector2(i, j) + bottomLeft;
				Vector2 pixelCenterPos = pixel + new Vector2 (0.5f, 0.5f);
				float sqrMagnitude = (pixelCenterPos - pos).sqrMagnitude;
				if (sqrMagnitude > sqrRadius)
					continue;
				
				sqrMagnitude = Linear_Falloff(sqrMagnitude, sqrRadius)*hardness;
				
				if (sqrMagnitude > 0) {
					Color orig_col = Blend_color (color, pixels[j * width + i], sqrMagnitude);
					pixels[j * width + i] = orig_col;
				}
			}
		}

		tex.SetPixels(Mathf.RoundToInt(bottomLeft.x), Mathf.RoundToInt(bottomLeft.y), width, height, pixels, 0);
		tex.Apply(false);
	}

	/// <summary>
	/// Builds a flat disc in the XZ plane: a centre vertex plus 20 rim vertices, joined by 20 fan
	/// triangles. All UVs are zero.
	/// </summary>
	public static Mesh Draw_circle (Vector3 pos, float radius = 0.1f) {
		Mesh res_mesh = new Mesh();
		List<Vector3> ver = new List<Vector3> ();
		List<Vector2> uv = new List<Vector2>();
		List<int> tri = new List<int> ();

		Vector3 p1 = Vector3.forward;
		Vector3 p2 = pos - Vector3.right * radius;

		float i;
		Vector3 spiral = Vector3.zero;
		
		ver.Add (pos);
		uv.Add(Vector2.zero);
		
		for (int k = 0; k < 20; k++) {
			i = 2.0f * Mathf.PI * k/20;
			
			// p1 is +Z and p2 - pos is -X * radius. The rim point is therefore pos - Z·radius·cos
			// - X·radius·sin, which is a circle of the given radius around pos.
			spiral = pos- p1 * Mathf.Cos (i) * radius + (p2 - pos) * Mathf.Sin (i);
			
			ver.Add (spiral);
			uv.Add(Vector2.zero);
			
			// Each rim vertex after the first closes a triangle with the previous rim vertex and
			// the centre at index 0.
			if (k != 0) {
				tri.Add (ver.Count - 2);
				tri.Add (ver.Count - 1);
				tri.Add (0);
			}
		}
		// Closing triangle from the last rim vertex back to the first one at index 1.
		tri.Add (ver.Count-1);
		tri.Add (1);
		tri.Add (0);
		
		res_mesh.vertices = ver.ToArray ();
		res_mesh.uv = uv.ToArray();
		res_mesh.triangles = tri.ToArray ();
		return res_mesh;
	}

	/// <summary>
	/// Extends the stroke mesh with Points added since the last call and returns mesh_orig with the
	/// new geometry. With new_line, mesh_orig's current vertices seed the strip, but the start-cap
	/// indices are absolute, so they line up only when it has none. Without end_line, a 4-vertex,
	/// 12-index provisional tail reaches to the newest control points.
	/// </summary>
	public static Mesh Draw_line (Mesh mesh_orig, float radius = 0.1f, bool end_line = false, bool new_line = false) {
		int it = 10;
		Vector3 t_up = Vector3.up;
		Vector3 vertical, pos_t1, pos_t2;
		float i;
		List<Vector3> dots_for_circles = new List<Vector3> (100);
		Vector3 pos;

		// Step size for the spline parameter. It gives about five samples per control point over
		// the whole curve.
		float positionLerpDelta = 1.0f / (Points.Count*5.0f);

		if (new_line) {
			vertices.Clear ();
			triangles.Clear ();
			vertices.AddRange (mesh_orig.vertices);
			triangles.AddRange (mesh_orig.triangles);

			Circles_vertices.Clear();
			Circles_triangles.Clear();
			
			_i_old_points_count = 3;
			last_point = Vector3.down;
			Points_mesh.Clear();
		}
		
		// When the line both starts and ends in one call, the spline is skipped and a straight
		// segment from the first to the last control point is used.
		if (new_line && end_line) {
			Points_mesh.Add (new Vector3(Points [0].x, 0f, Points [0].z) - Vector3.forward*7);
			Points_mesh.Add (new Vector3(Points [Points.Count - 1].x, 0f, Points [Points.Count - 1].z) - Vector3.forward*7);
		} else {
			Vector3 last_tmp = Vector3.down;
			// Resumes at the spline parameter reached in the last call. For example, with an old
			// count of 5 and 9 points now, it starts at 2/6.
			float positionLerpRatio = (float)(_i_old_points_count-3)/(Points.Count-3);
			while (positionLerpRatio <= 1) {
				last_tmp = CRInterp (positionLerpRatio);
				if (Points_mesh.Count == 0)
					Points_mesh.Add (new Vector3(last_tmp.x, 0f, last_tmp.z) - Vector3.forward*7);
				else {
					// New samples closer than 0.015 to the last kept point are dropped, so slow
					// input does not produce tiny quads.
					if (Vector3.Distance (Points_mesh [Points_mesh.Count - 1], last_tmp) > 0.015f)
						Points_mesh.Add (new Vector3(last_tmp.x, 0f, last_tmp.z) - Vector3.forward*7);
				}
				// Duplicates the first sample so at least two points exist, which the start cap
				// and the end segment index into.
				if (Points_mesh.Count < 2)
					Points_mesh.Add (new Vector3(last_tmp.x, 0f, last_tmp.z) - Vector3.forward*7);
				positionLerpRatio += positionLerpDelta;
			}
			_i_old_points_count = Points.Count;
		}

		// Start cap: a half circle of 9 vertices behind the first point, followed by the first
		// side pair (pos_t2, pos_t1). That pair lands at indices it - 1 and it, which is the fan
		// centre used in the triangles.
		if (new_line) {
			vertical = Vector3.Normalize (Points_mesh [1] - Points_mesh [0]);
			// Cross(up, direction) is the horizontal normal of the stroke. Offsetting by ±radius
			// along it gives the two edges of the strip.
			pos_t1 = Points_mesh [0] + Vector3.Cross (t_up, vertical) * radius;
			pos_t2 = Points_mesh [0] - Vector3.Cross (t_up, vertical) * radius;

			for (int k = 1; k < it; k++) {
				i = Mathf.PI * (0.5F - (float)k / it);
				
				pos = Points_mesh [0] - vertical * Mathf.Cos (i) * radius + (pos_t2 - Points_mesh [0]) * Mathf.Sin (i);
				vertices.Add (pos);
				triangles.Add (vertices.Count);
				triangles.Add (vertices.Count - 1);
				triangles.Add (it - 1);										//new_mesh
			}
			triangles.Add (it);
			triangles.Add (it - 2);											//new_mesh
			triangles.Add (it - 1);										//new_mesh
			vertices.Add (pos_t2);														//new_mesh
			vertices.Add (pos_t1);														//new_mesh
		} else {

			// The joint discs and then the provisional tail from the previous call sit at the end
			// of the lists. They are removed in that order so the strip can be extended from its
			// last real pair.
			if (Circles_vertices.Count > 0) {
				vertices.RemoveRange (vertices.Count - Circles_vertices.Count, Circles_vertices.Count);
				triangles.RemoveRange (triangles.Count - Circles_triangles.Count, Circles_triangles.Count);

			}

			vertices.RemoveRange (vertices.Count - 4, 4);
			triangles.RemoveRange (triangles.Count - 12, 12);											//new_mesh
		}

		// Turns every point that has neighbours on both sides into a side pair. Two points are
		// left for the next call or the end.
		while (Points_mesh.Count > 2) {
			// A bend sharper than 120 degrees (angle between the two legs) gets a disc, which
			// fills the gap that the strip leaves at the corner.
			if (Vector3.Angle (Points_mesh [2] - Points_mesh [1], Points_mesh [0] - Points_mesh [1]) < 120)
				dots_for_circles.Add (Points_mesh [1]);

			// The pair is oriented along the chord from the previous point to the next, which
			// smooths the width across the middle point.
			vertical = Vector3.Normalize (Points_mesh [2] - Points_mesh [0]);
			pos_t1 = Points_mesh [1] + Vector3.Cross (t_up, vertical) * radius;
			pos_t2 = Points_mesh [1] - Vector3.Cross (t_up, vertical) * radius;

			vertices.Add (pos_t2);
			vertices.Add (pos_t1);
			triangles.AddRange (Add_tris (vertices.Count, vertices));

			last_point = Points_mesh [0];
			Points_mesh.RemoveAt (0);
		}


		if (end_line) {
			if (!new_line) {
				// For a continued line, the second-to-last point has not been turned into a pair
				// yet. Its direction runs from the last removed point to the end point.
				vertical = Vector3.Normalize (Points_mesh [Points_mesh.Count - 1] - last_point);

				pos_t1 = Points_mesh [Points_mesh.Count - 2] + Vector3.Cross (t_up, vertical) * radius;
				pos_t2 = Points_mesh [Points_mesh.Count - 2] - Vector3.Cross (t_up, vertical) * radius;
				
				vertices.Add (pos_t2);
				vertices.Add (pos_t1);
				triangles.AddRange (Add_tris (vertices.Count, vertices));
			}


			vertical = Vector3.Normalize (Points_mesh [Points_mesh.Count - 1] - Points_mesh [Points_mesh.Count - 2]);
			pos_t1 = Points_mesh [Points_mesh.Count - 1] + Vector3.Cross (t_up, vertical) * radius;
			pos_t2 = Points_mesh [Points_mesh.Count - 1] - Vector3.Cross (t_up, vertical) * radius;

			vertices.Add (pos_t2);				//new_mesh 
			vertices.Add (pos_t1);				//new_mesh
			triangles.AddRange (Add_tris (vertices.Count, vertices));
			
			// i_cap - 1 is pos_t1 of the final pair. The end cap fans its half circle from there
			// around the last point.
			int i_cap = vertices.Count;
			
			Vector3 last = Points_mesh [Points_mesh.Count - 1];
			for (int k = 1; k < it; k++) {
				i = Mathf.PI * (0.5F - (float)k / it);
				
				pos = last + vertical * Mathf.Cos (i) * radius + (pos_t2 - last) * Mathf.Sin (i);
				vertices.Add (pos);
				triangles.Add (vertices.Count - 2);                         //new_mesh
				triangles.Add (vertices.Count - 1);                         //new_mesh
				triangles.Add (i_cap - 1);										//new_mesh
			}
			triangles.Add (i_cap - 2);											//new_mesh
			triangles.Add (i_cap);												//new_mesh
			triangles.Add (i_cap - 1);											//new_mesh
		} else {
			// Provisional tail: pairs at the last two raw control points, flattened and shifted
			// like the resampled points. Each pair adds two triangles without a winding check, for
			// 4 vertices and 12 indices in total. The next call and Clean_mesh remove exactly that
			// amount.
			for (int k = 2; k >= 1; k--) {
				// Direction for each pair runs from the preceding control point to this one.
				vertical = -Vector3.Normalize (Points [Points.Count - k - 1] - Points [Points.Count - k]);
				pos_t1 = Points [Points.Count - k] - Vector3.forward * 7 + Vector3.Cross (t_up, vertical) * radius;
				pos_t2 = Points [Points.Count - k] - Vector3.forward * 7 - Vector3.Cross (t_up, vertical) * radius;
				pos_t1 = new Vector3 (pos_t1.x, 0f ,pos_t1.z);
				pos_t2 = new Vector3 (pos_t2.x, 0f ,pos_t2.z);
				
				vertices.Add (pos_t2);
				vertices.Add (pos_t1);

				triangles.Add (vertices.Count - 4); //new_mesh
				triangles.Add (vertices.Count - 2); //new_mesh
				triangles.Add (vertices.Count - 3); //new_mesh
				triangles.Add (vertices.Count - 3); //new_mesh
				triangles.Add (vertices.Count - 2); //new_mesh
				triangles.Add (vertices.Count - 1); //new_mesh
			}
		}


		// Discs for this call's joints are appended to Circles_vertices, so earlier joints of the
		// same line are kept. Each disc has 21 vertices and 20 triangles, like Draw_circle.
		for (int u = 0; u < dots_for_circles.Count; u++) {
			vertical = Vector3.forward;
			pos_t2 = dots_for_circles [u] - Vector3.right * radius;
			
			int i_center = Circles_vertices.Count;
			
			Circles_vertices.Add (dots_for_circles [u]);
			
			for (int k = 0; k < 20; k++) {
				i = 2.0f * Mathf.PI * k/20;
				pos = dots_for_circles [u] - vertical * Mathf.Cos (i) * radius + (pos_t2 - dots_for_circles [u]) * Mathf.Sin (i);
				
				Circles_vertices.Add (pos);
				
				if(k != 0) {
					Circles_triangles.Add (Circles_vertices.Count - 2);
					Circles_triangles.Add (Circles_vertices.Count - 1);
					Circles_triangles.Add (i_center);
				}
			}
			Circles_triangles.Add (Circles_vertices.Count - 1);
			Circles_triangles.Add (i_center+1);
			Circles_triangles.Add (i_center);
		}


		// Disc indices are local to Circles_vertices. They are shifted by the strip's vertex count
		// because the discs are placed right after it.
		List<int> triangles_tmp = new List<int> (Circles_triangles.Count);
		for (int u = 0; u < Circles_triangles.Count; u++) {
			triangles_tmp.Add(Circles_triangles[u]+vertices.Count);
		}

		vertices.AddRange (Circles_vertices);
		triangles.AddRange (triangles_tmp);

		mesh_orig.vertices = vertices.ToArray ();			//new_mesh
		mesh_orig.triangles = triangles.ToArray ();		//new_mesh

		// UVs are cleared because the vertex count changes every call and no UVs are produced.
		mesh_orig.uv = new Vector2[0];

		return mesh_orig;				//update visual
	}

	/// <summary>
	/// Triangulates the quad formed by the last four vertices: previous pair (c-4 = right edge, c-3
	/// = left edge) and new pair (c-2, c-1). Returns 0, 3 or 6 indices.
	/// </summary>
	private static List<int> Add_tris (int vertices_count, List<Vector3> vertices){

		List<int> res_triangles = new List<int>(6);
		Vector3 t1 = vertices[vertices_count-2] - vertices[vertices_count-4];
		Vector3 t2 = vertices[vertices_count-3] - vertices[vertices_count-4];
		// t1.z * t2.x - t1.x * t2.z is the Y component of Cross(t1, t2). A triangle is kept only
		// when it is non-negative, so triangles with reversed winding in the XZ plane are left
		// out.
		if (t1.z * t2.x - t1.x * t2.z >= 0) {
			res_triangles.Add (vertices_count - 4);
			res_triangles.Add (vertices_count - 2);
			res_triangles.Add (vertices_count - 3);
		}
		t1 = vertices[vertices_count-2] - vertices[vertices_count-3];
		t2 = vertices[vertices_count-1] - vertices[vertices_count-3];
		if (t1.z * t2.x - t1.x * t2.z >= 0) {
			res_triangles.Add (vertices_count - 3);
			res_triangles.Add (vertices_count - 2);
			res_triangles.Add (vertices_count - 1);
		}

		return res_triangles;
	}

	/// <summary>
	/// Removes the provisional tail from a finished non-end stroke and returns it optimized. It
	/// assumes the 4 tail vertices and 12 indices sit directly before the current disc block.
	/// </summary>
	public static Mesh Clean_mesh (Mesh mesh_orig) {
		List<Vector3> vertices_copy = new List<Vector3>(mesh_orig.vertices);
		List<int> triangles_copy = new List<int>(mesh_orig.triangles);
		
		vertices_copy.RemoveRange (vertices_copy.Count - Circles_vertices.Count - 4, 4); 		//new_mesh
		triangles_copy.RemoveRange (triangles_copy.Count - Circles_triangles.Count - 12, 12);	//new_mesh
		// Disc vertices sat after the removed tail, so their indices drop by 4. For example, index
		// 104 becomes 100.
		for (int u = triangles_copy.Count - Circles_triangles.Count; u < triangles_copy.Count; u++)
			triangles_copy[u] -= 4;		//the circles' vertices moved down by the 4 removed
		
		
        // Every remaining index is below the old vertex count, so the triangles are valid against
        // the vertex array still assigned when they are set.
        mesh_orig.triangles = triangles_copy.ToArray ();					//new_mesh
        mesh_orig.vertices = vertices_copy.ToArray ();						//new_mesh
        mesh_orig.Optimize();
		return mesh_orig;
	}

	/// <summary>
	/// Copies the last six strip vertices before the disc block into a small standalone mesh. It
	/// then resets the shared lists to just those six, with no discs. After a non-end call these
	/// are the last real pair plus the 4 provisional vertices, so the next Draw_line without
	/// new_line removes the tail and continues from that pair.
	/// </summary>
	public static Mesh Get_last_points () {
		Mesh mesh = new Mesh();
		mesh.vertices = new [] {vertices[vertices.Count - Circles_vertices.Count-6],
			vertices[vertices.Count - Circles_vertices.Count-5],
			vertices[vertices.Count - Circles_vertices.Count-4],
			vertices[vertices.Count - Circles_vertices.Count-3],
			vertices[vertices.Count - Circles_vertices.Count-2],
			vertices[vertices.Count - Circles_vertices.Count-1]};
		mesh.uv = new[] {Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero ,Vector2.zero, Vector2.zero};
		mesh.triangles = new [] {0,2,1, 1,2,3, 1,4,3, 2,4,5};

		vertices.Clear();
		triangles.Clear();
		
		vertices.AddRange (mesh.vertices);
		triangles.AddRange (mesh.triangles);
		
		Circles_triangles.Clear();
		Circles_vertices.Clear();
		return mesh;
	}

	/// <summary>
	/// Uniform Catmull-Rom over Points. t in [0,1] is spread over Count - 3 segments, and each
	/// segment runs from its second to its third control point. For example, with 7 points and t =
	/// 0.6: 2.4 gives segment 2 with u = 0.4, using Points[2..5]. At t = 1 the segment index is
	/// clamped to the last one with u = 1, which returns Points[Count - 2].
	/// </summary>
	private static Vector3 CRInterp (float t) {
		int nbPoints = Points.Count-3;
		int currPt = Mathf.Min (Mathf.FloorToInt (t * nbPoints), nbPoints - 1);
		float u = t * nbPoints - currPt;
		
		Vector3 a = Points [currPt];
		Vector3 b = Points [currPt + 1];
		Vector3 c = Points [currPt + 2];
		Vector3 d = Points [currPt + 3];
		
		return 0.5f * (
			(-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b
		);
	}

	/// <summary>
	/// Cubic Bezier point, using the Bernstein weights (1-t)³, 3(1-t)²t, 3(1-t)t² and t³.
	/// </summary>
	private static Vector3 BezierInterp(float t, Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3) {
		float u = 1-t;
		float u2 = u*u;
		float u3 = u2*u;
		float t2 = t*t;
		float t3 = t2*t;
		return
			u3 * P0
				+ 3 *u2 * t * P1
			+ 3 *u * t2 * P2
			+ t3 * P3;
	}

	/// <summary>
	/// Normalized derivative of the same cubic. It gives the stroke direction at t, or zero if the
	/// derivative vanishes.
	/// </summary>
	private static Vector3 BezierInterpTangent(float t, Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3) {
		float u = 1-t;
		float u2 = u*u;
        float t2 = t*t;
		return (3*u2*(P1-P0) + 6*u*t*(P2-P1) + 3*t2*(P3-P2)).normalized;
	}

	private static float Hyperbola (float f) {
		return Mathf.Sqrt(f*f+1);
	}

	/// <summary>
	/// Builds a fresh stroke mesh along a chain of cubic Bezier segments. Pts[u..u+3] with u
	/// stepping by 3 form each segment, and neighbouring segments share an endpoint. Caps, side
	/// pairs and joint discs are built as in Draw_line, but from exact tangents.
	/// </summary>
	public static Mesh Draw_bezier (Vector3[] Pts, float radius = 0.1f) {
		circles_bezier.Clear();

		Circ_vertices_bezier.Clear();
		Circ_triangles_bezier.Clear();
		vertices_bezier.Clear();
		triangles_bezier.Clear();

		float i;
		// Vectors filled with -100 mark left_v and middle_v as empty until three samples have been
		// seen.
		Vector3 vertical, pos_t1, pos_t2, pos, left_v = Vector3.one*(-100), middle_v = Vector3.one *(-100), right_v = Vector3.one*(-100);
		int it=10;
		Vector3 t_up = Vector3.up;
		

		vertical = BezierInterpTangent (0, Pts [0], Pts [1], Pts [2], Pts [3]);
		pos_t1 = Pts [0] + Vector3.Cross (t_up, vertical) * radius;
		pos_t2 = Pts [0] - Vector3.Cross (t_up, vertical) * radius;

		for (int k = 1; k < it; k++) {
			i = Mathf.PI * (0.5F - (float)k / it);
			
			pos = Pts [0] - vertical * Mathf.Cos (i) * radius + (pos_t2 - Pts [0]) * Mathf.Sin (i);
			vertices_bezier.Add (pos);
			triangles_bezier.Add (vertices_bezier.Count);
			triangles_bezier.Add (vertices_bezier.Count - 1);
			triangles_bezier.Add (it - 1);										//new_mesh
		}
		triangles_bezier.Add (it);
		triangles_bezier.Add (it - 2);											//new_mesh
		triangles_bezier.Add (it - 1);										//new_mesh
		vertices_bezier.Add (pos_t2);														//new_mesh
		vertices_bezier.Add (pos_t1);

		for (int u = 0; u < Pts.Length-3; u+=3) {

			// Size of the control polygon: the root of the summed squared leg lengths.
			i = Mathf.Sqrt ((Pts [u+1] - Pts [u]).sqrMagnitude + (Pts [u+2] - Pts [u+1]).sqrMagnitude + (Pts [u+3] - Pts [u+2]).sqrMagnitude);

			// Samples per segment are ceil(30·sqrt(1/i² + 1)). For example, i = 1 gives 43, and
			// large segments approach 31, so shorter control polygons are sampled more densely.
			int iterator = Mathf.CeilToInt (30 * Hyperbola(1.0f/i));
			// k runs to iterator inclusive, so both segment endpoints are sampled. At a joint the
			// shared point is sampled twice.
			for (int k = 0; k <= iterator; k ++) {

				pos = BezierInterp ((float)k / iterator, Pts [u], Pts [u+1], Pts [u+2], Pts [u+3]);
				vertical = BezierInterpTangent ((float)k / iterator, Pts [u], Pts [u+1], Pts [u+2], Pts [u+3]);

				pos_t1 = pos + Vector3.Cross (t_up, vertical) * radius;
				pos_t2 = pos - Vector3.Cross (t_up, vertical) * radius;


				vertices_bezier.Add (pos_t2);
				vertices_bezier.Add (pos_t1);
				triangles_bezier.AddRange (Add_tris (vertices_bezier.Count, vertices_bezier));

				left_v = middle_v;
				middle_v = right_v;
				right_v = pos;
			
				// The last three samples are tracked. A bend sharper than 135 degrees at the
				// middle one gets a joint disc.
				if (left_v != Vector3.one * (-100) && Vector3.Angle (right_v - middle_v, left_v - middle_v) < 135)
					circles_bezier.Add (middle_v);
			}
		}
		
		int i_cap = vertices_bezier.Count;
		
		// The end cap fans around the last control point, using the tangent and pos_t2 from the
		// final sample.
		Vector3 last = Pts [Pts.Length-1];
		for (int k = 1; k < it; k++) {
			i = Mathf.PI * (0.5F - (float)k / it);
			
			pos = last + vertical * Mathf.Cos (i) * radius + (pos_t2 - last) * Mathf.Sin (i);
			vertices_bezier.Add (pos);
			triangles_bezier.Add (vertices_bezier.Count - 2);                         //new_mesh
			triangles_bezier.Add (vertices_bezier.Count - 1);                         //new_mesh
			triangles_bezier.Add (i_cap - 1);										//new_mesh
		}
		triangles_bezier.Add (i_cap - 2);											//new_mesh
		triangles_bezier.Add (i_cap);												//new_mesh
		triangles_bezier.Add (i_cap - 1);

		Mesh res_mesh = new Mesh();

		for (int u = 0; u < circles_bezier.Count; u++) {
			vertical = Vector3.forward;
			pos_t2 = circles_bezier [u] - Vector3.right * radius;
			
			int i_center = Circ_vertices_bezier.Count;
			
			Circ_vertices_bezier.Add (circles_bezier [u]);
			
			for (int k = 0; k < 20; k++) {
				i = 2.0f * Mathf.PI * k/20;
				pos = circles_bezier [u] - vertical * Mathf.Cos (i) * radius + (pos_t2 - circles_bezier [u]) * Mathf.Sin (i);
				
				Circ_vertices_bezier.Add (pos);
				
				if(k != 0) {
					Circ_triangles_bezier.Add (Circ_vertices_bezier.Count - 2);
					Circ_triangles_bezier.Add (Circ_vertices_bezier.Count - 1);
					Circ_triangles_bezier.Add (i_center);
				}
			}
			Circ_triangles_bezier.Add (Circ_vertices_bezier.Count - 1);
			Circ_triangles_bezier.Add (i_center+1);
			Circ_triangles_bezier.Add (i_center);
		}


		List<int> triangles_tmp = new List<int> (Circ_triangles_bezier.Count);
		for (int u = 0; u < Circ_triangles_bezier.Count; u++) {
			triangles_tmp.Add(Circ_triangles_bezier[u]+vertices_bezier.Count);
		}
		
		vertices_bezier.AddRange (Circ_vertices_bezier);
		triangles_bezier.AddRange (triangles_tmp);
		res_mesh.vertices = vertices_bezier.ToArray ();			//new_mesh
		res_mesh.triangles = triangles_bezier.ToArray ();		//new_mesh
		res_mesh.uv = new Vector2[0];

		return res_mesh;				//update visual
	}

	/// <summary>
	/// Flood-fills the region connected to pos whose RGB is within 0.1 of the seed colour,
	/// replacing it with col. If the seed is already within 0.05 of col, nothing happens. Alpha is
	/// ignored by the comparison.
	/// </summary>
	public static void Fill(Vector2 pos, Color col, Texture2D tex) {
		int x = Mathf.Clamp(Mathf.RoundToInt(pos.x), 0, tex.width - 1);
		int y = Mathf.Clamp(Mathf.RoundToInt(pos.y), 0, tex.height - 1);
		Color target_col = tex.GetPixel(x, y);
		if (Compare_color (target_col, col, 0.05f)) return;

		// The whole texture is read, and visited flags are created for every pixel, before the
		// fill starts.
		pixels = tex.GetPixels();
		pixels_check = new List<bool> ();
		for (int i = 0; i < pixels.Length; i++) {
			pixels_check.Add(false);
		}

		Fill_iter (x + y * tex.width, tex.width, target_col, col, 0.1f, tex);
	}

	/// <summary>
	/// Queue-based scanline fill over the flat pixel array. For each dequeued pixel it colours it,
	/// queues matching pixels above and below, then walks left and right along the row, colouring
	/// matches and queuing their vertical neighbours. Marking a pixel as checked when it is queued
	/// keeps it from being queued twice.
	/// </summary>
	private static void Fill_iter (int index, int tex_width, Color col_target, Color col_replacement, float tolerance, Texture2D tex) {

		int index_x;
		int index_y;
		Queue<int> queue = new Queue<int>();
		queue.Enqueue(index);
		while (queue.Count > 0) {
			index = queue.Dequeue();
			// Pixels already exactly the replacement colour are skipped.
			if (pixels[index] == col_replacement) continue;
			
			pixels[index] = col_replacement;
			pixels_check[index] = true;

			// +tex_width is the same column one row up, since the array runs row by row from the
			// bottom.
			if (index + tex_width < pixels.Length)
				if (!pixels_check[index + tex_width])
					if (Compare_color (pixels [index + tex_width], col_target, tolerance)) {
						queue.Enqueue (index + tex_width);
						pixels_check [index + tex_width] = true;
					}
			if (index - tex_width >= 0)
				if (!pixels_check[index - tex_width])
					if (Compare_color (pixels [index - tex_width], col_target, tolerance)) {
						queue.Enqueue (index - tex_width);
						pixels_check [index - tex_width] = true;
					}


			index_x = index;

			// Stops before column 0 wraps to the previous row. At that point (index_x - 1) % width
			// equals width - 1. For index 0 the C# remainder is -1, so the explicit bounds check
			// below ends the walk.
			while ((index_x - 1) % tex_width < tex_width - 1) {
				if (index_x - 1 < 0) break;
				if (Compare_color (pixels [index_x - 1], col_target, tolerance)) {
					index_x = index_x - 1;
					pixels [index_x] = col_replacement;
					pixels_check [index_x] = true;

					if (index_x + tex_width < pixels.Length)
						if (!pixels_check[index_x + tex_width])
							if (Compare_color (pixels [index_x + tex_width], col_target, tolerance)) {
								queue.Enqueue (index_x + tex_width);
								pixels_check [index_x + tex_width] = true;
							}
					if (index_x - tex_width >= 0)
						if (!pixels_check[index_x - tex_width])
							if (Compare_color (pixels [index_x - tex_width], col_target, tolerance)) {
								queue.Enqueue (index_x - tex_width);
								pixels_check [index_x - tex_width] = true;
							}
				}
				else break;
			}

			index_y = index;

			// Moves right, despite the name. It stops when the next index would be column 0 of the
			// next row.
			while ((index_y + 1) % tex_width > 0) {
				if (index_y + 1 >= pixels.Length) break;
				if (Compare_color (pixels [index_y + 1], col_target, tolerance)) {
					index_y = index_y + 1;
					pixels [index_y] = col_replacement;
					pixels_check [index_y] = true;

					if (index_y + tex_width < pixels.Length)
						if (!pixels_check[index_y + tex_width])
							if (Compare_color (pixels [index_y + tex_width], col_target, tolerance)) {
								queue.Enqueue (index_y + tex_width);
								pixels_check [index_y + tex_width] = true;
							}
					if (index_y - tex_width >= 0)
						if (!pixels_check[index_y - tex_width])
							if (Compare_color (pixels [index_y - tex_width], col_target, tolerance)) {
								queue.Enqueue (index_y - tex_width);
								pixels_check [index_y - tex_width] = true;
							}
				}
				else break;
			}
		}
		tex.SetPixels(pixels);
		tex.Apply (false);

	}

	/// <summary>
	/// Per-channel RGB check within ±tolerance, with alpha not compared. For example, with
	/// tolerance 0.1, red 0.55 matches 0.5 but 0.65 does not.
	/// </summary>
	private static bool Compare_color(Color c1, Color c2, float tolerance) {
		if (c1.r < c2.r - tolerance || c1.r > c2.r + tolerance) return false;
		if (c1.g < c2.g - tolerance || c1.g > c2.g + tolerance) return false;
		if (c1.b < c2.b - tolerance || c1.b > c2.b + tolerance) return false;
		return true;
	}

	/// <summary>
	/// Projects point onto the segment and clamps the projection to [0, length]. lineLength is 1
	/// for a unit direction and 0 for a zero-length segment, and in that case t is 0 so lineStart
	/// is returned.
	/// </summary>
	private static Vector2 Nearest_Point_Strict(Vector2 fullDirection, Vector2 lineDirection, Vector2 lineStart, Vector2 point) {
		float lineLength = Vector2.Dot (lineDirection, lineDirection);
		float t = lineLength > 0f ? Vector2.Dot (point - lineStart, lineDirection) / lineLength : 0f;
		return lineStart + Mathf.Clamp (t, 0f, fullDirection.magnitude) * lineDirection;
	}

	/// <summary>
	/// Smooth falloff: 360 raised to -(d/r)^2.5 - 0.01 and clamped to [0,1]. At d = 0 it is just
	/// under 1, and at d = r it is 360^-1.01.
	/// </summary>
	private static float Gauss_Falloff(float distance, float inRadius) {
		return Mathf.Clamp01(Mathf.Pow(360, -Mathf.Pow(distance / inRadius, 2.5f) - 0.01f));
	}

	/// <summary>
	/// 1 at distance 0, falling to 0 at inRadius, and negative beyond it. The callers skip pixels
	/// beyond the radius before calling.
	/// </summary>
	private static float Linear_Falloff(float distance, float inRadius) {
		return 1 - distance / inRadius;
	}

	/// <summary>
	/// Over an opaque pixel, moves the existing colour toward the brush colour by the weight
	/// (weight 0 keeps it). Over a fully transparent pixel, the brush colour is used with its alpha
	/// scaled by the weight, so soft edges fade in.
	/// </summary>
	private static Color Blend_color(Color c1, Color c2, float distance) {
		if (c2.a > 0) {
			c1 = Color.Lerp (c2, c1, distance);
		} else {
			c1 = new Color (c1.r, c1.g, c1.b, c1.a*Mathf.Clamp01(distance));
		}
		return c1;
	}
}
