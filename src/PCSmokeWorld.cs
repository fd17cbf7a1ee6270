/*
 * Slows the smoke particle systems and glides the smoke transform toward the selected position.
 * After four seconds it starts sampling frame rates and deactivates itself if they run too low.
 */
using UnityEngine;
using System.Collections.Generic;

public class PCSmokeWorld : MonoBehaviour 
{
    private const int numFramesToRecord = 30;

    private const float targetFramesPerSecond = 20.0f;

	public enum SmokePosition
	{
		MainPos,
		SemiHiddenPos
	}
	
	public static PCSmokeWorld instance;
	
	public Transform smock;
	public Vector3 mainPos;
	public Vector3 semiHiddenPos;
	
	public SmokePosition smokePosition;
	
	public ParticleSystem[] systems;

    public List<float> framerates;

	private float awakeTime = -666.0f;
	
	void Awake () 
	{
		instance = this;
        framerates = new List<float>();
		
		for( int i = 0; i < systems.Length; i++ )
		{
			systems[i].playbackSpeed = 1.0f;
		}
		
		awakeTime = Time.time;
		for (int j = 0; j < systems.Length; ++j)
		{
			systems[j].playbackSpeed = 0.07f;
		}
	}

	void Update () 
	{
		if( Time.time - awakeTime > 4 )
		{
			// Keeps a 30-sample window of instantaneous frame rates (1 / deltaTime); once the
			// window is full it sorts them and disables the whole object when sample 15 is below
			// 20 fps.
			if( framerates.Count >= numFramesToRecord )
			{
				framerates.RemoveAt(0);
			}

			framerates.Add( 1.0f / Time.deltaTime );
			if( framerates.Count >= numFramesToRecord )
			{
				framerates.Sort();
				if( framerates[15] < targetFramesPerSecond )
				{
					gameObject.SetActive(false);
					return;
				}
			}
		}

		// The smoke moves at 0.2 units per second toward whichever target smokePosition selects.
		if( smokePosition == SmokePosition.MainPos )
			smock.localPosition = Vector3.MoveTowards(smock.localPosition, mainPos, Time.deltaTime * 0.2f);
		else if( smokePosition == SmokePosition.SemiHiddenPos )
			smock.localPosition = Vector3.MoveTowards(smock.localPosition, semiHiddenPos, Time.deltaTime * 0.2f);
	}
}
