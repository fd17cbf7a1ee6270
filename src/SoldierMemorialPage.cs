/*
 * Memorial page that lists one SoldierMemorialHolder card per fallen soldier. initialize builds
 * the cards once under viewingParent, and Update scrolls that parent with the scroll bar when
 * there are more than three cards.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoldierMemorialPage : PCMenu {
	
	public List<SoldierMemorialHolder> memorialHolders;
	public Transform viewingParent;
	public PCScrollBar viewingScrolly;
	public GameObject scrollBackground;
	public UILabel noneDeadLabel;
	
	
	private bool isInitialized;

	public override void activateMenu(int num)	{
		base.activateMenu(num);
		initialize();
	}

	
	void Update()	{
		// With five cards, amountToMove is (5-3)*300 = 600, so a scroll point of 0.5 lifts the
		// list by 300 units.
		if(viewingParent.childCount > 0)	{
			int numDead = memorialHolders.Count;
			
			if(numDead < 4)	{
				return;
			}
			
			float percent = viewingScrolly.ScrollPoint;
			float amountToMove = (numDead - 3) * 300;
			
			viewingParent.transform.localPosition = new Vector3(0, Mathf.Lerp(0, amountToMove, percent), 0);
		}
	}
	
	public void initialize()	{
		// Once the cards are built, later activations reuse them instead of adding a second set.
		if(isInitialized)	{
			return;
		}
		
		int numDead = PizzaPrefs.GetInt("numDeadGuys", 0);
		
		if(numDead <= 0)	{
			
			noneDeadLabel.gameObject.SetActive(true);
		}	else	{
			noneDeadLabel.gameObject.SetActive(false);
		}
		
		// Three cards or fewer hide the scroll bar, which matches Update: it does not scroll below
		// four cards.
		if(numDead <= 3)	{
			scrollBackground.SetActive(false);
			viewingScrolly.gameObject.SetActive(false);
		}	else	{
			scrollBackground.SetActive(true);
			viewingScrolly.gameObject.SetActive(true);
		}

		memorialHolders = new List<SoldierMemorialHolder>();
	for(int i=0; i<numDead; i++)	{
		GameObject holderObject = Instantiate(Resources.Load("SoldierMemorial") as GameObject) as GameObject;
		holderObject.transform.parent = viewingParent;
		holderObject.transform.localScale = Vector3.one;
		// Cards start at y 190 and step down 200 units per index, and index i also selects the
		// DeadSoldier record shown.
		holderObject.transform.localPosition = new Vector3(-126.8f, 190 - (200 * i), 90f);
		SoldierMemorialHolder holder = holderObject.GetComponent<SoldierMemorialHolder>();

		holder.setToFallenSoldier(i);
		
		memorialHolders.Add(holder);
	}
		isInitialized = true;
	}
}
