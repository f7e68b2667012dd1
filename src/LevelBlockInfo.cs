using UnityEngine;

/// <summary>
/// Road block whose path is parameterised by distance travelled; call Init before any GetPosition
/// or GetNormal.
/// </summary>
public class LevelBlockInfo : MonoBehaviour {
	public float[] offsets;
	public float endOffset;
	
	public Vector3[] path;
	public Vector3[] normals;
	
	public Matrix4x4 matStartInverse;
	public Matrix4x4 matEnd;
	public bool leftTurn;
	
	/// <summary>
	/// Returns the segment whose start offset is at or below the given offset; an offset equal to
	/// endOffset falls in the last segment.
	/// </summary>
	private int GetIndex(float offset) {
		if(offset < 0 || offset > endOffset) {
			Debug.LogError("Invalid offset: " + offset);
		}

		for(int i=1; i<offsets.Length; ++i) {
			if(offset < offsets[i] || i == offsets.Length-1) return i-1;
		}
		Debug.LogError("Failed to find offset: " + offset);
		return 0;
	}
	
	/// <summary>
	/// Catmull-Rom spline through y1 and y2, with y0 and y3 shaping the tangents; mu 0 returns y1
	/// and mu 1 returns y2.
	/// </summary>
	private static Vector3 CubicInterpolate(Vector3 y0, Vector3 y1, Vector3 y2, Vector3 y3, float mu) {
		float mu2 = mu*mu;
		
		Vector3 a0 = -0.5f*y0 + 1.5f*y1 - 1.5f*y2 + 0.5f*y3;
		Vector3 a1 = y0 - 2.5f*y1 + 2*y2 - 0.5f*y3;
		Vector3 a2 = -0.5f*y0 + 0.5f*y2;
		Vector3 a3 = y1;

		return a0*mu*mu2 + a1*mu2 + a2*mu + a3;
	}
	
	public Vector3 GetPosition(float offset) {
		int i0 = GetIndex(offset);
		
		Vector3 p = path[i0];
		Vector3 n = path[i0+1];
		
		// At either end a neighbour is mirrored, so for p=(0,0,0), n=(1,0,0) the missing previous
		// point becomes (-1,0,0).
		Vector3 ph = i0 > 0 ? path[i0-1] : p*2 - n;
		Vector3 nh = i0+2 < path.Length ? path[i0+2] : n*2 - p;
		
		// Fraction of the way along the segment, 0 at its start and approaching 1 at its end.
		float alpha = (offset - offsets[i0]) / (offsets[i0+1]-offsets[i0]);
		
		return CubicInterpolate(ph, p, n, nh, alpha);
	}

	public Vector3 GetNormal(float offset) {
		int i0 = GetIndex(offset);
		
		return Vector3.Lerp(normals[i0], normals[i0+1], (offset - offsets[i0]) / (offsets[i0+1]-offsets[i0]));
	}

	public void Init() {
		Vector3 startPos, endPos;
		ExtractPath.FindPath(gameObject, out path, out normals, out startPos, out endPos);
		// FindPath answers in world space; the block keeps its data in its own space, so that it
		// is the same wherever the block stands.
		Matrix4x4 worldToLocal = transform.localToWorldMatrix.inverse;
		Quaternion worldToLocalRotation = Quaternion.Inverse(transform.rotation);
		for(int i=0; i<path.Length; ++i) {
			path[i] = worldToLocal.MultiplyPoint3x4(path[i]);
			normals[i] = worldToLocalRotation * normals[i];
		}
		startPos = worldToLocalRotation * startPos;
		endPos = worldToLocalRotation * endPos;
		
		// path needs at least two points for the segment lookups.
		int pathLength = path.Length;
		
		Vector3 matStartPos = path[0];
		Vector3 matEndPos = path[pathLength-1];
		
		Vector3 matStartDev = normals[0];
		Vector3 matEndDev = normals[pathLength-1];
		
		matStartInverse = new Matrix4x4();
		matStartInverse.SetTRS(matStartPos, Quaternion.LookRotation(-Vector3.Cross(startPos, matStartDev), -matStartDev), Vector3.one);
		// Stored inverted so it maps world space into the frame of the block start.
		matStartInverse = matStartInverse.inverse;
		
		matEnd = new Matrix4x4();
		Vector3 turnNormal = -Vector3.Cross(endPos, matEndDev);
		matEnd.SetTRS(matEndPos, Quaternion.LookRotation(turnNormal, -matEndDev), Vector3.one);
		// Taken from the turn direction at the end of the block.
		leftTurn = turnNormal.x > 0;
		
		// Offsets are the sum of movement distances from the start
		offsets = new float[path.Length];
		float currentOffset = 0.0f;
		for(int i=0; i<offsets.Length; ++i) {
			offsets[i] = currentOffset;
			if(i+1 < offsets.Length) {
				currentOffset += (path[i+1] - path[i]).magnitude;
			}
		}
		// Total path length, the largest offset GetIndex accepts.
		endOffset = currentOffset;
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
