/*
 * Lets the player pick a room by clicking or tapping its overhead marker. Both constructors show
 * every room's overhead renderers and spawn an intel icon, checkChoice moves the selection and the
 * icon, and cancel or confirm hide the overheads and the icon again.
 */
using UnityEngine;


public class ChooseRoom : Choice
{
    public Room selectedRoom;


    public PlayerCharacter character;

    OverlayElement icon;
    public ChooseRoom(PlayerCharacter pc)
    {
        character = pc;
        selectedRoom = null;
        foreach(Room room in Room.allRooms)
        {
            foreach(UnityEngine.Renderer  judgement in room.roomOverheads)
            {
                judgement.gameObject.SetActive(true);
                judgement.enabled = true;
            }
        }
        // No room is selected yet, so the icon starts at a fixed position and is moved onto a room
        // once one is picked.
        icon = OverlayManager.m.SpawnRoomIntelIcon(new Vector3(55555, 55555, 55555) );
    }
    /// <summary>
    /// Rebuilds a choice from an earlier one, keeping its character and selection and placing the
    /// icon over the selected room's center.
    /// </summary>
    public ChooseRoom(ChooseRoom oldChoice)
    {
        character = oldChoice.character;
        selectedRoom = oldChoice.selectedRoom;
        foreach (Room room in Room.allRooms)
        {
            foreach (UnityEngine.Renderer judgement in room.roomOverheads)
            {
                judgement.gameObject.SetActive(true);
                judgement.enabled = true;
            }
        }
        if (selectedRoom != null)
        {
            Vector3 spot = selectedRoom.centerPosition;
            spot.y = 5f;
            icon = OverlayManager.m.SpawnRoomIntelIcon(spot);
        }
        else
            icon = OverlayManager.m.SpawnRoomIntelIcon(new Vector3(55555, 55555, 55555));
    }

    public override bool legalToConfirm()
    {
        return selectedRoom != null;
    }
    public override void checkChoice()
    {

        base.checkChoice();

        GarnotixInput.Tick();

        RaycastHit hit;

        // Selects only while the button is held, the pointer is not over a UI object, the finger
        // has not moved since first touching, and a ray hits the roomOverheads layer within 1000
        // units.
        if(GarnotixInput.GetMouseButton() && !UICamera.hoveredObject && !GarnotixInput.FingerMovedOnFirstDown() &&
            Physics.Raycast(GameManager.m.gameCamera.camera.ScreenPointToRay(GarnotixInput.lastPosition), out hit, 1000f, LayerMasks.roomOverheads))
        {
          // The room index is the second comma-separated field of the collider name; for example,
          // "overhead,3" selects Room.allRooms[3]. A name without an integer there throws.
          int i =  int.Parse( hit.collider.name.Split(',')[1] );
            selectedRoom = Room.allRooms[i];
            // Uses the room's intel icon transform when it is set, otherwise its center, and then
            // fixes the height at 5.
            Vector3 spot = selectedRoom.roomIntelIconLocation ? selectedRoom.roomIntelIconLocation.position : selectedRoom.centerPosition;
            spot.y = 5f;
            icon.worldPosition = spot;
        }
    }

    public override void choiceCanceled()
    {
        foreach (Room room in Room.allRooms)
        {
            foreach (UnityEngine.Renderer judgement in room.roomOverheads)
            {
          
                judgement.enabled = false;
            }
        }
        icon.isActive = false;
    }
    public override void choiceConfirmed(bool confirmAudio = true)
    {
        foreach (Room room in Room.allRooms)
        {
            foreach (UnityEngine.Renderer judgement in room.roomOverheads)
            {

                judgement.enabled = false;
            }
        }
        // Claims the character's grid cell before recomputing path legality and assigning the AI.
        character.MyGridCell.claim();
        GameManager.m.makeCurrSoldierPathsLegal();
        icon.isActive = false;
        parentTactic.assignAI();
    }
}
