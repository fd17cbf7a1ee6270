// The MetroData object that the menu scenes (and the levels that read the profile) hold: the catalogue of items, squads
// and missions as GameObjects with MetroListData* components, one child a category, as it lived in the scenes.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the catalogue in code and prepares the prefabs its items load. Build has to run before
/// Equipment, because Equipment finds the categories under data.transform by name, and GunPrefab
/// copies stats from the weapons Build made.
/// </summary>
public static class Catalogue
{
	/// <summary>
	/// "Office" is used as the missions category name, as each mission's location string, and (in
	/// the menus) as the prefix of the missions tab and map dot. All of these uses have to share
	/// this one constant.
	/// </summary>
	public const string missionList = "Office";

	// builds it inactive and wakes it whole, so each MetroListData finds its items when it wakes
	public static MetroData Build()
	{
		GameObject root = new GameObject("MetroData");
		// The root stays inactive while every child and component below is added; the only
		// activation is at the end of Build.
		root.SetActive(false);
		MetroData data = root.AddComponent<MetroData>();

		// damage in hit points a shot, as Shot deals it and the marketplace's bar reads it (25 to 165)
		Transform guns = List(root, "Guns");
		// After the gun type come accuracy, noise, damage and fire delay. For example, the MP5 has
		// accuracy 55, noise 0.4, 32 damage a shot and 0.1 between shots.
		Weapon(guns, "Prefab_SOPMOD", 0, Gun.gunType.assault, 60, 0.6f, 40f, 0.15f, true);
		Weapon(guns, "Prefab_MP5", 800, Gun.gunType.assault, 55, 0.4f, 32f, 0.1f, true);
		Weapon(guns, "Prefab_M870", 1200, Gun.gunType.shotgun, 45, 0.9f, 100f, 0.9f, false);
		// These two guns stay in the Guns list but are flagged hiddenFromMarketplace, which
		// MetroUI's MapDot also checks on missions.
		Weapon(guns, "Prefab_Mk16_Desert_Raider", 2500, Gun.gunType.assault, 70, 0.7f, 48f, 0.17f, true).hiddenFromMarketplace = true;
		Weapon(guns, "Prefab_Mk18_Jungle_Warfare", 2500, Gun.gunType.assault, 68, 0.6f, 44f, 0.14f, true).hiddenFromMarketplace = true;

		Transform attachments = List(root, "Attachments");
		Attachment(attachments, "attSuppressor", 300, MetroListDataAttachment.AttachmentType.Suppressor, "Prefab_Suppressor");
		Attachment(attachments, "attRedDot", 250, MetroListDataAttachment.AttachmentType.Optic, "Prefab_RedDot").starsRequired = 1;	// unlocked by the missions' stars
		Attachment(attachments, "attForegrip", 150, MetroListDataAttachment.AttachmentType.Grip, "Prefab_Foregrip");
		// The laser needs 3 stars, against the red dot's 1.
		Attachment(attachments, "attLaser", 200, MetroListDataAttachment.AttachmentType.IRDevice, "Prefab_Laser").starsRequired = 3;

		Transform consumables = List(root, "Consumables");
		Item<MetroListDataItem>(consumables, "conGenericFragGrenade", 50, MetroListDataItem.ItemAtlas.consumables);
		Item<MetroListDataItem>(consumables, "conGenericFlashGrenade", 40, MetroListDataItem.ItemAtlas.consumables);
		Item<MetroListDataItem>(consumables, "conGenericMedpack", 60, MetroListDataItem.ItemAtlas.consumables);
		Item<MetroListDataItem>(consumables, "conUAV", 250, MetroListDataItem.ItemAtlas.consumables).globalConsumable = true;	// bought in the marketplace for a mission's UAV
		Item<MetroListDataItem>(consumables, "conBreachCharge", 100, MetroListDataItem.ItemAtlas.consumables).globalConsumable = true;	// the squad's, used up on a door's BREACH
		Item<MetroListDataItem>(consumables, "conLockpick", 50, MetroListDataItem.ItemAtlas.consumables).globalConsumable = true;	// and on its PICK

		Transform uniforms = List(root, "GearUniforms");
		Gear(uniforms, "Prefab_Uniform_Multicam", 0, MetroListDataGear.GearType.Uniform);
		Gear(uniforms, "Prefab_Uniform_Desert", 300, MetroListDataGear.GearType.Uniform);
		Transform vests = List(root, "GearVests");
		// Vests, helmets and facegear each start with a free "None" entry; MetroUI's FillResources
		// loads no prefab for gear with that name.
		Gear(vests, "None", 0, MetroListDataGear.GearType.Vest);
		Gear(vests, "Prefab_Vest_Plate", 0, MetroListDataGear.GearType.Vest);
		Gear(vests, "Prefab_Vest_SAS", 400, MetroListDataGear.GearType.Vest).starsRequired = 2;
		Transform helmets = List(root, "GearHelmets");
		Gear(helmets, "None", 0, MetroListDataGear.GearType.Helmet);
		Gear(helmets, "Prefab_Helmet_Ops", 0, MetroListDataGear.GearType.Helmet);
		Gear(helmets, "Prefab_Helmet_Boonie", 200, MetroListDataGear.GearType.Helmet);
		Transform facegear = List(root, "GearFacegear");
		Gear(facegear, "None", 0, MetroListDataGear.GearType.Facegear);
		Gear(facegear, "Prefab_Facegear_Goggles", 150, MetroListDataGear.GearType.Facegear);

		Transform patches = List(root, "Patches");
		Item<MetroListDataItem>(patches, "FlagPatch", 100, MetroListDataItem.ItemAtlas.patches).patchID = 1;
		// Two patch entries share patchID 2: one is the store's entry with iapId set and cost 0,
		// and the other is gated by iapLock on the same id.
		MetroListDataItem breacher = Item<MetroListDataItem>(patches, "BreacherPatchIAP", 0, MetroListDataItem.ItemAtlas.patches);
		breacher.patchID = 2;
		breacher.iapId = "Breacher_Patch";	// bought in the store
		breacher.multiPurchase = false;
		breacher.associatedIAPCard = "Breacher_Patch";	// the store's card offers it until it is bought
		MetroListDataItem breacherOwned = Item<MetroListDataItem>(patches, "BreacherPatch", 0, MetroListDataItem.ItemAtlas.patches);
		breacherOwned.patchID = 2;
		breacherOwned.iapLock = "Breacher_Patch";	// shown once bought

		Transform squads = List(root, "Squads");
		// Index 0 of both arrays is never read, because the loop runs from 1 to 8; Squad1 takes
		// flags[1] and factions[1].
		string[] flags = { "", "usa", "usa", "usa", "canada", "uk", "germany", "russia", "frozenSynapse" };
		string[] factions = { "", "Navy SEALs", "Army Special Forces", "Army Rangers", "JTF2", "SAS", "KSK", "Spetsnaz", "Petrov's Shard" };
		for (int i = 1; i <= 8; i++) {
			// Squads 1 to 4 are free and squads 5 to 8 cost 1500 silver each.
			MetroListDataSquad squad = Item<MetroListDataSquad>(squads, "Squad" + i, i <= 4 ? 0 : 1500, MetroListDataItem.ItemAtlas.none);
			// a squad's name is the faction it shows (MetroListData sorts squads by their objects' names instead)
			squad.name = factions[i];
			squad.description = factions[i] + ": four operators, ready to breach.";
			squad.squadIndex = i;
			squad.multiPurchase = false;
			squad.icon = "BC_Sprites_flag_" + flags[i];
			squad.defaultGun = "Prefab_SOPMOD";
			squad.defaultUniform = "Prefab_Uniform_Multicam";
			// Only Squad5 starts with the Prefab_Vest_SAS vest; every other squad gets the plate
			// vest.
			squad.defaultVest = i == 5 ? "Prefab_Vest_SAS" : "Prefab_Vest_Plate";
			squad.defaultHelmet = "Prefab_Helmet_Ops";
			// Only Squad8 gets isFrozenSynapse and a store card id.
			squad.isFrozenSynapse = i == 8;
			squad.associatedIAPCard = i == 8 ? "Frozen_Synapse_Squad" : string.Empty;	// the store's card sells it
		}

		// The Premium list is created with no items.
		List(root, "Premium");

		Transform missions = List(root, missionList);
		// Each mission gets five difficultyUnlocks values, one for each of the five difficulty
		// cards MetroUI's mission panel makes. The first mission's values are all zero.
		MetroListDataMission first = Mission(missions, "OfficeMission1", "SCN_OFF_BLD_01", GameManager.GameMode.TerroristHunt, new int[] { 0, 0, 0, 0, 0 },
			"Gunmen hold the office floor. Breach the front door, clear the lobby and the office, and leave none standing.");
		MetroListDataMission second = Mission(missions, "OfficeMission2", "SCN_OFF_BLD_01", GameManager.GameMode.BombDefusal, new int[] { 1, 2, 4, 6, 8 },
			"A bomb is set in the office. Breach, reach it and defuse it before it goes off, and hold against the waves that come for it.");
		MetroListDataMission third = Mission(missions, "OfficeMission3", "SCN_OFF_BLD_01", GameManager.GameMode.Extraction, new int[] { 2, 4, 6, 8, 10 },
			"The squad is cut off at the back of the office. Fight your way through the gunmen and out to the street.");
		// The missions are chained in order; the third's nextMission is never set here.
		first.nextMission = second;
		second.nextMission = third;

		root.SetActive(true);
		return data;
	}

	static Transform List(GameObject root, string category)
	{
		GameObject go = new GameObject(category);
		go.transform.parent = root.transform;
		MetroListData list = go.AddComponent<MetroListData>();
		list.compoundDataList = new List<MetroListData>();
		// Only the missions list skips sorting, so the missions keep the order in which Build adds
		// them.
		if (category == missionList) {
			list.dontSort = true;
		}
		return go.transform;
	}

	/// <summary>
	/// SerializedStrings runs before the fields are assigned, so the values set below override
	/// whatever it filled in. The icon defaults to the item's id.
	/// </summary>
	static T Item<T>(Transform category, string id, int silver, MetroListDataItem.ItemAtlas atlas) where T : MetroListDataItem
	{
		GameObject go = new GameObject(id);
		go.transform.parent = category;
		T item = go.AddComponent<T>();
		MetroData.SerializedStrings(item);
		item.name = id;
		item.silverCost = silver;
		item.myAtlas = atlas;
		item.icon = id;
		return item;
	}

	static MetroListDataWeapon Weapon(Transform category, string id, int silver, Gun.gunType type, int accuracy, float noise, float damage, float fireDelay, bool rifleSlots)
	{
		MetroListDataWeapon gun = Item<MetroListDataWeapon>(category, id, silver, MetroListDataItem.ItemAtlas.gun);
		gun.isGun = true;
		gun.myType = type;
		gun.accuracy = accuracy;
		gun.noise = noise;
		gun.damage = damage;
		gun.fireDelay = fireDelay;
		gun.includedParts = new MetroGunSaveInfo();
		// One flag sets all four attachment slots: true for the rifles and false for the M870,
		// which therefore takes no attachments.
		gun.suppressorSlot = gun.opticSlot = gun.gripSlot = gun.irSlot = rifleSlots;
		return gun;
	}

	static MetroListDataAttachment Attachment(Transform category, string id, int silver, MetroListDataAttachment.AttachmentType type, string internalId)
	{
		MetroListDataAttachment att = Item<MetroListDataAttachment>(category, id, silver, MetroListDataItem.ItemAtlas.gun);
		att.attachmentType = type;
		att.internalAttachmentId = internalId;
		return att;
	}

	static MetroListDataGear Gear(Transform category, string id, int silver, MetroListDataGear.GearType type)
	{
		// Facegear uses the gear2 atlas; uniforms, vests and helmets use the gear atlas.
		MetroListDataGear gear = Item<MetroListDataGear>(category, id, silver, type == MetroListDataGear.GearType.Facegear ? MetroListDataItem.ItemAtlas.gear2 : MetroListDataItem.ItemAtlas.gear);
		gear.gearType = type;
		gear.variantData = new MetroListDataGear.VariantData[0];
		return gear;
	}

	static MetroListDataMission Mission(Transform category, string id, string level, GameManager.GameMode mode, int[] unlocks, string brief)
	{
		// Missions cost 0 silver and carry no atlas.
		MetroListDataMission mission = Item<MetroListDataMission>(category, id, 0, MetroListDataItem.ItemAtlas.none);
		mission.levelID = level;
		mission.missionType = mode;
		mission.difficultyUnlocks = unlocks;
		mission.description = brief;	// the brief that the PC missions page and the Metro mission panel show
		mission.localizedMissionString = id;
		mission.localizedLocationString = missionList;
		mission.opTitle = id;
		mission.flagSpriteName = "BC_Sprites_flag_usa";
		return mission;
	}

	// the prefabs the soldiers' guns, attachments, gear, consumables and heads load from Resources, filled in for the
	// catalogue's items; a gun asked for by a name the catalogue lacks (a new soldier's gunM4, an enemy's unnamed AR15)
	// is the catalogue's default gun
	public static void Equipment(MetroData data)
	{
		foreach (Transform item in data.transform.Find("Guns")) {
			// Each gun's prefab is looked up under both the "MK_" path and the plain path, and
			// both get the catalogue's stats.
			foreach (string path in new string[] { "Equipment/Guns/MK_" + item.name, "Equipment/Guns/" + item.name }) {
				GunPrefab(path, item.GetComponent<MetroListDataWeapon>());
			}
		}
		foreach (string id in new string[] { "gunM4", "AR15", "MK_Prefab_AR15_Base" }) {
			// The three names are filled from the Guns entry Prefab_SOPMOD, so that entry has to
			// stay in Build's Guns list.
			GunPrefab("Equipment/Guns/" + id, data.Get("Guns", "Prefab_SOPMOD") as MetroListDataWeapon);
		}
		foreach (Transform item in data.transform.Find("Attachments")) {
			MetroListDataAttachment attachment = item.GetComponent<MetroListDataAttachment>();
			foreach (string prefix in new string[] { "MK_", string.Empty }) {
				GunAttachment part = (GunAttachment)Resources.Load("Equipment/Attachments/" + prefix + attachment.internalAttachmentId, typeof(GunAttachment));
				Serialized(part);
				// The attachment type's int value indexes attachmentSlots; a type whose value is
				// 2, for example, goes to Muzzle. Both the "MK_" prefab and the plain prefab get
				// the same slot.
				part.equipmentType = attachmentSlots[(int)attachment.attachmentType];
			}
		}
		foreach (string list in new string[] { "GearUniforms", "GearVests", "GearHelmets", "GearFacegear" }) {
			foreach (Transform item in data.transform.Find(list)) {
				string path = "Equipment/Gear/" + item.name;
				// Uniforms and vests load as TorsoWear, helmets and facegear as Helmet.
				Serialized(list == "GearUniforms" || list == "GearVests" ? Resources.Load(path, typeof(TorsoWear)) as Component : Resources.Load(path, typeof(Helmet)) as Component);
				if (item.name == "Prefab_Vest_SAS") {
					// Prefab_Vest_SAS alone also has a "_NoPatch" prefab filled in.
					Serialized(Resources.Load(path + "_NoPatch", typeof(TorsoWear)) as Component);
				}
			}
		}
		foreach (Transform item in data.transform.Find("Consumables")) {
			string path = "Equipment/Consumables/" + item.name;
			// The type is chosen by name: "Flash" in the name means Flashbang and any other
			// grenade means Frag. "Medpack" marks a medpack, and the UAV, breach charge and
			// lockpick load no prefab here.
			if (item.name.Contains("Grenade")) {
				Grenade grenade = (Grenade)Resources.Load(path, typeof(Grenade));
				Serialized(grenade);
				grenade.consumableType = EquipmentPiece.ConsumableType.Grenade;
				grenade.behavior = item.name.Contains("Flash") ? Grenade.GrenadeBehavior.Flashbang : Grenade.GrenadeBehavior.Frag;
			} else if (item.name.Contains("Medpack")) {
				EquipmentPiece medpack = (EquipmentPiece)Resources.Load(path, typeof(EquipmentPiece));
				Serialized(medpack);
				medpack.consumableType = EquipmentPiece.ConsumableType.Medpack;
			}
		}
		foreach (string head in ManFace.headPrefabs) {
			Serialized((ManFace)Resources.Load("Heads/" + head, typeof(ManFace)));
		}
	}

	// a gun's stats as Character.LoadGunFromMetroDatabase takes them from the catalogue
	static void GunPrefab(string path, MetroListDataWeapon weapon)
	{
		// Serialized fills the prefab's null fields first; then type, accuracy, noise, range and
		// fire delay are copied across, with the catalogue's damage going into power.
		Gun gun = (Gun)Resources.Load(path, typeof(Gun));
		Serialized(gun);
		gun.myType = weapon.myType;
		gun.accuracy = weapon.accuracy;
		gun.noise = weapon.noise;
		gun.power = weapon.damage;
		gun.range = weapon.range;
		gun.timeBetweenShots = weapon.fireDelay;
	}

	// where each kind of attachment goes on a gun (MetroListDataAttachment.AttachmentType's order)
	static EquipmentPiece.EquipmentType[] attachmentSlots = { EquipmentPiece.EquipmentType.Grip, EquipmentPiece.EquipmentType.SightsOptics,
		EquipmentPiece.EquipmentType.Muzzle, EquipmentPiece.EquipmentType.SideRail, EquipmentPiece.EquipmentType.Trigger,
		EquipmentPiece.EquipmentType.SideRail, EquipmentPiece.EquipmentType.GasSystem };

	// a component as Unity's serializer leaves one saved in a prefab: strings empty, arrays and lists empty, not null
	public static void Serialized(Component c)
	{
		// The loop walks from the component's own type up through its base types and stops before
		// MonoBehaviour. DeclaredOnly makes each level visit only its own public instance fields,
		// so none is visited twice.
		for (System.Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
			foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly)) {
				// Fields that already hold a value and readonly fields are left as they are.
				if (f.GetValue(c) != null || f.IsInitOnly) {
					continue;
				}
				if (f.FieldType == typeof(string)) {
					f.SetValue(c, string.Empty);
				} else if (f.FieldType.IsArray && !typeof(Object).IsAssignableFrom(f.FieldType)) {
					f.SetValue(c, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
				} else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) {
					f.SetValue(c, System.Activator.CreateInstance(f.FieldType));
				}
			}
		}
	}
}
