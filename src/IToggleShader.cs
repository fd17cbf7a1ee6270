/// <summary>
/// Lets a shader effect be switched on or off by a flag.
/// </summary>
public interface IToggleShader {
	void ToggleEnabled(bool aEnable);
}
