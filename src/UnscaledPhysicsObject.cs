/*
 * Moves a GameObject with its own velocity, acceleration and drag, stepped by
 * Time.unscaledDeltaTime so it keeps moving when Time.timeScale is slowed or zero. It registers
 * with UnscaledPhysicsController on Start and is removed on destroy or when collision is disabled.
 * CheckCollision runs either a 3D sphere test or a 2D circle test against a list of objects and
 * returns contacts as UnscaledCollision values. The Send methods broadcast enter, stay and exit
 * messages to this GameObject's scripts.
 */
using UnityEngine;
using System.Collections.Generic;
using AlbeTix.CrossPromotion;


public class UnscaledPhysicsObject : MonoBehaviour
{
	[SerializeField]
	private bool is3D = true;

	[SerializeField]
	private Vector3 _velocity;

	[SerializeField]
	private Vector3 _acceleration;

	[SerializeField]
	private float _drag;

	[SerializeField]
	private Vector3 _localVelocity;

	[SerializeField]
	public float physicsStep = 0.02f;

	private bool isKinematic;

	public bool Is3D { get { return is3D; } set { is3D = value; } }

	public Vector3 velocity 
	{
		get 
		{	
			return _velocity	; 
		}
		set
		{
			_velocity = value;
		}
	}
	public Vector3 acceleration 
	{
		get 
		{	
			return _acceleration ; 
		}
		set
		{
			_acceleration = value;
		}
	}
	public float drag 
	{
		get 
		{	
			return _drag; 
		}
		set
		{
			_drag = value;
		}
	}
	public Vector3 localVelocity 
	{
		get 
		{	
			return _localVelocity; 
		}
		set
		{
			_localVelocity = value;
		}
	}

	void Awake()
	{		
		isKinematic = false;
		_velocity = Vector3.zero;
		_drag = 0.0f;
		_acceleration = Vector3.zero;
	}

	/// <summary>
	/// Velocity set after Awake but before this first Start, for example right after Instantiate,
	/// is cleared here.
	/// </summary>
	void Start () 
	{
		_velocity = Vector3.zero;

		if(UnscaledPhysicsController.Instance)
		{
			UnscaledPhysicsController.Instance.AddPhysicsObject(this);
		}
	}

	void Update()
	{
		UpdateUnscaledPhysics();
	}
	
	/// <summary>
	/// Each frame applies acceleration first, then drag as a fraction of velocity, then moves the
	/// position. With drag 2 and a 0.02 s frame, velocity loses 2*0.02 = 4% per frame.
	/// </summary>
	void UpdateUnscaledPhysics()
	{
		_velocity+= _acceleration*Time.unscaledDeltaTime;
		_velocity += -(_velocity)*_drag*Time.unscaledDeltaTime;
		transform.position += _velocity*Time.unscaledDeltaTime;
	}

	void OnDrawGizmos()
	{
		// Draws the same scaled sphere the 3D check uses, but only for a SphereCollider.
		SphereCollider sph = GetComponent<Collider>() as SphereCollider;

		if( GetComponent<Collider>() && sph != null)
		{
			float r = sph.radius * transform.lossyScale.x;
			Vector3 center =  sph.transform.TransformPoint(sph.center);
			Gizmos.DrawWireSphere(center, r);
		}
    }

	/// <summary>
	/// Passing true removes the object from the controller and makes both checks return nothing.
	/// Passing false registers it again, but a destroyed component is removed instead.
	/// </summary>
	public void SetCollisionDisabled(bool value)
	{


		if(!value && this)
		{
			UnscaledPhysicsController.Instance.AddPhysicsObject(this);
		}
		else
		{
			UnscaledPhysicsController.Instance.RemovePhysicsObject(this);
		}
		isKinematic = value;
	}



	void OnDestroy()
	{
		if(UnscaledPhysicsController.Instance)
		{
			UnscaledPhysicsController.Instance.RemovePhysicsObject(this);
		}
	}
	#pragma warning disable 

	/// <summary>
	/// Runs only for a non-kinematic object with a SphereCollider. Each other object whose bounds
	/// overlap is raycast against its own collider over 2r, starting from this sphere's far side,
	/// so the hit gives the contact point and surface normal.
	/// </summary>
	public List<UnscaledCollision> CheckCollision3D(List<UnscaledPhysicsObject> allPhysicsObjects)
	{
		List<UnscaledCollision> collisions = new List<UnscaledCollision>();

		if(GetComponent<Collider>() as SphereCollider && !isKinematic)
		{
			SphereCollider sphereCol = GetComponent<Collider>() as SphereCollider;
			Vector3 sphereCenter = sphereCol.transform.TransformPoint( sphereCol.center);

			// The radius scales by lossyScale.x alone, so the sphere is treated as uniformly
			// scaled.
			float radius = sphereCol.radius * transform.lossyScale.x;

			foreach( UnscaledPhysicsObject o in allPhysicsObjects)
			{
				Collider oCollider = o.GetComponent<Collider>();

				if ( oCollider != GetComponent<Collider>())
				{				
					if(sphereCol.bounds.Intersects(oCollider.bounds))
					{
						UnscaledPhysicsObject uPhysicsObj = oCollider.GetComponent<UnscaledPhysicsObject>();
						
						if( uPhysicsObj )
						{
							if(oCollider as SphereCollider)
							{
								RaycastHit hitRay;
								Vector3 dir = oCollider.transform.position - transform.position;
								dir = dir.normalized;
								
								// The origin is moved back one radius so it usually starts outside
								// the other collider, because Collider.Raycast ignores a collider
								// that contains the ray's origin.
								Ray ray = new Ray( sphereCenter - dir*radius, dir);


								
								// Coincident centers normalize to a zero direction, and in that
								// case no contact is recorded.
								if(ray.direction != Vector3.zero)
								{
									if(oCollider.Raycast( ray, out hitRay, radius*2.0f))
									{
										collisions.Add( new UnscaledCollision(hitRay.point,hitRay.normal, uPhysicsObj, this));
									}
								}
								
							}
							else
							
							if(oCollider as BoxCollider)
							{
								// For a box, the aim point is the closest point on its bounds. If
								// this center lies inside the bounds, that point is the center
								// itself and the direction is zero. The fallback below then uses
								// that point, with the vector from the box's position as the
								// normal.
								Vector3 testPoint = oCollider.ClosestPointOnBounds( sphereCenter);
								
								Vector3 dir = (testPoint - sphereCenter).normalized;
								
								Ray ray = new Ray( sphereCenter - dir*radius, dir);
								
								if(ray.direction != Vector3.zero)
								{
									RaycastHit hitRay;
									
									if(oCollider.Raycast( ray, out hitRay, radius*2.0f))
									{
										collisions.Add( new UnscaledCollision(hitRay.point,hitRay.normal, uPhysicsObj, this));
									}
								}
								else
								{
									collisions.Add( new UnscaledCollision(testPoint,testPoint - oCollider.transform.position, uPhysicsObj, this));
								}
								
							}
						}
					}
				}
			}
		}

		return collisions;
	}
	#pragma warning restore


		#pragma warning disable
	/// <summary>
	/// Also accepts a collider whose bounds contain this object's position. Casts keep the first
	/// hit that belongs to the other collider. Other collider types, coincident circle centers and
	/// a box missed by every probe fall back to this position, with the other object's forward as
	/// the normal.
	/// </summary>
	public List<UnscaledCollision> CheckCollision2D(List<UnscaledPhysicsObject> allPhysicsObjects)
	{
		List<UnscaledCollision> collisions = new List<UnscaledCollision>();
		
		if(GetComponent<Collider2D>() as CircleCollider2D && !isKinematic)
		{
			CircleCollider2D sphereCol = GetComponent<Collider2D>() as CircleCollider2D;
			Vector3 sphereCenter = sphereCol.transform.TransformPoint((Vector3)sphereCol.offset);
			
			float radius = sphereCol.radius * transform.lossyScale.x;
			
			foreach( UnscaledPhysicsObject o in allPhysicsObjects)
			{
				Collider2D oCollider = o.GetComponent<Collider2D>();
				
				if ( oCollider != GetComponent<Collider2D>())
					{
					if(sphereCol.bounds.Intersects(oCollider.bounds) || oCollider.bounds.Contains(sphereCol.transform.position))
					{
						UnscaledPhysicsObject uPhysicsObj = oCollider.GetComponent<UnscaledPhysicsObject>();
						
						if( uPhysicsObj )
						{
							if(oCollider as CircleCollider2D)
							{
								Vector3 dir = oCollider.transform.position - transform.position;
								dir = dir.normalized;
								
								Ray ray = new Ray( sphereCenter - dir*radius, dir);
								
								if(ray.direction != Vector3.zero)
								{
									// 1 << layer masks the cast to the other collider's layer
									// only, so layer 8 gives 256.
									RaycastHit2D[] hits= Physics2D.RaycastAll( ray.origin, ray.direction, radius*2.0f, 1 << oCollider.gameObject.layer);

									foreach(RaycastHit2D r in hits)
									{
										if(r.collider == oCollider)
										{
											collisions.Add( new UnscaledCollision(r.point, r.normal, uPhysicsObj, this));
											break;
										}
									}



								}
								else
								{
									collisions.Add( new UnscaledCollision(transform.position, oCollider.transform.forward , uPhysicsObj, this));
								}
								
							}
							else
								
							if(oCollider as BoxCollider2D)
							{

								// Probes the box right, down, left, then up, all from one origin a
								// radius left of the center, and stops at the first hit on the
								// box.
								Vector3 dir = Vector3.right;
								
								Ray ray = new Ray( sphereCenter - dir*radius, dir);
								bool collision = false;
								
								if(ray.direction != Vector3.zero)
								{
									for(int i =0; i < 4 && collision == false; i++)
									{
										RaycastHit2D[] hits= Physics2D.RaycastAll( ray.origin, ray.direction, radius*2.0f, 1 << oCollider.gameObject.layer);
										
										foreach(RaycastHit2D r in hits)
										{
											if(r.collider == oCollider)
											{
												collisions.Add( new UnscaledCollision(r.point, r.normal, uPhysicsObj, this));
												collision = true;
												break;
											}
										}

										if(i==0)
										{
											ray.direction = Vector3.down;
										}
										else
										if(i==1)
										{
											ray.direction= Vector3.left;
										}
										else
										if(i == 2)
										{
											ray.direction = Vector3.up;
										}
									}

									if(collision == false)
									{
										collisions.Add( new UnscaledCollision(transform.position, oCollider.transform.forward , uPhysicsObj, this));
									}




								}
								else
								{
									collisions.Add( new UnscaledCollision(transform.position, oCollider.transform.forward , uPhysicsObj, this));
								}
								
							}
							
							else
								
							{
								collisions.Add( new UnscaledCollision(transform.position, oCollider.transform.forward , uPhysicsObj, this));
								
							}
						}
					}
				}
			}
		}
		
		return collisions;
	}
	#pragma warning restore

	/// <summary>
	/// is3D chooses the test. Each test returns an empty list when the object is kinematic or lacks
	/// the matching collider.
	/// </summary>
	public List<UnscaledCollision> CheckCollision(List<UnscaledPhysicsObject> allPhysicsObjects)
	{
		if( is3D)
		{
			return CheckCollision3D(allPhysicsObjects);
		}
		else
		{
			return CheckCollision2D(allPhysicsObjects);
		}

	}

	/// <summary>
	/// DontRequireReceiver lets the message pass silently when no script here defines the handler.
	/// The Stay and Exit methods below work the same way.
	/// </summary>
	public void SendUnscaledCollisionEnter(UnscaledCollision collision)
	{
		gameObject.SendMessage("OnUnscaledCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
	}

	public void SendUnscaledCollisionStay(UnscaledCollision collision)
	{
		gameObject.SendMessage("OnUnscaledCollisionStay", collision, SendMessageOptions.DontRequireReceiver);
	}

	public void SendUnscaledCollisionExit(UnscaledCollision collision)
	{
		gameObject.SendMessage("OnUnscaledCollisionExit", collision, SendMessageOptions.DontRequireReceiver);

	}

}
