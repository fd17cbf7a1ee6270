/*
 * Gathers static formulas that turn character ratings and distances into game numbers: hit, miss
 * and kill chances, reaction delays, movement, healing, grenade reach, weight penalties, damage
 * and experience levels. Callers pass values in and get results back; only assistingFire reads
 * live game objects.
 */
using UnityEngine;

public class Statistics : MonoBehaviour {
	
	static public float playerBaseDamage = 6f;
	static public float enemyBaseDamage = 6f;
	static public float holdPositionAccBonus = 0.1f;
	static public float halfSpeedBonus = 0.05f;
	static public int backShotAccuracyBonus = 20;
	
	/// <summary>
	/// Thirty entries; barPoints treats entry i as the cost of going from level i to i+1.
	/// </summary>
	static public int[] levelThreshold = { 120,
		180, 275, 375, 495, 635, 795, 970, 1170, 1395,
		1650, 1925, 2225, 2540, 2865, 3215, 3585, 4005, 4455, 4955,
		5505, 6130, 6860, 7700, 8660, 9760, 11010, 12460, 14260, 16360 };
	
	/// <summary>
	/// Not clamped, so reaction above about 117 returns a negative time.
	/// </summary>
	static public float TimeToReactToShot(float reaction ) {
		return 0.7f - reaction*0.006f; //reaction = 75, max react = 0.25;
	}
	
	static public float IntelDistance( float intuition ) {
		return intuition/17f - 0.8f;
	}
	
	static public int HealthByRating( int health ) {
		return Mathf.RoundToInt( 50 + health * 3 );
	}
	
	static public float ChanceOneShotKill( float distance, float accRating ) {
		if ( distance <= 1.5 ) {
			return 1; //adjecent guys always one shot kill each other, so close!
		}
		// Distance over an accuracy-based reach picks a band: 1 below 0.2, then linear to 0.65 at
		// 0.5 and to 0.05 at 1 and beyond. Accuracy 50 gives reach 8, so distance 6 yields 0.35.
		float someNum = accRating * 0.08f + 4;
		
		float mod = distance / someNum;
		if ( mod < 0.2 ) {
			return 1;
		}
		if ( mod < 0.5 ) {
			float scaled = (mod - 0.2f) / 0.3f;
			return 1f - scaled * 0.35f;
		}
		if ( mod <= 1 ) {
			float scaled = (mod - 0.5f) / 0.5f;
			return 0.65f - scaled * 0.6f;
		}
		return 0.05f;
	}
	
	static public float ChanceOneShotKillEnemy( float distance, float accRating ) {
		// Below accuracy 75 an enemy never one-shots, even when adjacent.
		if ( accRating < 75 ) {
			return 0;
		}
		if ( distance <= 1.5 ) {
			return 1; //adjecent guys always one shot kill each other, so close!
		}
		// Shorter reach, falling to 0 at mod 1: accuracy 100 gives reach 9, so distance 4.5 yields
		// 0.65.
		float someNum = accRating * 0.07f + 2;
		
		float mod = distance / someNum;
		if ( mod < 0.2 ) {
			return 1;
		}
		if ( mod < 0.5 ) {
			float scaled = (mod - 0.2f) / 0.3f;
			return 1f - scaled * 0.35f;
		}
		if ( mod <= 1 ) {
			float scaled = (mod - 0.5f) / 0.5f;
			return 0.65f - scaled * 0.65f;
		}
		return 0;
	}
	
	static public float ChanceShotMisses( float distance, float accRating ) {
		if ( distance <= 1.5 ) {
			return 0; //adjecent guys always one shot kill each other, so close!
		}
		// 0 below mod 0.4, then linear to 0.35 at 0.7, to 0.7 at 1 and to 1 at 2. Accuracy 60
		// gives reach 42, so distance 21 yields about 0.117.
		float someNum = accRating * 0.5f + 12;
		float mod = distance / someNum;
		
		if ( mod < 0.4 ) {
			return 0;
		}
		if ( mod < 0.7 ) {
			float scaled = (mod - 0.4f) / 0.3f;
			return scaled * 0.35f;
		}
		if ( mod <= 1 ) {
			float scaled = (mod - 0.7f) / 0.3f;
			return 0.35f + scaled * 0.35f;
		}
		if ( mod <= 2 ) {
			float scaled = mod - 1;
			return 0.7f + scaled * 0.3f;
		}
		return 1;
	}
	
	static public float ChanceShotGrazes( float distance, float accRating ) {
		if ( distance <= 1.5 ) {
			return 0; //adjecent guys always one shot kill each other, so close!
		}
		// Same curve as misses; accuracy 50 gives reach 25.
		float someNum = accRating * 0.3f + 10;
		float mod = distance / someNum;
		
		if ( mod < 0.4 ) {
			return 0;
		}
		if ( mod < 0.7 ) {
			float scaled = (mod - 0.4f) / 0.3f;
			return scaled * 0.35f;
		}
		if ( mod <= 1 ) {
			float scaled = (mod - 0.7f) / 0.3f;
			return 0.35f + scaled * 0.35f;
		}
		if ( mod <= 2 ) {
			float scaled = mod - 1;
			return 0.7f + scaled * 0.3f;
		}
		return 1;
	}
	
	
	static public float GrenadeThrowDistance(float explosives) {
		// Flat 10 below 50, then 10.5 at 50 and 13.5 at 80.
		if ( explosives < 50 ) {
			return 10;
		}
		else {
			return (explosives * 0.1f + 5.5f);
		}
	}
	
	static public float healSpeed( float firstaid ) {
		firstaid = Mathf.Clamp( firstaid, 50, 150 );
		
		// At first aid 50, 100 and 150 the cubic gives 100, 50 and 25, so speeds of 5, 2.5 and
		// 1.25.
		float cubic = (0.0001f * Mathf.Pow( firstaid, 3 ) - 0.025f * Mathf.Pow( firstaid, 2 ) + firstaid + 100);
		return Mathf.Clamp( 5f * (cubic*0.01f), 1.25f, 5.0f );
	}
	
	static public float healAmount( float firstaid, float medpackStrength ) {
        float amount = medpackStrength;

        // Scaling depends on pack strength: strength 50 at first aid 98 gives 100, while strength
        // 40 stays 40.
        if ( amount >= 50 )
			amount += medpackStrength * ((firstaid - 48) * 0.02f);
		
		return amount;
	}
	
	static public int moraleBoostAmount( float rating ) {
		return 30;
	}
	
	static public float validMovementDistance( float speed ) {
		// Speed 0 gives about 12.59 after both factors, and speed 100 about 18.
		float result = 8.391095f * Mathf.Pow( 1.00359f, speed );
		result *= 5f/3f; //1.6666666
		return result * ( 1 - 0.10f );
	}
	
	static public float chanceForEvade( float evasion, float range ) {
		if ( range < 2 ) {
			return 0;
		}
		
		evasion = Mathf.Clamp( evasion, 50, 300 );
		
		range += 0.1f * (evasion - 50); //evasion of 85 = +3.5 distance for evading purposes
		
		// Evasion 85 at range 10 gives 0.035 + 13.5 × 0.004 = 0.089, and nothing caps the top.
		float result = (evasion - 50) * 0.001f + range * 0.004f;
		if ( result < 0 ) {
			return 0;
		}
		return result;
	}
	
	static public float leadershipBonus( float leadership, float distance ) {
		// Leadership 70 at distance 3 gives 6 - 3 + 4 = 7, floored at 0.
		float result = 6f - distance + (leadership - 50f)/5;
		if ( result < 0 ) {
			return 0;
		}
		return result;
	}
	
	static public float reactionTime( float reaction, float distance, float angleOffset ) {
		float result = -0.002f * reaction + 0.4f + (distance - 10) * 0.01f;
		
		// The angle term is (angle/300) squared times half the distance, capped at 1. Reaction
		// 100, distance 10 and angle 60 give 0.2 + 0.2 = 0.4.
		float angleOffset2 = angleOffset / (50*6);
		
		angleOffset2 = angleOffset2 * angleOffset2;
		angleOffset2 = angleOffset2 * distance / 2;
		if( angleOffset2 > 1 ) {
			angleOffset2 = 1;
		}
		result += angleOffset2;
		
		return Mathf.Clamp( result, 0.05f, 0.7f );
	}
	
	static public float intimidationTime( float intimidation ) {
		// Intimidation 80 gives 0.096; the 0.3 cap is reached at 148.
		float result = 0.003f * ( intimidation - 48 );
		return Mathf.Clamp( result, 0, 0.3f );
	}
	
	
	static public int TotalDamage( float baseDamage, float rangeBuff, float equipmentBuff, float criticalDamage ) {
		equipmentBuff = 0;
		// Buffs compound: base 6, range 0.2 and critical 0.5 give 6 × 1.2 × 1.5 = 10.8, rounded to
		// 11.
		float lessenedDamage = baseDamage + baseDamage * equipmentBuff;
		float larger = lessenedDamage + lessenedDamage * rangeBuff;
		float crit = larger +  larger * criticalDamage;
		return Mathf.RoundToInt(crit);
	}
	
	
	
	static public float grenadeInnerRadiusIncrease( float explosives ) {
		return 0.1f + ( explosives -50 ) / 50;
	}
	static public float grenadeOuterRadiusIncrease( float explosives ) {
		return 0.1f + ( explosives -50 ) / 25;
	}
	
	static public float damageMultiplierForDistance( int weaponsProficiency, float distance ) {
		float result = 1;
			if ( weaponsProficiency >= 50 ) {
				result += 0.01f * (weaponsProficiency - 48);
			}
		return result;
	}
	
	#region assaultrifle
	static public float weaponDamageUpgrade( float damageMod ) {
		return 0.3f * damageMod * 0.01f;
	}
	static public float weaponAccuracyImpact( float accuracyMod ) {
		return 0.1f * accuracyMod * 0.01f;
	}
	static public float weaponRateOfFire( float rofMod ) {
		return -0.003f * rofMod +0.6f;
	}
	#endregion
	
	//plays into speed
	static public float weightSpeedReducer( float weight ) {
		
		// Negative weight becomes a speed bonus up to 0.35 at -50, and positive weight a penalty
		// down to -0.65 at 225, so 90 gives -0.26.
		if ( weight == 0 ) {
			return 0;
		}
		if ( weight < 0 ) {
			if ( weight < -50 ) {
				weight = -50;
			}
			weight /= -50;
			return weight * 0.35f;
		}
		
		if ( weight > 225 ) {
			weight = 225;
		}
		float ret = (weight / 225) * -0.65f;
		if ( ret < -0.65f ) {
			ret = -0.65f;
		}
		return ret;
	}
	//plays into reaction
	static public float weightReactionReducer( float weight ) {
		
		// Negative weight lowers the value to -0.1 at -125, and positive weight raises it to 0.15
		// at 300, so 150 gives 0.075.
		if ( weight == 0 ) {
			return 0;
		}
		if ( weight < 0 ) {
			if ( weight < -125 ) {
				weight = -125;
			}
			weight /= -125;
			return weight * -0.1f;
		}
		
		
		if ( weight > 300 ) {
			weight = 300;
		}
		return (weight / 300) * 0.15f;
	}
	
	#region exp
	
	static public int experienceToNextLevel( int level ) {
		// Level 1 gives -1 and levels above 30 give 99999; level 2 reads 180.
		if ( level == 1 ) {
			return -1;
		}
		if ( level > 30 ) {
			return 99999;
		}
		return levelThreshold[level-1];
	}
	
	static public int totalExperience( int level, int surplusXp ) {
		// Level 3 totals 120 + 180 + 275 = 575 plus surplus; level must not exceed 30.
		int result = 120;
		for ( int i = 1; i < level; i++ ) {
			result += levelThreshold[i];
		}
		
		result += surplusXp;
		return result;
	}
	
	static public void barPoints( int totalExperience, out int lvl, out float percentage ) {
		
		int i = 0;
		// Subtracts thresholds while affordable: 400 pays 120 and 180, then stops at 275, giving
		// level 2 and 100/275 ≈ 0.36.
		for( ; i < 30; i++ ) {
			if ( levelThreshold[i] <= totalExperience ) {
				totalExperience -= levelThreshold[i];
			}
			else {
				break;
			}
		}
		if ( i == 30 ) {
			lvl = 30;
			percentage = 0;
		}
		else {
			lvl = i;
			percentage = (float)totalExperience/(float)levelThreshold[i];
		}
	}
	
	#endregion
	
	//optional calculations after other major calculations
	//assisting fire - bonus for pctrl after person they're assisting shoots
	static public int assistingFire( Character shooter, int acc ) {
		// Only a player fire team leader of level 10 or more qualifies, and +10 is added once if
		// another active player targets the same person.
		if ( shooter.isPlayer() && shooter.isFireTeamLeader() && shooter.myInfo.level >= 10 ) {
			foreach( PlayerCharacter player in GameManager.m.playerCharacters ) {
				if ( player != shooter && !player.isOutOfTheGame() ) {
					if ( player.personShootingAt == shooter.personShootingAt ) {
						acc += 10;
						break;
					}
				}
			}
		}
		return acc;
	}
}
