// SURFACE: declared from its callers; the behaviour is still to be written.
using UnityEngine;

public class CharacterInfo {
	public enum EnumeratedSpec {FireteamLeader, WeaponsSergeant, Breacher, Intelligence, DirectAction, Medic, Generic, Leader, Field, Leadership};

	[System.Serializable]
	public class Stat {
		public int rating;
	}

	public string firstName;
	public string lastName;
	public int portrait;
	public int level;
	public int funLevel;
	public int experience;
	public int skillPoints;
	public bool isDead;

	public Stat health = new Stat();
	public Stat speed = new Stat();
	public Stat accuracy = new Stat();
	public Stat reaction = new Stat();
	public Stat evasion = new Stat();
	public Stat special = new Stat();

	public EnumeratedSpec enumeratedSpec;
	public string specialization;

	public int patchID;
	public int patchID2;
	public int uniformColor;
	public int vestColor;
	public int helmetColor;

	public Loadout loadout;
	public bool hasSecondSlot;

	public CharacterInfo(string first, string last) {
	}

	public string FullName {
		get { return null; }
	}

	public static string SpecNameFromInt(int spec) {
		return null;
	}

	public static float staticPercentage(int level, int experience) {
		return 0f;
	}

	public void setSpecialization(EnumeratedSpec spec) {
	}

	public EnumeratedSpec myOverridenClass() {
		return default(EnumeratedSpec);
	}

	public string mySpecializationString() {
		return null;
	}

	public float percentageTowardsNextLevel() {
		return 0f;
	}

	public float percentageGainedFromExp(int exp) {
		return 0f;
	}

	public CharacterInfo Copy() {
		return null;
	}

	public EquipmentPiece getGun() {
		return null;
	}

	public EquipmentPiece getGrip() {
		return null;
	}

	public EquipmentPiece getMagazine() {
		return null;
	}

	public EquipmentPiece getMuzzle() {
		return null;
	}

	public EquipmentPiece getOptics() {
		return null;
	}

	public EquipmentPiece getRailSystem() {
		return null;
	}

	public EquipmentPiece getSideRail() {
		return null;
	}

	public EquipmentPiece getStock() {
		return null;
	}

	public EquipmentPiece getTrigger() {
		return null;
	}

	public EquipmentPiece getUpperRail() {
		return null;
	}

	public void swapGrip(string id) {
	}

	public void swapMuzzle(string id) {
	}

	public void swapOptics(string id) {
	}

	public void swapRailSystem(string id) {
	}

	public void swapSideRail(string id) {
	}

	public void swapStock(string id) {
	}

	public void swapTrigger(string id) {
	}
}
