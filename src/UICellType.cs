/// <summary>
/// These are the two marker kinds that UIGridParticles.Set colours differently.
/// </summary>
public enum UICellType {AllowedMoveCell, AllowedViewCell};
