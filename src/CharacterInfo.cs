using UnityEngine;

// The soldier: names, looks, level and experience, stats and class. Its saved form is MetroSaveDataSquaddie (mSoldier.cs);
// PlayerValues builds it from that and writes it back.
[System.Serializable]
public class CharacterInfo {
	// 0..5 in the order SquadCreationPage.soldierString numbers the classes; Generic, Leader, Field and Leadership are the
	// names older screens test for the leader's class
	public enum EnumeratedSpec {FireteamLeader, WeaponsSergeant, Breacher, Medic, DirectAction, Intelligence, Generic, Leader, Field, Leadership};

	[System.Serializable]
	public class Stat {
		public int rating;
	}

	public string firstName;
	public string lastName;
	public int portrait;
	public int level = 1;
	public int funLevel;
	public int experience;	// what is gained past the current level
	public int skillPoints;
	public bool isDead;
	public int lifetimeKills;	// over every mission, as the save keeps them
	public int lifetimeAssists;
	public int lifetimeDamageTaken;
	public int lifetimeSpecialActions;

	public Stat health = new Stat();
	public Stat speed = new Stat();
	public Stat accuracy = new Stat();
	public Stat reaction = new Stat();
	public Stat evasion = new Stat();
	public Stat special = new Stat();

	public EnumeratedSpec enumeratedSpec;
	public string specialization;

	public int patchID = -1;
	public int patchID2 = -1;
	public int uniformColor = -1;
	public int vestColor = -1;
	public int helmetColor = -1;

	public Loadout loadout = new Loadout(true);
	public bool hasSecondSlot;

	// a new soldier has the stats a new squad's soldiers start with (MetroListDataSquad's defaults)
	public CharacterInfo(string first, string last) {
		firstName = first;
		lastName = last;
		health.rating = speed.rating = accuracy.rating = reaction.rating = evasion.rating = special.rating = 50;
	}

	public string FullName {
		get { return firstName + " " + lastName; }
	}

	public static string SpecNameFromInt(int spec) {
		return ((EnumeratedSpec)spec).ToString();
	}

	// how far experience past the level goes towards the next one (0 at level 30)
	public static float staticPercentage(int level, int experience) {
		if (level >= 30) {
			return 0f;
		}
		return Mathf.Clamp01((float)experience / Statistics.levelThreshold[level]);
	}

	public void setSpecialization(EnumeratedSpec spec) {
		enumeratedSpec = spec;
		specialization = LocStrings.strings[spec.ToString()];
	}

	// a class patch (2..7) makes the soldier act as that class
	public EnumeratedSpec myOverridenClass() {
		EnumeratedSpec spec;
		if (classOfPatch(patchID, out spec) || classOfPatch(patchID2, out spec)) {
			return spec;
		}
		return enumeratedSpec;
	}

	static bool classOfPatch(int patch, out EnumeratedSpec spec) {
		switch (patch) {
			case 2: spec = EnumeratedSpec.Breacher; return true;
			case 3: spec = EnumeratedSpec.DirectAction; return true;
			case 4: spec = EnumeratedSpec.FireteamLeader; return true;
			case 5: spec = EnumeratedSpec.Intelligence; return true;
			case 6: spec = EnumeratedSpec.Medic; return true;
			case 7: spec = EnumeratedSpec.WeaponsSergeant; return true;
		}
		spec = EnumeratedSpec.FireteamLeader;
		return false;
	}

	public string mySpecializationString() {
		return LocStrings.strings[myOverridenClass().ToString()];
	}

	public float percentageTowardsNextLevel() {
		return staticPercentage(level, experience);
	}

	// the part of the current level's bar that this much experience fills
	public float percentageGainedFromExp(int exp) {
		return staticPercentage(level, exp);
	}

	public CharacterInfo Copy() {
		CharacterInfo c = (CharacterInfo)MemberwiseClone();
		c.health = new Stat();
		c.health.rating = health.rating;
		c.speed = new Stat();
		c.speed.rating = speed.rating;
		c.accuracy = new Stat();
		c.accuracy.rating = accuracy.rating;
		c.reaction = new Stat();
		c.reaction.rating = reaction.rating;
		c.evasion = new Stat();
		c.evasion.rating = evasion.rating;
		c.special = new Stat();
		c.special.rating = special.rating;
		c.loadout = loadout.Copy();
		return c;
	}

	public EquipmentPiece getGun() {
		return loadout.getGun();
	}

	public EquipmentPiece getGrip() {
		return loadout.gripId == string.Empty ? null : loadout.getGrip();	// a part the gun lacks
	}

	public EquipmentPiece getMagazine() {
		return loadout.getMagazine();
	}

	public EquipmentPiece getMuzzle() {
		return loadout.getMuzzle();
	}

	public EquipmentPiece getOptics() {
		return loadout.getOptics();
	}

	public EquipmentPiece getRailSystem() {
		return loadout.getRailSystem();
	}

	public EquipmentPiece getSideRail() {
		return loadout.sideRailId == string.Empty ? null : loadout.getSideRail();	// a part the gun lacks
	}

	public EquipmentPiece getStock() {
		return loadout.getStock();
	}

	public EquipmentPiece getTrigger() {
		return loadout.getTrigger();
	}

	public EquipmentPiece getUpperRail() {
		return loadout.upperRailId == string.Empty ? null : loadout.getUpperRail();	// a part the gun lacks
	}

	public void swapGrip(string id) {
		loadout.swapGrip(id);
	}

	public void swapMagazine(string id) {
		loadout.swapMagazine(id);
	}

	public void swapMuzzle(string id) {
		loadout.swapMuzzle(id);
	}

	public void swapOptics(string id) {
		loadout.swapOptics(id);
	}

	public void swapRailSystem(string id) {
		loadout.swapRailSystem(id);
	}

	public void swapSideRail(string id) {
		loadout.swapSideRail(id);
	}

	public void swapStock(string id) {
		loadout.swapStock(id);
	}

	public void swapTrigger(string id) {
		loadout.swapTrigger(id);
	}

	public void swapUpperRail(string id) {
		loadout.swapUpperRail(id);
	}
}
