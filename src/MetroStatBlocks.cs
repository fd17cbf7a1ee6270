/*
 * Draws a value as a row of sprite blocks, where each block covers an equal share of 0 to 1 and
 * the last lit block is scaled horizontally to show a partial fill. A second row of back blocks
 * shows a change: setModifiedPercent tints it red for a drop or green for a rise. The back row is
 * filled to the larger of the two values and the front row to the smaller, so only the difference
 * shows in the tint.
 */
using UnityEngine;

public class MetroStatBlocks : MonoBehaviour {
	public UISprite[] blocks;
	public UISprite[] backBlocks;
	
	public UISprite icon;
	
	public float percentSetTo;
	
	public void setSpriteIcon(string attribute)
	{
		icon.gameObject.SetActive(false);
	}
	
	public void setBlockColor(Color color)
	{
		for (int i = 0; i < blocks.Length; i++) {
			blocks[i].color = color;
		}
	}
	
	public void setBackBlockColor(Color color)
	{
		for (int i = 0; i < backBlocks.Length; i++) {
			backBlocks[i].color = color;
		}
	}
	
	public void hideBackBlocks()
	{
		for (int i = 0; i < backBlocks.Length; i++) {
			backBlocks[i].enabled = false;
		}
	}
	
	public void setPercent(float perc)
	{
		// Example with 4 blocks and perc 0.6: blocks 0 and 1 end at or below 0.5 and show at full
		// scale. Block 2 starts at 0.5 and scales to (0.6 - 0.5) / 0.25 = 0.4. Block 3 starts at
		// 0.75, which is above 0.6, so it is hidden.
		float percentagePerBlock = 1.0f / blocks.Length;
		
		float previousPercentStage = 0.0f;    // if the perc passes 0.5, the current progression will be at 0.0
		
		for (int i = 0; i < blocks.Length; i++) {
			
			if (previousPercentStage > perc) {
				blocks[i].enabled = false;
			} else if (((i+1) * percentagePerBlock) < perc) {
				blocks[i].enabled = true;
				blocks[i].transform.localScale = new Vector3(1,1,1);
			} else {
				blocks[i].enabled = true;
				float newPercentage = ((perc - previousPercentStage) / percentagePerBlock);
				blocks[i].transform.localScale = new Vector3(newPercentage,1,1);
			}
			
			previousPercentStage = (i+1)*percentagePerBlock;
		}
	}
	
	public void setPercentBack(float perc)
	{
		// Uses the same fill rule as setPercent, applied to the back row.
		float percentagePerBlock = 1.0f / backBlocks.Length;
		
		float previousPercentStage = 0.0f;    // if the perc passes 0.5, the current progression will be at 0.0
		
		for (int i = 0; i < backBlocks.Length; i++) {
			
			if (previousPercentStage > perc) {
				backBlocks[i].enabled = false;
			} else if (((i+1) * percentagePerBlock) < perc) {
				backBlocks[i].enabled = true;
				backBlocks[i].transform.localScale = new Vector3(1,1,1);
			} else {
				backBlocks[i].enabled = true;
				float newPercentage = ((perc - previousPercentStage) / percentagePerBlock);
				backBlocks[i].transform.localScale = new Vector3(newPercentage,1,1);
			}
			
			previousPercentStage = (i+1)*percentagePerBlock;
		}
	}
	
	public void setModifiedPercent(float oldPerc, float newPerc)
	{
		if (oldPerc == newPerc) {
			setPercent(newPerc);
		}
		
		else if (oldPerc > newPerc) {
			setBackBlockColor(new Color(0.8f, 0.0f, 0.2f));
			setPercent(newPerc);
			setPercentBack(oldPerc);
		}
		
		else {
			setBackBlockColor(new Color(0.3f, 0.9f, 0.2f));
			setPercentBack(newPerc);
			setPercent(oldPerc);
		}
	}
	
	// 0<= perc <= 1
	public void setValue(float value, float min, float max)
	{
		// Maps value linearly from min..max onto 0..1 and clamps it. For example, value 30 with
		// min 10 and max 60 gives 20 / 50 = 0.4, which is stored in percentSetTo and drawn on the
		// front row.
		float percentageOffset = max - min;
		float rawPercStage = value - min;
		
		float percStage = rawPercStage / percentageOffset;
		
		percStage = Mathf.Clamp(percStage, 0.0f, 1.0f);
		
		percentSetTo = percStage;
		
		setPercent(percStage);
	}
	
	
	
}
