/// <summary>
/// Which buttons a message box offers: both, OK only, Cancel only.
/// </summary>
public enum MetroMsg {OKCancel, OKOnly, CancelOnly};
