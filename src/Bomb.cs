/*
 * Models a bomb that covers one or more grid cells and is defused by living player characters who
 * stand next to it with isDefusing set. Start needs myGridCells filled, since it blocks those
 * cells, raises them to at least height 1, adds a hidden world cell over each one and hides the
 * bomb's renderers. Each tick, runFrameTick gathers the defusers and calls defuse, which drains
 * the timer, spawns enemy waves and reports completion. becomeDefused then ends the round once no
 * bomb is still active. The show and hide methods and toggleUAVMode only change how the bomb
 * looks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bomb : MonoBehaviour
{
    public List<GridCell> myGridCells = new List<GridCell>();
    /// <summary>
    /// Counts down from timeToDefuseTotal while someone defuses, and refills toward it when no one
    /// does.
    /// </summary>
    public float timeLeftToDefuse = 5;
    public float timeToDefuseTotal = 5;
    public float visualTimeLeftToDefuse;
    public bool isHidden = true;

    public BombState myState;
    public Renderer[] myRenderers;

    /// <summary>
    /// Keeps the first enemy wave to the first tick on which anyone defuses.
    /// </summary>
    bool hasStartedDefusal = false;

    public const int numEnemySpawnWaves = 2;

    /// <summary>
    /// The remaining time at or below which the second wave spawns. It is computed in Start from
    /// the total time.
    /// </summary>
    float timeToTrigger2ndWave;
    int numWavesSpawned;
    /// <summary>
    /// Each defuser beyond the first adds this fraction to the defusal rate.
    /// </summary>
    public const float additionalGuyRateMod = 0.1f;

    public GameObject myPin;
    public TextMesh myPinNumber;
    public List<Material[]> allMaterials;

    public enum BombState { active, exploded, defused };

    void Start()
    {
        numWavesSpawned = 0;
        // Only cells lower than 1 are raised and flagged isBomb; taller cells keep their height
        // but are still blocked.
        timeToTrigger2ndWave = timeToDefuseTotal * GameManager.percDefusalFor2ndWave;
		foreach (GridCell gc in myGridCells)
		{
			if (gc.height < 1.0f)
			{
				gc.height = 1.0f;
                gc.isBomb = true;
            }
			gc.passable = false;
            GridCellWorld gcw = Instantiate(GridManager.gridManager.halfCellPrefab, gc.position, Quaternion.identity) as GridCellWorld;	
            gcw.name = "BombWorldCell";
            gcw.transform.localScale = new Vector3(1,2,1);
            gcw.gameObject.layer = 12; //bomb cell
            gcw.renderer.enabled = false;
        }
        setMyRenderers();
        hideMe();
        visualTimeLeftToDefuse = timeLeftToDefuse;
    }

    public void spawnMyPin(int number)
    {
        myPin = OverlayManager.m.SpawnBombNumberPin(this).gameObject;
        myPinNumber = myPin.GetComponentInChildren<TextMesh>();
        // Shows a one-based number, so index 0 displays "1".
        myPinNumber.text = number + 1 + "";
        myPin.SetActive(false);
    }

    public bool isCellAdjacent(GridCell cell)
    {
        // A defused bomb accepts no more defusers.
        if(myState == BombState.defused)
        {
            return false;
        }
        foreach(GridCell myCell in myGridCells)
        {
            float dist = GridCell.LinearDistanceBetweenCells(myCell, cell);
            // The 1.1 threshold admits cells up to distance 1 with some float tolerance.
            if (dist < 1.1f)
            {
                return true;
            }
        }
        return false;

    }

    public bool defuse(List<PlayerCharacter> guysDefusing)
    {
        // Defusal is cumulative across ticks: each call removes recorded delta time scaled by team
        // size, and the call returns true once the timer reaches zero.
        int numGuys = guysDefusing.Count;
        if (!hasStartedDefusal && numGuys > 0)
        {
            hasStartedDefusal = true;
            enemiesSpawnAndMove(guysDefusing);
        }
        float dfsMod = 1.0f;
        // For three defusers, dfsMod = 1 + 2 × 0.1 = 1.2, so the timer drops 20% faster than with
        // one.
        dfsMod += (numGuys - 1) * additionalGuyRateMod;
        timeLeftToDefuse -= GameRecording.recordingDeltaTime * dfsMod;

        // A second wave fires once the first has spawned and the timer passes the threshold;
        // numWavesSpawned then becomes 2, so this never repeats.
        if (numWavesSpawned == 1 && timeLeftToDefuse <= timeToTrigger2ndWave) //two waves for now
        {
            enemiesSpawnAndMove(guysDefusing);
        }

        if (timeLeftToDefuse <= 0f)
        {
            //de-crouch everyone
            bool areAllCharged = true;
            foreach (Bomb bomb in GameManager.m.bombs)
            {
                if (bomb.isntDefused())
                {
                    areAllCharged = false;
                    break;
                }
            }
            // Defusers keep isDefusing only when this was the last active bomb.
            if (!areAllCharged)
            {
                foreach (PlayerCharacter pc in guysDefusing)
                {
                    pc.isDefusing = false;
                }
            }

            AchievementManager.bombDefused();

            return true;
        }
        return false;
    }

    /// <summary>
    /// Increments the wave count before spawning, which is what the second-wave check in defuse
    /// relies on. Every living enemy learns of each defuser and becomes alerted, and all but
    /// marksmen switch to pursuit.
    /// </summary>
    public void enemiesSpawnAndMove(List<PlayerCharacter> guysDefusing)
    {
        numWavesSpawned++;
        GameManager.m.spawnNewEnemies(this);
        foreach (EnemyCharacter ec in GameManager.m.enemyCharacters)
        {
            if (ec.isDead())
            {
                continue;
            }
            foreach (PlayerCharacter pc in guysDefusing)
            {
                ec.knowledge.seeSoldier(pc, ec.personality.specialKnowledge.gainsFullKnowedgeOfPlayersSeen);
            }
            ec.becomeAlerted();
            if (ec.isMarksman) //prefer staying in this case at end...
            {
                continue;
            }
            ec.assignPursuitAI();
        }
    }

    public void setMyRenderers()
    {
        myRenderers = GetComponentsInChildren<Renderer>();
    }

    public void runFrameTick()
    {
        if(myState != BombState.active)
        {
            return;
        }
        // After the loop, this holds the last qualifying defuser in playerCharacters order; that
        // character is credited in the killcam.
        PlayerCharacter lastPC = null; //tmp for marking killer
        List<PlayerCharacter> pcsDefusing = new List<PlayerCharacter>();
        foreach (PlayerCharacter pc in GameManager.m.playerCharacters)
        {
            if(!pc.isAlive() || !pc.isDefusing)
            {
                continue;
            }
            if (isCellAdjacent(pc.MyGridCell))
            {
                pcsDefusing.Add(pc);
                lastPC = pc;
            }
        }
        if (pcsDefusing.Count > 0)
        {
            if (defuse(pcsDefusing))
            {
                becomeDefused(lastPC);
            }
        }
        else
        {
            // With no defusers, progress recovers at half the recorded delta time. For example,
            // with a total of 10, a timer at 4 and 2 seconds idle, it returns to 5. The timer is
            // clamped to the total.
            timeLeftToDefuse += GameRecording.recordingDeltaTime * 0.5f;
            if (timeLeftToDefuse > timeToDefuseTotal)
            {
                timeLeftToDefuse = timeToDefuseTotal;
            }
        }
        // A time-change event is recorded on every tick while the bomb is active, whether or not
        // the timer moved.
        GameManager.m.gameRecording.AddEvent(new RecEventBombTimeChange(this));
    }

    public void explode()
    {
        myState = BombState.exploded;
    }

    public void becomeDefused(PlayerCharacter defuser)
    {
        myState = BombState.defused;
		foreach (GridCell gc in myGridCells)
		{
            gc.isBomb = false;
        }
        // Bombs that are defused or exploded do not hold up the end; only an active bomb causes
        // the early return.
        foreach (Bomb bmb in GameManager.m.bombs)
        {
            if (bmb.isntDefused())
            {
                return;
            }
        }
        float minDeathCamLength = 4.7f;
        if (minDeathCamLength > GameManager.m.currRoundTime) //increase end game length
        {
            GameManager.m.currRoundTime = minDeathCamLength;
        }

        GameManager.m.allActionOver = true;
        Character.DeathAction dthAct = new Character.DeathAction(Character.damageType.defusal, defuser, this);
        GameManager.m.gameRecording.AddEvent(new RecEventKillcam(dthAct));
        return;
    }
    
    public void hideMe()
    {
        hideMyPin();
        foreach (Renderer r in myRenderers)
        {
            if (r) //check for deletion
            {
                r.enabled = false;
            }
        }
        isHidden = true;
    }

    public void showMe()
    {
        if ((GameManager.m.state != GameManager.GameState.TurnPlayback) && isHidden)
        {
            GameManager.m.gameRecording.AddEvent(new RecEventRevealBomb(this));
        }
        if (isHidden && GameManager.m.state == GameManager.GameState.TurnPlayback)
        {
            AudioController.Play(GameManager.m.playerCharacters[0].voiceType + "Contact", 0.7f, Random.Range(additionalGuyRateMod, 0.2f));
        }
        // Outside playback, the bomb is only flagged as visible and its cells marked seen;
        // renderers and pin stay as they are.
        if (GameManager.m.state == GameManager.GameState.TurnPlayback)
        {
            foreach(Renderer r in myRenderers)
            {
                 if (r) //check for deletion
                {
                    r.enabled = true;
                }
            }
            showMyPin();
        }
        isHidden = false;
        foreach (GridCell gc in myGridCells)
        {
            gc.seen();
        }

    }

    /// <summary>
    /// Same as showMe, except the renderers and pin are enabled in every game state.
    /// </summary>
    public void definitelyShowMe()
    {
        if ((GameManager.m.state != GameManager.GameState.TurnPlayback) && isHidden)
        {
            GameManager.m.gameRecording.AddEvent(new RecEventRevealBomb(this));
        }
        if (isHidden && GameManager.m.state == GameManager.GameState.TurnPlayback)
        {
            AudioController.Play(GameManager.m.playerCharacters[0].voiceType + "Contact", 0.7f, Random.Range(additionalGuyRateMod, 0.2f));
        }
        foreach (Renderer r in myRenderers)
        {
            if (r) //check for deletion
            {
                r.enabled = true;
            }
        }
        isHidden = false;
        foreach (GridCell gc in myGridCells)
        {
            gc.seen();
        }
        showMyPin();
    }

    public bool isntDefused() //this is dumb, but UNO, for my sanity during refactor
    {
        return myState == BombState.active;
    }

    public void hideMyPin()
    {
        if(myPin != null)
        {
            myPin.SetActive(false);
        }
    }

    public void showMyPin()
    {
    }

    public List<GridCell> adjacentCells()
    {
        // Neighbours are not deduplicated, so a passable cell bordering two bomb cells appears
        // twice.
        List<GridCell> adjacentCells = new List<GridCell>();
        foreach (GridCell cell in myGridCells)
        {
            List<GridCell> possibleNeighbours = cell.GetDirectlyAdjacentCells();
            foreach (GridCell neighbour in possibleNeighbours)
            {
                if (neighbour.isPassable())
                {
                    adjacentCells.Add(neighbour);
                }
            }
        }
        return adjacentCells;
    }
    
    public void toggleUAVMode(bool enable)
    {
        if(allMaterials == null)
        {
            allMaterials = new List<Material[]>();
        }
        if (enable)
        {
            // Saves the materials of each live renderer in order, then replaces them all with the
            // shared UAV materials.
            allMaterials.Clear();
            for (int i = 0; i < myRenderers.Length; i++)
            {
                if(myRenderers[i]) //check for deletion
                {
                    allMaterials.Add(myRenderers[i].sharedMaterials); 
                }
            }
            foreach (Renderer r in myRenderers)
            {
                if (r) //check for deletion
                {
                     r.sharedMaterials = GameManager.m.uavMats;
                }
            }
        }
        else
        {
            // j indexes only the saved arrays, so restoring assumes the same renderers are still
            // alive, in the same order, as when UAV mode was enabled.
            int j = 0;
            for (int i = 0; i < myRenderers.Length; i++)
            {
                if (myRenderers[i]) //check for deletion
                {
                    myRenderers[i].sharedMaterials = allMaterials[j];
                    j++;
                }
            }
            allMaterials.Clear();
        }

    }


}
