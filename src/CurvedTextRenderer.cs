/*
 * Builds a mesh of textured quads, one per character of text, laid around a circle, and rebuilds
 * it in Update only when the text changes. Start must run first, as it gives the MeshFilter the
 * mesh that Update clears and refills. Each glyph sits one angle step further round, and
 * spiralAmount further out, than the glyph before it.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CurvedTextRenderer : MonoBehaviour
{
	public UIFont font;

	public string text;


	public Vector2 fontImageSize;

	public float characterHeight;

	public float innerCircleRadius;

	public float minStepOffset;

	public float spiralAmount;


	public float angleStep = 2f;

	public float offsetStepMultiplier = 3f;

	private MeshFilter filter;

	private MeshRenderer renderer;

	/// <summary>
	/// Update rebuilds only when text differs from this copy; an empty text keeps the previous
	/// mesh.
	/// </summary>
	private string lastText = "FFFFFFFFF";

	public int alphaColor;

	// Use this for initialization
	private void Start()
	{
		filter = GetComponent<MeshFilter>();
		filter.sharedMesh = new Mesh();

	}

	// Update is called once per frame
	private void Update()
	{
		if (text.Length == 0 || text == lastText)
		{
			return;
		}
		lastText = text;

		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> triangles = new List<int>();
		float totalWidth = 0f;
		float angle = 0f;
		float spiralOffset = 0f;
		float step = 0f;
		for (int i = 0; i < text.Length; i++)
		{
			BMGlyph bmGlyph = font.bmFont.GetGlyph((int)text[i]);
			// Quad size is the glyph's share of the atlas times characterHeight: with a 256-pixel
			// atlas, a 32-pixel-tall glyph and characterHeight 8, the quad is 1 unit tall.
			Rect rect = NormalizedGlyph(bmGlyph);
			Vector3 bottomLeft = new Vector3(rect.width * (float)characterHeight * -0.5f, 0f, 0f);
			Vector3 topLeft = new Vector3(rect.width * (float)characterHeight * -0.5f, rect.height * (float)characterHeight * 1f, 0f);
			Vector3 topRight = new Vector3(rect.width * (float)characterHeight * 0.5f, rect.height * (float)characterHeight * 1f, 0f);
			Vector3 bottomRight = new Vector3(rect.width * (float)characterHeight * 0.5f, 0f, 0f);

			Vector3 rotatePoint = bottomLeft + bottomRight;
			rotatePoint *= 0.5f;
			bottomLeft = RotatePoint(bottomLeft, rotatePoint, angle, (float)innerCircleRadius + spiralOffset);
			topLeft = RotatePoint(topLeft, rotatePoint, angle, (float)innerCircleRadius + spiralOffset);
			topRight = RotatePoint(topRight, rotatePoint, angle, (float)innerCircleRadius + spiralOffset);
			bottomRight = RotatePoint(bottomRight, rotatePoint, angle, (float)innerCircleRadius + spiralOffset);
			vertices.Add(bottomLeft);
			vertices.Add(topLeft);
			vertices.Add(topRight);
			vertices.Add(bottomRight);
			totalWidth += rect.width * (float)characterHeight + (float)bmGlyph.offsetX / fontImageSize.x;
			uvs.Add(new Vector2(rect.x, rect.y));
			uvs.Add(new Vector2(rect.x, rect.y + rect.height));
			uvs.Add(new Vector2(rect.x + rect.width, rect.y + rect.height));
			uvs.Add(new Vector2(rect.x + rect.width, rect.y));
			triangles.Add(i * 4);
			triangles.Add(i * 4 + 1);
			triangles.Add(i * 4 + 2);
			triangles.Add(i * 4);
			triangles.Add(i * 4 + 2);
			triangles.Add(i * 4 + 3);
			// Angles are in degrees; the step grows with the glyph's width but never drops below
			// minStepOffset.
			step = Mathf.Max(offsetStepMultiplier * (rect.width * (float)characterHeight + (float)bmGlyph.offsetX / fontImageSize.x), minStepOffset);
			angle -= step;
			spiralOffset += spiralAmount;
		}
		// The result is angle / 2 + step / 2: with three glyphs each stepping 10, angle ends at
		// -30 and the object turns by -10, the angle of the middle glyph.
		transform.localEulerAngles = new Vector3(0f, 0f, angle - angle * 0.5f + step * 0.5f);
		Color32[] colors = new Color32[vertices.Count];
		for (int j = 0; j < colors.Length; j++)
		{
			colors[j] = new Color32(byte.MaxValue,byte.MaxValue,byte.MaxValue, (byte)alphaColor);
		}
		// Clearing first lets a shorter vertex array replace a longer one without the old triangle
		// indices pointing past its end.
		filter.sharedMesh.Clear();
		filter.sharedMesh.vertices = vertices.ToArray();
		filter.sharedMesh.uv = uvs.ToArray();
		filter.sharedMesh.triangles = triangles.ToArray();
		filter.sharedMesh.colors32 = colors;
	}



	/// <summary>
	/// Shifts the point to the circle position at angle degrees, (-r·sin, -r·cos), then turns it by
	/// -angle degrees about the shifted pivot; at angle 0 and radius 10 the quad stands upright 10
	/// units below the origin.
	/// </summary>
	private Vector3 RotatePoint(Vector3 vec, Vector3 rotatePoint, float angle, float radius)
	{
		Vector3 a = new Vector3(Mathf.Sin(angle * 0.017453292f) * -radius, Mathf.Cos(angle * 0.017453292f) * -radius, 0f);
		vec += a;
		rotatePoint += a;
		float sin = Mathf.Sin(-angle * 0.017453292f);
		float cos = Mathf.Cos(-angle * 0.017453292f);
		vec.x -= rotatePoint.x;
		vec.y -= rotatePoint.y;
		float x = vec.x * cos - vec.y * sin;
		float y = vec.x * sin + vec.y * cos;
		vec.x = x + rotatePoint.x;
		vec.y = y + rotatePoint.y;
		return vec;
	}

	/// <summary>
	/// Font rows count from the top and UVs from the bottom, hence the flip: in a 256-pixel atlas,
	/// a glyph at y 0 with height 32 gets UV y 0.875 and height 0.125.
	/// </summary>
	private Rect NormalizedGlyph(BMGlyph glyph)
	{
		return new Rect
		{
			x = (float)glyph.x / fontImageSize.x,
			y = 1f - (float)glyph.y / fontImageSize.y - (float)glyph.height / fontImageSize.y,
			width = (float)glyph.width / fontImageSize.x,
			height = (float)glyph.height / fontImageSize.y
		};
	}
}
