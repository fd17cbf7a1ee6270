/*
 * Defines tactics that each drive one player character: throw-and-go, tutorial path, grenade, item
 * use, stabilize and door wedging. Each constructor builds a choice object, points the choice's
 * parentTactic back at the tactic, and keeps the character as the only entry in targetFriendlies.
 * Most constructors also set the character's tacticVariation. Copy constructors rebuild the choice
 * from an existing tactic's choice. Later, assignAI turns what the choice picked (target cells,
 * door, lean cell, angle, paths) into an AI object stored in the character's myAI, and execute
 * clears path visuals after calling the base class.
 */
using UnityEngine;
using System.Collections.Generic;
#region ThrowAndGo

public class ThrowAndGo : Tactic
{
    /// <summary>
    /// Combined choice that holds both a throw sub-choice and a path sub-choice; every constructor
    /// links both sub-choices to this tactic as well as the combined choice.
    /// </summary>
    public ChooseThrowAndGo chooseTnG;
    /// <summary>
    /// Throw range comes from Statistics.GrenadeThrowDistance of the character's modified special
    /// stat and is handed to the combined choice.
    /// </summary>
    public ThrowAndGo(PlayerCharacter person)
    {
        person.tacticVariation = Character.TacticVariation.ThrowAndGo;
        float range = Statistics.GrenadeThrowDistance(person.ModifiedSpecial());
        chooseTnG = new ChooseThrowAndGo(person, range);
        choice = chooseTnG;
        choice.parentTactic = this;
        chooseTnG.chooseThrow.parentTactic = this;
        chooseTnG.choosePath.parentTactic = this;
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = person;
        graphics = new List<PathNodeGraphic>();
    }
    /// <summary>
    /// Same setup as the single-argument constructor, but also passes a second cell and rotation on
    /// to the combined choice.
    /// </summary>
    public ThrowAndGo(PlayerCharacter person, GridCell secondCell, float secondRot)
    {
        person.tacticVariation = Character.TacticVariation.ThrowAndGo;
        float range = Statistics.GrenadeThrowDistance(person.ModifiedSpecial());
        chooseTnG = new ChooseThrowAndGo(person, range, secondCell, secondRot);
        choice = chooseTnG;
        choice.parentTactic = this;
        chooseTnG.chooseThrow.parentTactic = this;
        chooseTnG.choosePath.parentTactic = this;
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = person;
        graphics = new List<PathNodeGraphic>();
    }

    /// <summary>
    /// Keeps the old tactic's character, and builds the combined choice from the old one through
    /// ChooseThrowAndGo's copy constructor.
    /// </summary>
    public ThrowAndGo(ThrowAndGo old)
    {
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = old.targetFriendlies[0];
        PlayerCharacter person = targetFriendlies[0];
        person.tacticVariation = Character.TacticVariation.ThrowAndGo;
        float range = Statistics.GrenadeThrowDistance(person.ModifiedSpecial());
        graphics = new List<PathNodeGraphic>();
        // The sub-choices are re-linked after the copy, so their parentTactic points at this
        // tactic and not at the old one.
        chooseTnG = new ChooseThrowAndGo(old.chooseTnG);
        chooseTnG.chooseThrow.parentTactic = this;
        chooseTnG.choosePath.parentTactic = this;
        choice = chooseTnG;
        choice.parentTactic = this;
    }
    /// <summary>
    /// After the base step, clears the path choice's waypoint path when both it and the path exist.
    /// It then hides every path graphic and returns it to its pool.
    /// </summary>
    public override void execute()
    {
        base.execute();
        AchievementManager.useTactic();
        if (chooseTnG.choosePath != null)
        {
            if (chooseTnG.choosePath.waypointPath != null)
            {
                chooseTnG.choosePath.waypointPath.clear();
            }
        }
        foreach (PathNodeGraphic graphic in graphics)
        {
            graphic.SetActive(false);
            graphic.ReturnToPool();
        }
    }
    /// <summary>
    /// Uses paths[0] and curvedPaths[0] when paths is set, and otherwise falls back to the path
    /// choice's waypoint path. In both branches the movement AI is wrapped in a ThrowAndGoAI,
    /// together with the throw cell, door, lean cell and angle from the throw sub-choice.
    /// </summary>
    public override void assignAI()
    {
        if (paths != null)
        {
            // Indexing paths[0] requires paths to hold at least one entry whenever it is non-null.
            MoveAlongCurvedPathAI movingAI = new MoveAlongCurvedPathAI((Character)targetFriendlies[0], paths[0], curvedPaths[0]);
            targetFriendlies[0].myAI = new ThrowAndGoAI((Character)targetFriendlies[0], chooseTnG.chooseThrow.cellToThrowTo, chooseTnG.chooseThrow.doorNeedToOpen,chooseTnG.chooseThrow.cellToLeanTo,chooseTnG.chooseThrow.angleToThrow, movingAI);
        }
        else
        {
            MoveAlongCurvedPathAI movingAI = new MoveAlongCurvedPathAI((Character)targetFriendlies[0], chooseTnG.choosePath.waypointPath.path, chooseTnG.choosePath.waypointPath.curvedPath);
            targetFriendlies[0].myAI = new ThrowAndGoAI((Character)targetFriendlies[0], chooseTnG.chooseThrow.cellToThrowTo, chooseTnG.chooseThrow.doorNeedToOpen, chooseTnG.chooseThrow.cellToLeanTo, chooseTnG.chooseThrow.angleToThrow, movingAI);
        }
        

    }

    public override void executeLoop()
    {
        base.executeLoop();
    }
    /// <summary>
    /// Both switch methods only forward to the combined choice, which decides which sub-choice is
    /// active.
    /// </summary>
    public void switchToMove()
    {
        chooseTnG.switchToMoveChoice();
    }
    public void switchToGrenade()
    {
        chooseTnG.switchToGrenadeChoice();
    }
}
#endregion
#region TutorialPath

public class TutorialPath : Tactic
{
    /// <summary>
    /// Refers to the same object as choice, typed as ChooseTutorialPath so its waypointPath can be
    /// reached.
    /// </summary>
    public ChooseTutorialPath ctp;
    public TutorialPath(PlayerCharacter pc, ChooseTutorialPath.TutorialPathSettings tps)
    {
        choice = new ChooseTutorialPath(pc, tps);
        choice.parentTactic = this;
        targetFriendlies = new PlayerCharacter[1];

        targetFriendlies[0] = pc;
        graphics = new List<PathNodeGraphic>();
        ctp = choice as ChooseTutorialPath;
    }
    public TutorialPath(PlayerCharacter pc, ChooseTutorialPath.TutorialPathSettings tps, GridCell secondCell, float secondRot)
    {
        choice = new ChooseTutorialPath(pc, tps, secondCell, secondRot);
        choice.parentTactic = this;
        targetFriendlies = new PlayerCharacter[1];

        targetFriendlies[0] = pc;
        graphics = new List<PathNodeGraphic>();
        ctp = choice as ChooseTutorialPath;
    }
    /// <summary>
    /// Clears the waypoint path, destroys the line of every curved path, and hides the graphics.
    /// Unlike ThrowAndGo, it does not return the graphics to a pool.
    /// </summary>
    public override void execute()
    {
        base.execute();
        ctp.waypointPath.clear();
        foreach (CurvedPath curve in curvedPaths)
        {
            curve.destroyLine();
        }
        foreach (PathNodeGraphic graphic in graphics)
        {
            graphic.SetEnabled(false);
            graphic.SetActive(false);
        }
    }
    /// <summary>
    /// Hides the graphics and removes curve segments and tick marks, but does not clear the
    /// waypoint path itself.
    /// </summary>
    public void disableVisuals()
    {
        foreach (PathNodeGraphic graphic in graphics)
        {
            graphic.SetEnabled(false);
            graphic.SetActive(false);
        }
        ctp.waypointPath.clearCurveSegments();
        ctp.waypointPath.clearTickMarks();
    }

    public override void assignAI()
    {
        base.assignAI();
        // Needs at least one entry in both paths and curvedPaths once base.assignAI has run.
        targetFriendlies[0].myAI = new MoveAlongCurvedPathAI((Character)targetFriendlies[0], paths[0], curvedPaths[0], false);
    }
}

#endregion
#region Grenade
public class UseGrenade : Tactic
{
    public ChooseThrownLocation ctl;
    /// <summary>
    /// Passed both to the location choice and to ThrowGrenadeAI.
    /// </summary>
    public bool isFlash;
    public UseGrenade(PlayerCharacter person, bool _isFlash)
    {
        person.tacticVariation = Character.TacticVariation.UseGrenade;
        // Every character starts with a range of 10. Only a character that is both a player and a
        // breacher gets the stat-based throw distance instead.
        float range = 10f;
        isFlash = _isFlash;
        if (person.isPlayer() && person.isBreacher())
        {
            range = Statistics.GrenadeThrowDistance(person.ModifiedSpecial());
        }
       
        ctl = new ChooseThrownLocation(person,range, isFlash);
        choice = ctl;
        choice.parentTactic = this;
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = person;
        graphics = new List<PathNodeGraphic>();
    }
    /// <summary>
    /// Keeps the old tactic's character but takes the flash flag from the argument, so the same
    /// target can be re-planned as the other grenade type.
    /// </summary>
    public UseGrenade(UseGrenade old, bool _isFlash)
    {
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = old.targetFriendlies[0];
        PlayerCharacter person = targetFriendlies[0];
        person.tacticVariation = Character.TacticVariation.UseGrenade;
        float range = 10f;
        isFlash = _isFlash;
        if (person.isPlayer() && person.isBreacher())
        {
            range = Statistics.GrenadeThrowDistance(person.ModifiedSpecial());
        }

        // If the old choice already had a target cell, the new choice is seeded with it. Otherwise
        // the new choice starts from nothing.
        if (old.ctl.cellToThrowTo != null)
        {
            ctl = new ChooseThrownLocation(person, range, old.ctl.cellToThrowTo, isFlash);
        }
        else
        {
            ctl = new ChooseThrownLocation(person, range, isFlash);
        }
        choice = ctl;
        choice.parentTactic = this;
        graphics = new List<PathNodeGraphic>();
    }

    public override void execute()
    {
        base.execute();
    }
    /// <summary>
    /// Builds the throw AI from the choice's target cell, door to open, lean cell and throw angle,
    /// plus the flash flag.
    /// </summary>
    public override void assignAI()
    {
        targetFriendlies[0].myAI = new ThrowGrenadeAI(targetFriendlies[0], ctl.cellToThrowTo, ctl.doorNeedToOpen,ctl.cellToLeanTo,ctl.angleToThrow, isFlash);
    }

    public override void executeLoop()
    {
        base.executeLoop();
    }
}
#endregion
#region UseItem
public class UseItem : Tactic
{
    /// <summary>
    /// Refers to the same object as choice, typed so that assignAI can read targetCharacters.
    /// </summary>
    ChooseUseItem useItem;
    public UseItem(PlayerCharacter person)
    {
        person.tacticVariation = Character.TacticVariation.UseConsumable;
        choice =  new ChooseUseItem(person);
        useItem = choice as ChooseUseItem;
        choice.parentTactic = this;
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = person;
    }
    public UseItem(UseItem old)
    {
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = old.targetFriendlies[0];
        targetFriendlies[0].tacticVariation = Character.TacticVariation.UseConsumable;
        choice = new ChooseUseItem(old.useItem);

        useItem = choice as ChooseUseItem;
        choice.parentTactic = this;
    }
    public override void execute()
    {
        base.execute();
    }

    /// <summary>
    /// Picks the AI from the consumable type of the character's selected item. Medpack and
    /// LargeMedpack both map to UseMedpackAI. Any other type leaves myAI unchanged.
    /// </summary>
    public override void assignAI()
    {
        EquipmentPiece.ConsumableType consumableType = targetFriendlies[0].SelectedItem.consumableType;
        if(consumableType == EquipmentPiece.ConsumableType.EnergyDrink)
        {
            targetFriendlies[0].myAI = new ChugEnergyDrinkAI(targetFriendlies[0]);
        }
        else if (consumableType == EquipmentPiece.ConsumableType.Medpack)
        {
            targetFriendlies[0].myAI = new UseMedpackAI(targetFriendlies[0], useItem.targetCharacters);
        }
        else if (consumableType == EquipmentPiece.ConsumableType.LargeMedpack)
        {
            targetFriendlies[0].myAI = new UseMedpackAI(targetFriendlies[0], useItem.targetCharacters);
        }
        else if (consumableType == EquipmentPiece.ConsumableType.Sniper)
        {
            // Needs at least one target character in the choice.
            targetFriendlies[0].myAI = new SniperTargetAI(targetFriendlies[0], useItem.targetCharacters[0]);
        }
    }

    public override void executeLoop()
    {
        base.executeLoop();
    }
}

#endregion
#region UseStabilize
public class UseStabilize : Tactic
{
    public ChooseStabilize useSpecial;
    public UseStabilize(UseStabilize old)
    {
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = old.targetFriendlies[0];
        targetFriendlies[0].tacticVariation = Character.TacticVariation.Stabilize;
        // The new choice is built from the old tactic's choice, and useSpecial is kept as a typed
        // reference to it.
        choice = new ChooseStabilize(old.useSpecial);
        useSpecial = choice as ChooseStabilize;
        choice.parentTactic = this;
    }
    public UseStabilize(PlayerCharacter person)
    {
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = person;
        targetFriendlies[0].tacticVariation = Character.TacticVariation.Stabilize;
        choice = new ChooseStabilize(person);
        useSpecial = choice as ChooseStabilize;
        choice.parentTactic = this;
    }

    public override void execute()
    {
        base.execute();
        AchievementManager.useTactic();
    }

    /// <summary>
    /// Moves the character next to the target's grid cell and marks the move as a revive of that
    /// target. Both casts rely on myAI having just been set to a MoveNextToCellAI.
    /// </summary>
    public override void assignAI()
    {
        targetFriendlies[0].myAI = new MoveNextToCellAI(targetFriendlies[0],useSpecial.targetCharacter.MyGridCell);
        (targetFriendlies[0].myAI as MoveNextToCellAI).revivingCharacter = true;
        (targetFriendlies[0].myAI as MoveNextToCellAI).characterToRevive = useSpecial.targetCharacter;

    }

    public override void executeLoop()
    {
        base.executeLoop();
    }
}
#endregion
#region WedgeDoor
public class WedgeDoor : Tactic
{
    public ChooseWedgeDoor cwd;
    public WedgeDoor(PlayerCharacter person)
    {
        // The variation recorded for wedging is Sprint.
        person.tacticVariation = Character.TacticVariation.Sprint;
        choice = new ChooseWedgeDoor(person);
        choice.parentTactic = this;
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = person;
        graphics = new List<PathNodeGraphic>();
        cwd = choice as ChooseWedgeDoor;
    }
    /// <summary>
    /// Reuses the old tactic's paths, curvedPaths and graphics instead of building new ones. Only
    /// the choice is rebuilt, and this constructor does not set tacticVariation.
    /// </summary>
    public WedgeDoor(WedgeDoor sprint)
    {
        targetFriendlies = new PlayerCharacter[1];
        targetFriendlies[0] = sprint.targetFriendlies[0];
        paths = sprint.paths;
        curvedPaths = sprint.curvedPaths;
        graphics = sprint.graphics;
        ChooseWedgeDoor oldChoice = sprint.choice as ChooseWedgeDoor;
        choice = new ChooseWedgeDoor(oldChoice);
        choice.parentTactic = this;
        cwd = choice as ChooseWedgeDoor;
    }
    /// <summary>
    /// Same cleanup as ThrowAndGo, with one extra step: the lines of all curved paths are also
    /// destroyed before the graphics go back to their pools.
    /// </summary>
    public override void execute()
    {
        base.execute();
        AchievementManager.useTactic();
        if (cwd != null)
        {
            if (cwd.waypointPath != null)
            {
                cwd.waypointPath.clear();
            }
        }
        foreach (CurvedPath curve in curvedPaths)
        {
            curve.destroyLine();
        }
        foreach (PathNodeGraphic graphic in graphics)
        {
            graphic.SetActive(false);
            graphic.ReturnToPool();
        }
    }
    public void disableVisuals()
    {
        foreach (PathNodeGraphic graphic in graphics)
        {
            graphic.SetEnabled(false);
            graphic.SetActive(false);
        }
        cwd.waypointPath.clearCurveSegments();
        cwd.waypointPath.clearTickMarks();
    }

    /// <summary>
    /// Walks the first path with the wedge flag set. The door to wedge is the path's last cell and
    /// the wedge is applied from the second-last cell, so the path needs at least two cells.
    /// </summary>
    public override void assignAI()
    {
        targetFriendlies[0].myAI = new MoveAlongCurvedPathAI((Character)targetFriendlies[0], paths[0], curvedPaths[0]);
        (targetFriendlies[0].myAI as MoveAlongCurvedPathAI).isWedgeMan = true;
        (targetFriendlies[0].myAI as MoveAlongCurvedPathAI).doorToWedge = paths[0].lastCell();
        (targetFriendlies[0].myAI as MoveAlongCurvedPathAI).cellToWedgeFrom = paths[0].secondLastCell();
    }

    public override void executeLoop()
    {
        base.executeLoop();
    }
}
#endregion
