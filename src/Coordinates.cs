// A cell's place on the grid (x across, y along), compared and hashed by value so it can key a Dictionary.
[System.Serializable]
public class Coordinates {
	public int x;
	public int y;

	public Coordinates(int _x, int _y) {
		x = _x;
		y = _y;
	}

	public override bool Equals(object obj) {
		Coordinates other = obj as Coordinates;
		if (other == null) {
			return false;
		}
		return x == other.x && y == other.y;
	}

	public override int GetHashCode() {
		return x * 73856093 ^ y * 19349663;
	}

	public static bool operator ==(Coordinates a, Coordinates b) {
		if (object.ReferenceEquals(a, b)) {
			return true;
		}
		if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null)) {
			return false;
		}
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Coordinates a, Coordinates b) {
		return !(a == b);
	}
}
