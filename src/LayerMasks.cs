/// <summary>
/// Holds Unity layer bitmasks, where 1 &lt;&lt; n selects layer n and combined masks OR those bits
/// together: allGrid covers layers 8 and 12, for example. allSolidObjects inverts layer 8, so it
/// matches every other layer.
/// </summary>
public class LayerMasks {
	public static int onlyPassableGrid=1 << 8;
	public static int onlyImpassableGrid=1 << 12;
		
	public static int environment=1 << 9;
	public static int environmentAndObstructions=(1 << 9) | (1 << 13);
	public static int environmentAndObstructionsAndImpassable=(1 << 9) | (1 << 13) | (1 << 12);
	public static int friendlyCharacters=1 << 10;
	public static int enemyCharacters=1 << 11;

	public static int allGrid=(1 << 8) | (1 << 12);
	public static int enemyOrPassableGrid=(1 << 11) | (1 << 8);
	public static int friendlyOrPassableGrid=(1 << 10) | (1 << 8);
	
	public static int allCharactersAllGrid=(1 << 10) | (1 << 11) | (1 << 8) | (1 << 12);
	public static int allSolidObjects=~(1 << 8);
	public static int enemyTargets=1 << 14;
	public static int roomOverheads=1 << 16;
}
