/*
 * Scrolls credits upward at scrollSpeed units per second while the world x position is below 1,
 * wrapping back to initY after passing maximumY.
 */
using UnityEngine;
public class MetroCreditsScroll : MonoBehaviour 
{
    private bool offScreen = true;
    public int maximumY = 300;
    public float scrollSpeed = 100;
    public int initY = -666;

    void OnEnable()
    {
        transform.localPosition = new Vector3(355, initY);
    }
    // Update is called once per frame
    void Update()
    {
        if(transform.position.x < 1)
        {
            transform.localPosition = transform.localPosition + new Vector3(0, scrollSpeed*Time.deltaTime,0);
            if (transform.localPosition.y > maximumY)
            {
                // The wrap also sets z to -125, while OnEnable leaves z at zero.
                transform.localPosition = new Vector3(355, initY, -125);

            }
        }
    }
}
