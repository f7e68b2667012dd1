/*
 * Builds a flat text mesh from a bitmap font. TryInit, called from Awake in edit mode too, ensures
 * a MeshFilter and MeshRenderer exist, reuses or creates the mesh, and reads per-character quads
 * from fontConfig. Setting text rebuilds the mesh with one quad per non-space character. Lines are
 * laid out downward, then shifted for horizontal and vertical alignment. The text setter relies on
 * TryInit having succeeded, since it uses the mesh and the loaded metrics.
 */
using System;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class Text2D : MonoBehaviour
{
	public enum eHorizontalAlignment
	{
		Left,
		Center,
		Right
	}

	public enum eVerticalAlignment
	{
		Top,
		Center,
		Bottom
	}

	public TextAsset fontConfig;
	public Material material;
	public float charSpacing;
	public float fontSize = 1.0f;

	public eHorizontalAlignment horizontalAlignment = eHorizontalAlignment.Center;
	public eVerticalAlignment verticalAlignment = eVerticalAlignment.Center;

	private Mesh mesh;
	private int firstChar, lastChar;

	/// <summary>
	/// A glyph quad in font units: four corner vertices relative to the pen position, plus their
	/// atlas UVs.
	/// </summary>
	private struct Char
	{
		public float width;
		public Vector2[] uvs;
		public Vector3[] vertices;
	}

	private Char[] chars;

	/// <summary>
	/// Expects a first line with the first and last character codes. Then comes one line per
	/// character whose fields 1 to 5 are x, y, width, height and vertical offset in texture pixels.
	/// A final line gives line size, line spacing, space size and border size.
	/// </summary>
	private void ReadConfig()
	{
		Texture texture = material.mainTexture;
		float textureWidth = texture.width;
		float textureHeight = texture.height;

		System.IO.StringReader reader = new System.IO.StringReader(fontConfig.text);

		//read general info
		string str = reader.ReadLine();
		string[] split = str.Split();

		firstChar = int.Parse(split[0]);
		lastChar = int.Parse(split[1]);

		//read char info

		float factor = fontSize / textureWidth;

		// There is one entry per code in the inclusive range, read in order. For example, 32..126
		// gives 95 entries.
		chars = new Char[lastChar - firstChar + 1];

		for (int i = 0; i < chars.Length; i++)
		{
			str = reader.ReadLine();
			split = str.Split();

			float charX = int.Parse(split[1]);
			float charY = int.Parse(split[2]);
			float charWidth = int.Parse(split[3]);
			float charHeight = int.Parse(split[4]);
			float charOy = int.Parse(split[5]);

			Char c = new Char();

			c.width = charWidth * factor;

			c.vertices = new Vector3[4] { new Vector3(0, charOy, 0),
			                              new Vector3(charWidth, charOy, 0),
			                              new Vector3(charWidth, charOy + charHeight, 0),
			                              new Vector3(0, charOy + charHeight, 0)};
			c.uvs = new Vector2[4] { new Vector2(charX, charY),
			                         new Vector2(charX + charWidth, charY),
			                         new Vector2(charX + charWidth, charY + charHeight),
			                         new Vector2(charX, charY + charHeight)};

			// factor turns pixels into font units, so a glyph as wide as the texture is fontSize
			// wide. The UVs are normalized to 0..1 by the texture size.
			for (int j = 0; j < 4; j++)
			{
				c.vertices[j] *= factor;
				c.uvs[j].x /= textureWidth;
				c.uvs[j].y /= textureHeight;
			}

			chars[i] = c;
		}

		//read extra info
		str = reader.ReadLine();
		split = str.Split();

		lineSize = int.Parse(split[0]) * factor;
		lineSpacing = int.Parse(split[1]) * factor;
		spaceSize = int.Parse(split[2]) * factor;
		borderSize = int.Parse(split[3]) * factor;
	}

	private float spaceSize;
	private float lineSpacing;
	private float borderSize;
	private float lineSize;

	private struct Line
	{
		public float width;
		public int lastVertex;

		public Line(float width_, int lastVertex_)
		{
			width = width_;
			lastVertex = lastVertex_;
		}
	}

	private void Awake()
	{
		TryInit();
	}

	private string text_;

	public string text
	{
		get
		{
			return text_;
		}
		set
		{
			SetText(value);
		}
	}

	private void SetText(string str)
	{
		// An unchanged string returns early, so the mesh is rebuilt only when the text changes.
		if (text_ == str) return;
		text_ = str;

		// The first pass counts lines and glyphs so the vertex arrays can be sized exactly. Spaces
		// and newlines get no quad.
		int lines = 1;
		int count = 0;
		for (int i = 0; i < text_.Length; i++)
		{
			char c0 = text_[i];
			if (c0 == '\n')
			{
				lines++;
			}
			else if (c0 != ' ')
			{
				count++;
			}
		}

		mesh.Clear();
		ArrayList linelist = new ArrayList();

		int vertexCount = count * 4;
		Vector3[] vertices = new Vector3[vertexCount];
		Vector2[] uvs = new Vector2[vertexCount];
		float lineX = 0;
		// The first baseline sits one line below zero. Bottom adds the full block height and
		// Center adds half of it. For example, 2 lines of size 1 with spacing 0.5 give height 2.5,
		// so Center starts at y = -1 + 1.25 = 0.25.
		float y = -lineSize;
		if (verticalAlignment != eVerticalAlignment.Top)
		{
			float factor = (verticalAlignment == Text2D.eVerticalAlignment.Center) ? 2 : 1;
			y += ((lineSize * lines + lineSpacing * (lines - 1)) / factor);
		}

		int idx = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == ' ')
			{
				lineX += spaceSize;
			}
			else if (c == '\n')
			{
				// Records the line's width and its last vertex index, so alignment shifts exactly
				// that line's vertices.
				linelist.Add(new Line(lineX, idx - 1));
				y -= lineSize + lineSpacing;
				lineX = 0;
			}
			else
			{
				// borderSize is taken off before and after each glyph, so the net advance is width
				// - 2*borderSize + charSpacing.
				lineX -= borderSize;
				int ic = System.Convert.ToInt32(c);
				// A character outside the range logs an error and stops after mesh.Clear. The mesh
				// is left empty while text_ already holds the new string.
				if (ic < firstChar || ic > lastChar)
				{
					Debug.LogError("Unknown sysmbol: " + c);
					return;
				}
				ic -= firstChar;

				Char ch = chars[ic];
				for (int j = 0; j < 4; ++j)
				{
					vertices[idx + j] = ch.vertices[j];
					vertices[idx + j].x += lineX;
					vertices[idx + j].y += y;
					uvs[idx + j] = ch.uvs[j];
				}

				idx += 4;
				lineX += ch.width - borderSize + charSpacing;
			}
		}
		// The last line has no newline after it, so it is recorded after the loop.
		linelist.Add(new Line(lineX, idx-1));

		if (horizontalAlignment != eHorizontalAlignment.Left)
		{
			int startVertex = 0;
			foreach(Line l in linelist)
			{
				// Right shifts by the full line width and Center by half. The width includes
				// trailing spaces and the last advance.
				float shift = l.width;
				if (horizontalAlignment == eHorizontalAlignment.Center)
					shift /= 2;

				for (int i = startVertex; i <= l.lastVertex; i++)
					vertices[i].x -= shift;

				startVertex = l.lastVertex+1;
			}
		}

		mesh.vertices = vertices;
		mesh.uv = uvs;

		int triangleCount = count * 6;
		int[] triangles = new int[triangleCount];
		for (int i = 0; i < count; ++i)
		{
			int idxv = i * 4;
			int idxt = i * 6;
			// Each quad gets two triangles, 0-2-1 and 2-0-3. The vertex order is bottom-left,
			// bottom-right, top-right, top-left.
			triangles[idxt + 0] = idxv + 0;
			triangles[idxt + 1] = idxv + 2;
			triangles[idxt + 2] = idxv + 1;
			triangles[idxt + 3] = idxv + 2;
			triangles[idxt + 4] = idxv + 0;
			triangles[idxt + 5] = idxv + 3;
		}
		mesh.triangles = triangles;
	}

	void TryInit()
	{
		if (fontConfig == null || material == null) return; // can't init

		if (!gameObject.GetComponent<MeshFilter>())
		{
			gameObject.AddComponent<MeshFilter>();
		}
		if (!gameObject.GetComponent<MeshRenderer>())
		{
		    gameObject.AddComponent<MeshRenderer>();
		}

		// An existing shared mesh is reused and rewritten in place rather than replaced.
		Mesh sharedMesh = GetComponent<MeshFilter>().sharedMesh;
		if (sharedMesh == null)
		{
			GetComponent<MeshFilter>().sharedMesh = mesh = new Mesh();
		}
		else 
		{
			mesh = sharedMesh;
		}

		renderer.material = material;

		ReadConfig();
	}

}
