/*
 * Fills one soldier card from the save entry for this index in the selected squad. Refresh reads
 * that save, stores the values in the public fields and then passes them through the properties,
 * whose setters push each value to the child widgets found in Start. The card registers with the
 * SelectedSquad save so that changes there call Refresh, and it removes itself if the Name or
 * Class child is missing.
 */
using System;
using UnityEngine;

/// <summary>
/// Squad member card.
/// </summary>
[AddComponentMenu("MetroUI/Squad Member Card")]
public class MetroSquadMemberCard : MonoBehaviour, IRefreshable
{
    public string name;
    public string soldierClass;
    public float experience;
    public int index;
    public int portraitIndex;
    
    private UILabel labelName;
    private TextMesh labelClass;
    private UILabel labelLevel;
    private UISlider sliderHealth;

    private UITexture portrait;
    
    public string Name
    {
        get { return name; }
        set
        {
            name = value;
            // Each setter checks its widget because OnEnable can call Refresh before Start has
            // looked the widgets up.
            if (labelName)
            {
                // Each space becomes a line break, so a two-word name prints on two lines.
                labelName.text = name.Replace(' ', '\n');
            }
        }
    }

    public string Class
    {
        get { return soldierClass; }
        set
        {
            soldierClass = value;
            if (labelClass)
            {
                labelClass.text = soldierClass.ToUpper();
            }
        }
    }

    public float Experience
    {
        get { return experience; }
        set
        {
            experience = value;
            if (sliderHealth)
            {
                sliderHealth.sliderValue = Mathf.Clamp(experience, 0f, 1f);
            }
        }
    }

    public int PortraitIndex
    {
        get
        {
            return portraitIndex;
        }
        set
        {
            portraitIndex = value;

            if (portrait)
            {
                int p = value;
                portrait.material = (Material) Resources.Load("Portraits/Mug" + p, typeof(Material));
            }
        }
    }
    
    #region Unity
    private void Start()
    {
        labelName = MetroHelper.GetComponent<UILabel>(transform, "Name");
        labelLevel = MetroHelper.GetComponent<UILabel>(transform, "Level");
        labelClass = MetroHelper.GetComponent<TextMesh>(transform, "Class");
        sliderHealth = MetroHelper.GetComponent<UISlider>(transform, "Health");

        portrait = MetroHelper.GetComponent<UITexture>(transform, "Profile");

        // Without these children the component destroys itself and returns before registering the
        // refresh link.
        if (labelName == null || labelClass == null)
        {
            Debug.Log("One or more UI elements missing from child objects!");
            UnityEngine.Object.Destroy(this);
            return;
        }
        MetroData.Instance.GetSave("SelectedSquad").AddRefreshLink(this);
        Refresh();
    }

    private void OnEnable()
    {

        Refresh();
    }

    private void OnDestroy()
    {
        MetroData.Instance.GetSave("SelectedSquad").RemoveRefreshLink(this);
    }
    #endregion

    #region IRefreshable
    public void Refresh()
    {
        int squadIndex = PlayerValues.CurrentlySelectedSquadIndex;
        MetroSaveDataSquaddie squaddie = (MetroSaveDataSquaddie)MetroData.Instance.GetSave("Sq" + squadIndex + "Squaddie" + index);
        name = squaddie.name;
        soldierClass = squaddie.mySpecializationString();
        if (labelLevel == null)
        {
            labelLevel = MetroHelper.GetComponent<UILabel>(transform, "Level");
        }
        int level = squaddie.level;
        labelLevel.text = "LVL " + level;
        // At level 30 or above the bar shows empty. Below that, experience is scaled against the
        // amount needed for the next level, e.g. 50 out of 200 gives 0.25, and InverseLerp keeps
        // the result between 0 and 1.
        if (level >= 30)
        {
            experience = 0;
        }
        else
        {
            experience = Mathf.InverseLerp(0, Statistics.experienceToNextLevel(level + 1), squaddie.experience);
        }
        portraitIndex = squaddie.portrait;
        // Passing the fields through the properties updates the name, class, bar and portrait
        // widgets.
        Name = name;
        Class = soldierClass;
        Experience = experience;
        PortraitIndex = portraitIndex;

        // Registers the soldier's name with the header bar under the key soldier plus index.
        MetroHeaderBar.Instance.SetReplacer("soldier" + index, name);
    }
    #endregion
}
