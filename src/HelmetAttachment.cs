/*
 * Gear piece that holds a reference to a Helmet in helmetParent.
 */
using UnityEngine;

public class HelmetAttachment : Gear 
{
	public Helmet helmetParent;
}
