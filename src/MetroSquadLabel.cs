/*
 * Shows the selected squad's team name on a UILabel or TextMesh and keeps a matching flag sprite
 * beside it. The component registers with the SelectedSquad save in Start and unregisters in
 * OnDestroy, so that save can call Refresh; OnEnable also refreshes. Refresh writes the name
 * first, then finds or builds a FlagSprite sibling under the same parent and picks its sprite from
 * the squad index.
 */
using UnityEngine;

/// <summary>
/// Display the Squad Name in a UILabel.
/// </summary>
public class MetroSquadLabel : MonoBehaviour, IRefreshable
{
    #region Unity
    private void Start()
    {
        ((MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad")).AddRefreshLink(this);
    }

    private void OnDestroy()
    {
        ((MetroSaveDataSquad)MetroData.Instance.GetSave("SelectedSquad")).RemoveRefreshLink(this);
    }

    private void OnEnable()
    {
        Refresh();
    }
    #endregion

    #region IRefreshable
    public void Refresh()
    {
        int squadIndex = PlayerValues.CurrentlySelectedSquadIndex;
        MetroListDataSquad squad = MetroData.Instance.Get("Squads", "Squad" + squadIndex) as MetroListDataSquad;
        // The name is only written when list data exists for this squad; the flag step below runs
        // either way.
        if (squad)
        {
            // A UILabel takes priority; without one, the name goes to a TextMesh on the same
            // object.
            if ((UILabel)GetComponent<UILabel>())
            {
                ((UILabel)GetComponent<UILabel>()).text = ((MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + squadIndex)).teamName;
            }
            else
            {
                GetComponent<TextMesh>().text = ((MetroSaveDataSquad)MetroData.Instance.GetSave("Squad" + squadIndex)).teamName;
            }
        }

        Transform flagSpriteTransform = MetroHelper.GetChild(transform.parent, "FlagSprite");
        GameObject flagSpriteGameObject = flagSpriteTransform == null ? null : flagSpriteTransform.gameObject;
        UISprite flagSprite = null;
        // With no FlagSprite sibling yet, one is built that copies position, scale, pivot and
        // atlas from the Background sibling, or from TeamData when Background is absent, so the
        // flag lines up with it.
        if (flagSpriteGameObject == null)
        {
            flagSpriteGameObject = new GameObject("FlagSprite");
            flagSpriteGameObject.transform.parent = transform.parent;
            UISprite backgroundSprite = MetroHelper.GetComponent<UISprite>(transform.parent, "Background");
            if (backgroundSprite == null)
            {
                backgroundSprite = MetroHelper.GetComponent<UISprite>(transform.parent, "TeamData");
            }
            flagSpriteGameObject.transform.localPosition = backgroundSprite.transform.localPosition;
            flagSpriteGameObject.transform.localScale = backgroundSprite.transform.localScale;
            flagSprite = flagSpriteGameObject.AddComponent<UISprite>();
            flagSprite.pivot = backgroundSprite.pivot;
            flagSprite.atlas = backgroundSprite.atlas;
            flagSprite.depth = 1;
        }
        else
        {
            flagSprite = flagSpriteGameObject.GetComponent<UISprite>();
        }

        // The squad index is read directly as a TeamType. Objects named Label or Squads get the
        // full flag and others get the Slim variant; e.g. Canada on an object named Label gives
        // CanadianFlag, elsewhere CanadianFlagSlim.
        switch ((PlayerValues.TeamType)squadIndex)
        {
            case PlayerValues.TeamType.Canada:
                flagSprite.spriteName = (gameObject.name == "Label" || gameObject.name == "Squads") ? "CanadianFlag" : "CanadianFlagSlim";
                flagSprite.color = Color.white;
                break;
            case PlayerValues.TeamType.UK:
                flagSprite.spriteName = (gameObject.name == "Label" || gameObject.name == "Squads") ? "UKFlag" : "UKFlagSlim";
                flagSprite.color = Color.white;
                break;
            case PlayerValues.TeamType.Germany:
                flagSprite.spriteName = (gameObject.name == "Label" || gameObject.name == "Squads") ? "GermanFlag" : "GermanFlagSlim";
                // Germany and Russia are drawn at half opacity, the other flags at full white.
                flagSprite.color = new Color(1f, 1f, 1f, 0.5f);
                break;
            case PlayerValues.TeamType.Russia:
                flagSprite.spriteName = (gameObject.name == "Label" || gameObject.name == "Squads") ? "RussianFlag" : "RussianFlagSlim";
                flagSprite.color = new Color(1f, 1f, 1f, 0.5f);
                break;
			//frozen synapse
            case PlayerValues.TeamType.FrozenSynapse:
                flagSprite.spriteName = (gameObject.name == "Label" || gameObject.name == "Squads") ? "FrozenSynapseFlag" : "FrozenSynapseFlagSlim";
                flagSprite.color = Color.white;
				break;
			
            // Any index not matched above falls back to the US flag.
            default:
                flagSprite.spriteName = (gameObject.name == "Label" || gameObject.name == "Squads") ? "USFlag" : "USFlagSlim";
                flagSprite.color = Color.white;
                break;
        }
    }
    #endregion
}
