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

		List<Vector3> list = new List<Vector3>();
		List<Vector2> list2 = new List<Vector2>();
		List<int> list3 = new List<int>();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		for (int i = 0; i < text.Length; i++)
		{
			BMGlyph bmGlyph = font.bmFont.GetGlyph((int)text[i]);
			Rect rect = NormalizedGlyph(bmGlyph);
			Vector3 vector = new Vector3(rect.width * (float)characterHeight * -0.5f, 0f, 0f);
			Vector3 vector2 = new Vector3(rect.width * (float)characterHeight * -0.5f, rect.height * (float)characterHeight * 1f, 0f);
			Vector3 vector3 = new Vector3(rect.width * (float)characterHeight * 0.5f, rect.height * (float)characterHeight * 1f, 0f);
			Vector3 vector4 = new Vector3(rect.width * (float)characterHeight * 0.5f, 0f, 0f);

			Vector3 rotatePoint = vector + vector4;
			rotatePoint *= 0.5f;
			vector = RotatePoint(vector, rotatePoint, num2, (float)innerCircleRadius + num3);
			vector2 = RotatePoint(vector2, rotatePoint, num2, (float)innerCircleRadius + num3);
			vector3 = RotatePoint(vector3, rotatePoint, num2, (float)innerCircleRadius + num3);
			vector4 = RotatePoint(vector4, rotatePoint, num2, (float)innerCircleRadius + num3);
			list.Add(vector);
			list.Add(vector2);
			list.Add(vector3);
			list.Add(vector4);
			num += rect.width * (float)characterHeight + (float)bmGlyph.offsetX / fontImageSize.x;
			list2.Add(new Vector2(rect.x, rect.y));
			list2.Add(new Vector2(rect.x, rect.y + rect.height));
			list2.Add(new Vector2(rect.x + rect.width, rect.y + rect.height));
			list2.Add(new Vector2(rect.x + rect.width, rect.y));
			list3.Add(i * 4);
			list3.Add(i * 4 + 1);
			list3.Add(i * 4 + 2);
			list3.Add(i * 4);
			list3.Add(i * 4 + 2);
			list3.Add(i * 4 + 3);
			num4 = Mathf.Max(offsetStepMultiplier * (rect.width * (float)characterHeight + (float)bmGlyph.offsetX / fontImageSize.x), minStepOffset);
			num2 -= num4;
			num3 += spiralAmount;
		}
		transform.localEulerAngles = new Vector3(0f, 0f, num2 - num2 * 0.5f + num4 * 0.5f);
		Color32[] array = new Color32[list.Count];
		for (int j = 0; j < array.Length; j++)
		{
			array[j] = new Color32(byte.MaxValue,byte.MaxValue,byte.MaxValue, (byte)alphaColor);
		}
		filter.sharedMesh.Clear();
		filter.sharedMesh.vertices = list.ToArray();
		filter.sharedMesh.uv = list2.ToArray();
		filter.sharedMesh.triangles = list3.ToArray();
		filter.sharedMesh.colors32 = array;
	}



	private Vector3 RotatePoint(Vector3 vec, Vector3 rotatePoint, float angle, float radius)
	{
		Vector3 a = new Vector3(Mathf.Sin(angle * 0.017453292f) * -radius, Mathf.Cos(angle * 0.017453292f) * -radius, 0f);
		vec += a;
		rotatePoint += a;
		float num = Mathf.Sin(-angle * 0.017453292f);
		float num2 = Mathf.Cos(-angle * 0.017453292f);
		vec.x -= rotatePoint.x;
		vec.y -= rotatePoint.y;
		float x = vec.x * num2 - vec.y * num;
		float y = vec.x * num + vec.y * num2;
		vec.x = x + rotatePoint.x;
		vec.y = y + rotatePoint.y;
		return vec;
	}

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
