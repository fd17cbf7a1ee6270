/// <summary>
/// A menu type that adds nothing beyond what PCMenu provides.
/// </summary>
public class PCSplash : PCMenu
{
}
