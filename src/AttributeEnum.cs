/// <summary>
/// Names the six soldier attributes, matching the six rated stats in CharacterInfo.
/// </summary>
public enum AttributeEnum {speed, accuracy, evasion, health, reaction, special};
