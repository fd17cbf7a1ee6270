using UnityEngine;

//one bullet from a shooter's cell to a target's cell: whether it misses, grazes, hits or kills outright (a crit),
//the damage, and what the target makes of being shot at
public class Shot {
	int accuracy;
	GridCell fromCell;
	GridCell toCell;
	Character shooter;
	Character target;

	//damage a crit does: it kills what it hits
	public const int critMinDamage = 100;
	public const int critMaxDamage = 250;

	public Shot(int _accuracy, GridCell _fromCell, GridCell _toCell, Character _shooter, Character _target) {
		accuracy = _accuracy;
		fromCell = _fromCell;
		toCell = _toCell;
		shooter = _shooter;
		target = _target;
	}

	//the target's cover from the shooter: a bullet that reaches it only grazes, unless it is a crit
	bool targetInCover() {
		if (target.isMoving) {
			return toCell.hasHalfCoverFromCellMoving(fromCell);
		}
		return toCell.hasHalfCoverFromCell(fromCell);
	}

	Character.shotHitType rollHit() {
		float dist = GridCell.LinearDistanceBetweenCells(fromCell, toCell);
		if (Random.value < Statistics.ChanceShotMisses(dist, accuracy)) {
			return target.missesTreatedAs;
		}
		if (Random.value < Statistics.chanceForEvade(target.ModifiedEvasion(), dist)) {
			return target.missesTreatedAs;
		}
		float critChance = shooter.isPlayer() ? Statistics.ChanceOneShotKill(dist, accuracy) : Statistics.ChanceOneShotKillEnemy(dist, accuracy);
		if (!target.immuneToCrits && Random.value < critChance) {
			return target.critsTreatedAs;
		}
		if (targetInCover() || Random.value < Statistics.ChanceShotGrazes(dist, accuracy)) {
			return target.grazesTreatedAs;
		}
		return target.hitsTreatedAs;
	}

	int damageFor(Character.shotHitType hitType) {
		if (hitType == Character.shotHitType.miss) {
			return 0;
		}
		if (hitType == Character.shotHitType.crit) {
			return Random.Range(critMinDamage, critMaxDamage + 1);
		}
		float damage = Statistics.TotalDamage(shooter.myGun.ModifiedPower, 0, 0, 0);
		if (shooter.isPlayer() && shooter.isWeaponsSergeant()) {
			damage *= Statistics.damageMultiplierForDistance(shooter.ModifiedSpecial(), GridCell.LinearDistanceBetweenCells(fromCell, toCell));
		}
		if (hitType == Character.shotHitType.graze) {
			damage *= 0.5f;
		}
		return Mathf.Max(1, Mathf.CeilToInt(damage));
	}

	public void doShot() {
		Character.shotHitType hitType = rollHit();
		land(damageFor(hitType), hitType);
	}

	//a shot that hits for sure, with the damage given
	public void shotHits(int damage, bool isCrit) {
		land(damage, isCrit ? Character.shotHitType.crit : Character.shotHitType.hit);
	}

	void land(int damage, Character.shotHitType hitType) {
		string missType = string.Empty;
		if (hitType == Character.shotHitType.miss) {
			missType = "miss";
			damage = 0;
		} else if (hitType == Character.shotHitType.graze) {
			missType = "graze";
		} else if (hitType == Character.shotHitType.crit) {
			missType = "crit";
		}
		GameManager.m.gameRecording.AddEvent(new RecEventGunshot(shooter, target, damage, missType));
		if (damage > 0) {
			Character.damageType damType = shooter.myGun.myType == Gun.gunType.shotgun ? Character.damageType.shotgun : Character.damageType.bullet;
			target.takeDamage(damage, damType, Vector3.zero, shooter);
		}
		if (target.isAlive()) {
			target.shotAt(shooter);
		}
	}
}
