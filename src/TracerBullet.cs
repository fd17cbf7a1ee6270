/*
 * A pooled tracer drawn as a two-point line that flies forward until it nears the first
 * environment or obstruction hit. InitializeBullet places the start and draw points, raycasts up
 * to 120 units to find the travel distance, and adds the tracer to the pool manager's ticking
 * list. Tick then advances both points each frame and returns the tracer to the pool once the
 * distance runs out. With isFrozenSynapse set, the start point stays fixed, so the line stretches
 * instead of moving.
 */
using UnityEngine;

public class TracerBullet : PooledObject
{
	public float lifeSpan = 2f;

	public float length = 1f;
	
	public float maxHeight = 1.75f;

	public float distanceToTravel = 0.0f;

	public float speed = 124f;

	public Transform startPoint;

	public Vector3 endPoint;

	private float remainingLife;

	public bool init = false;

	public LineRenderer myLine;
	
	public Transform lineDrawPoint;
	
	public RaycastHit hitInfo;

	public bool inPlay = false;
	
	private bool useDeltaTime = false;
	
	public bool isFrozenSynapse = false;


	public override void WakeUp()
	{
		myLine.enabled = false;
	}
	
	public override void Tick()
	{
		// Tracers timed by Time.deltaTime freeze when timeScale is near zero; those timed by
		// GarnotixTimer keep ticking.
		if (Time.timeScale<0.1f && useDeltaTime)
		{
			return;
		}

		if (inPlay)
		{
			float td = (useDeltaTime) ? Time.deltaTime : GarnotixTimer.deltaTime;
			
			remainingLife -= td;
			
			distanceToTravel -= td*speed;
			
			if (distanceToTravel>0)
			{
				if (!isFrozenSynapse)
				{
					startPoint.Translate(Vector3.forward * td *speed);
				}

				lineDrawPoint.Translate(Vector3.forward * td *speed);

				myLine.SetPosition(0,startPoint.position);
				myLine.SetPosition(1,lineDrawPoint.position);
			}
			else
			{
				ReturnToPool();
			}
		
		}
	}
	
	
	public void InitializeBullet(Vector3 pos, Vector3 rot, float _length)
	{
		InitializeBullet (pos, rot, _length, true);
	}
	
	public void InitializeBullet(Vector3 pos, Vector3 rot, float _length, bool _useDeltaTime)
	{
		// Detached so the tracer doesn't follow its previous parent; ReturnToPool puts it back
		// under the pool manager.
		transform.parent = null;
		length = _length;
		myLine.enabled = true;

		remainingLife = lifeSpan;
		
		
		startPoint.position = pos;
		
		startPoint.forward = rot;
		
		lineDrawPoint.position = startPoint.position;
		lineDrawPoint.rotation = startPoint.rotation;
		// The draw point starts length units ahead along the shot, which gives the line its
		// initial length.
		lineDrawPoint.Translate( Vector3.forward * length);
		
		
		
		inPlay = true;
		
		useDeltaTime = _useDeltaTime;
		
		
		RaycastHit hit;
	
		if(Physics.Raycast(startPoint.position, startPoint.forward,out hit, 120, LayerMasks.environmentAndObstructions))
		{
			distanceToTravel = hit.distance;
		}
		else
		{
			distanceToTravel = 120;
		}
		
		// The tracer stops short of the hit by three quarters of its length. For example, a hit at
		// 50 with length 4 leaves 47 units, which lasts about 0.38 s at speed 124.
		distanceToTravel -= length*0.75f;
		
		PoolManager.p.tickingObjects.Add(this);
	}
	
	
	
	public override void ReturnToPool()
	{
		transform.parent = PoolManager.p.transform;
		myLine.enabled = false;
		
		base.ReturnToPool();
	}
}
