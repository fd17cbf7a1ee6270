// Stands in for the Unify wiki's HSBColor: a colour as hue, saturation, brightness (0..1) and alpha, converted to and from RGB.
using UnityEngine;

[System.Serializable]
public struct HSBColor {
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a) {
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(float h, float s, float b) : this(h, s, b, 1f) {
	}

	public HSBColor(Color col) {
		HSBColor temp = FromColor(col);
		h = temp.h;
		s = temp.s;
		b = temp.b;
		a = temp.a;
	}

	public static HSBColor FromColor(Color color) {
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float delta = max - min;
		float hue = 0f;
		if (delta > 0f) {
			if (max == color.r) hue = (color.g - color.b) / delta;
			else if (max == color.g) hue = (color.b - color.r) / delta + 2f;
			else hue = (color.r - color.g) / delta + 4f;
			hue /= 6f;
			if (hue < 0f) hue += 1f;
		}
		return new HSBColor(hue, max > 0f ? delta / max : 0f, max, color.a);
	}

	public static Color ToColor(HSBColor hsb) {
		float v = Mathf.Clamp01(hsb.b);
		float sat = Mathf.Clamp01(hsb.s);
		if (sat <= 0f) return new Color(v, v, v, hsb.a);
		float hue = (hsb.h - Mathf.Floor(hsb.h)) * 6f;
		int sector = Mathf.FloorToInt(hue) % 6;
		float f = hue - Mathf.Floor(hue);
		float p = v * (1f - sat);
		float q = v * (1f - sat * f);
		float t = v * (1f - sat * (1f - f));
		switch (sector) {
			case 0: return new Color(v, t, p, hsb.a);
			case 1: return new Color(q, v, p, hsb.a);
			case 2: return new Color(p, v, t, hsb.a);
			case 3: return new Color(p, q, v, hsb.a);
			case 4: return new Color(t, p, v, hsb.a);
			default: return new Color(v, p, q, hsb.a);
		}
	}

	public Color ToColor() {
		return ToColor(this);
	}

	public override string ToString() {
		return "H:" + h + " S:" + s + " B:" + b;
	}
}
