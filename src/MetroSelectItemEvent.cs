/*
 * Passes a click to the linked list item's OnSelect, ignoring it while the menu slider is
 * scrolling.
 */
using UnityEngine;

[AddComponentMenu("MetroUI/OnClick Select Item")]
public class MetroSelectItemEvent : MonoBehaviour
{
    public MetroListDataItem dataItem;
    
    void OnClick()
    {
       if (MetroUISlider.Instance.NotScrolling())
       {
            dataItem.OnSelect();
       }
    }
}
