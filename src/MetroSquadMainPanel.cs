/*
 * Shows one squad member's weapon icon and preview mesh on the squad main panel, for the squaddie
 * at soldierIndex in the selected squad. Start registers this panel as a refresh link on the
 * selected squad's save and on that squaddie's save, so either can call Refresh. OnDestroy removes
 * both links.
 */
using UnityEngine;

/// <summary>
/// Squad Main Panel.
/// </summary>
[AddComponentMenu("MetroUI/Squad Main Panel")]
public class MetroSquadMainPanel : MonoBehaviour, IRefreshable
{
    public int soldierIndex;

    private string linkedSquaddieKey;

    public void Awake()
    {
        MetroSoldierPreview soldier = MetroHelper.GetComponent<MetroSoldierPreview>(transform, "Soldier");
        soldier.squaddieIndex = soldierIndex;
    }

    public void Start()
    {
        MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
        squad.AddRefreshLink(this);
        // The key has the form "Sq" + squad index + "Squaddie" + soldier index, for example
        // "Sq0Squaddie2". Refresh builds the same form to read the squaddie.
        linkedSquaddieKey = "Sq" + squad.SquadIndex + "Squaddie" + soldierIndex;
        MetroData.Instance.GetSave(linkedSquaddieKey).AddRefreshLink(this);
        Refresh();
    }

    private void OnDestroy()
    {
        MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
        squad.RemoveRefreshLink(this);
        // The key is null if Start never ran, and in that case only the squad link is removed.
        if (linkedSquaddieKey != null)
        {
            MetroData.Instance.GetSave(linkedSquaddieKey).RemoveRefreshLink(this);
        }
    }

    public void Refresh()
    {
        UISprite weaponIcon = MetroHelper.GetComponent<UISprite>(transform, "WeaponIcon");
        MetroSaveDataSquad squad = (MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad");
        int squadIndex = squad.SquadIndex;
        MetroSaveDataSquaddie soldier = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadIndex + "Squaddie" + soldierIndex);
        MetroListDataWeapon gun = (MetroListDataWeapon)MetroData.Instance.Get("Guns", soldier.gun);
        // If the squaddie's gun id finds no weapon, the "1M4A1" entry is used instead.
        if (!gun)
        {
            gun = (MetroListDataWeapon)MetroData.Instance.Get("Guns", "1M4A1");
        }
        string gunIcon = gun.icon;
        // A gun with a GunSave entry under its gunId shows the icon of the weapon named by its
        // originalGunId, when that weapon is found. The atlas still comes from gun.
        if (MetroSaveDataGuns.GunSave.ContainsKey(soldier.gunId))
        {
            MetroListDataWeapon originalWeapon = (MetroListDataWeapon)MetroData.Instance.Get("Guns", MetroSaveDataGuns.GunSave[soldier.gunId].originalGunId);
            if (originalWeapon != null)
            {
                gunIcon = originalWeapon.icon;
            }
        }
        
        weaponIcon.atlas = gun.getIconAtlas();
        weaponIcon.spriteName = gunIcon;
        weaponIcon.transform.localScale = new Vector3(400, 228, 0);

        MetroSoldierPreview soldierPreview = MetroHelper.GetComponent<MetroSoldierPreview>(transform, "Soldier");
        soldierPreview.squaddieIndex = soldierIndex;
        soldierPreview.Refresh();
    }
}
