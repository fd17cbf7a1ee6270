/*
 * Wraps a UILabel as a button, passing text, font and color through to it. It can stretch the
 * background sprite horizontally and lock the button behind a star count.
 */
using UnityEngine;

//CUSTOM BUTTON
public class PCBackgroundyLabel : MonoBehaviour
{
	public UILabel myLabel; 
	public UISprite backgroundButton;
    public UISprite starIcon;
    public UILabel starCountLabel;

	//MIMIC UILABEL
	public string text {
		get { return myLabel.text; }
		set { myLabel.text = value; }
	}
	public UIFont font{
		get { return myLabel.font; }
		set { myLabel.font = value; }
	}
	public Color color {
		get { return myLabel.color; }
		set { myLabel.color = value; }
	}
    public float backgroundScale
    {
        // Changes only the x scale and keeps the background's current y and z. There is no getter.
        set { backgroundButton.transform.localScale = new Vector3(value, backgroundButton.transform.localScale.y,backgroundButton.transform.localScale.z); }
    }

    public void setStarStuff(int starsRequired)
    {
        // Unlocked when the player's total meets the requirement: the star icon is hidden and the
        // collider is enabled so the button can be clicked. Otherwise it is locked and shows the
        // required count; for example, 5 stars against a requirement of 8 shows "8" and disables
        // the collider.
        if (PlayerValues.totalStars >= starsRequired)
        {
            starIcon.gameObject.SetActive(false);
            starCountLabel.text = string.Empty;
            this.collider.enabled = true;
        }
        else
        {
            starIcon.gameObject.SetActive(true);
            starCountLabel.text = "" + starsRequired;
            this.collider.enabled = false;
        }
    }
}
