/*
 * Pulses the alpha of a label or a sprite up and down between 0 and 1 every frame, reversing at
 * each end. The label takes priority when both are set, and nothing happens when neither is.
 */
using UnityEngine;

public class FadeFlicker : MonoBehaviour
{
	/// <summary>
	/// Alpha change per second, so 0.5 takes two seconds for one full fade.
	/// </summary>
	public float rate = 0.5f;

	public UILabel label;

	public UISprite sprite;

	private bool useLabel;

	private bool useSprite;

	/// <summary>
	/// Starts false, so the first pass fades up.
	/// </summary>
	private bool fadeDown;

	private void Start()
	{
		if (label != null)
		{
			this.useLabel = true;
		}
		else if (sprite != null)
		{
			this.useSprite = true;
		}
	}

	private void Update()
	{
		if (useLabel)
		{
			if (fadeDown)
			{
				label.color -= new Color(0f, 0f, 0f, rate * Time.deltaTime);
				if (label.color.a <= 0f)
				{
					fadeDown = false;
				}
			}
			else
			{
				label.color += new Color(0f, 0f, 0f, rate * Time.deltaTime);
				if (label.color.a >= 1f)
				{
					fadeDown = true;
				}
			}
		}
		else if (useSprite)
		{
			if (fadeDown)
			{
				sprite.color -= new Color(0f, 0f, 0f, rate * Time.deltaTime);
				if (sprite.color.a <= 0f)
				{
					fadeDown = false;
				}
			}
			else
			{
				sprite.color += new Color(0f, 0f, 0f, rate * Time.deltaTime);
				if (sprite.color.a >= 1f)
				{
					fadeDown = true;
				}
			}
		}
	}
}
