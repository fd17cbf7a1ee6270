/// <summary>
/// Which buttons a popup offers: both, OK alone, or Cancel alone.
/// </summary>
public enum PCPopupStyle {OKCancel, OKOnly, CancelOnly};
