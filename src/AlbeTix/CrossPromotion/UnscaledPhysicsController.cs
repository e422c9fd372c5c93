/*
 * A fixed-step collision tracker that runs on unscaled time, so it keeps going when Time.timeScale
 * is zero. UnscaledPhysicsController adds up unscaled frame time. Once the total reaches
 * m_TimeStep, it asks each registered UnscaledPhysicsObject to check collisions against the whole
 * list. It then compares that step's results with the previous step's list to send enter, exit and
 * stay callbacks. Nothing runs until Init is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

namespace AlbeTix.CrossPromotion
{
public class UnscaledCollision
{
	public readonly Vector3 point;
	public readonly Vector3 normal;
	public readonly UnscaledPhysicsObject otherObject;
	public readonly UnscaledPhysicsObject thisObject;
	public readonly Vector3 relativeVelocity;

	private float initialCollitionTime;

	public UnscaledCollision(Vector3 point, Vector3 normal,
		UnscaledPhysicsObject otherObject, UnscaledPhysicsObject thisObject)
	{
		this.point = point;
		this.normal = normal;
		this.otherObject = otherObject;
		this.thisObject = thisObject;
		// Captured once at construction. A collision kept across steps holds its first-contact
		// velocity.
		this.relativeVelocity = otherObject.velocity - thisObject.velocity;
		initialCollitionTime = Time.unscaledTime;
	}

	/// <summary>
	/// Counts from when this instance was built. Ongoing contacts keep their original instance, so
	/// this measures time since contact began.
	/// </summary>
	public float collisionTime { get { return Time.unscaledTime - initialCollitionTime; } }

	/// <summary>
	/// Uses different multipliers for each role, so the pairs (A,B) and (B,A) usually hash
	/// differently, matching Equals, which compares by role.
	/// </summary>
	public override int GetHashCode()
	{
		return otherObject.GetHashCode() * 37 + thisObject.GetHashCode() * 31;
	}

	/// <summary>
	/// Point, normal and time are ignored. The same pair counts as the same collision from step to
	/// step, which the List.Contains diff in Update relies on.
	/// </summary>
	public bool Equals(UnscaledCollision otherCollision)
	{
		if (otherCollision == null)
		{
			return false;
		}
		return otherCollision.otherObject.Equals(otherObject) && otherCollision.thisObject.Equals(thisObject);
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		UnscaledCollision toCheck = obj as UnscaledCollision;
		if (toCheck == null)
		{
			return false;
		}
		return Equals(toCheck);
	}
}

public class UnscaledPhysicsController : MonoBehaviour
{
	[SerializeField] private float m_TimeStep;
	private float m_ElapsedTime;

	private List<UnscaledPhysicsObject> m_PhysicsObjects = new List<UnscaledPhysicsObject>();

	private List<UnscaledPhysicsObject> physicsObjects
	{
		get { return m_PhysicsObjects; }
	}

	private Bounds _cameraBounds;

	public Bounds cameraBounds
	{
		get { return _cameraBounds; }
		set { _cameraBounds = value; }
	}

	private List<UnscaledCollision> m_Collisions = new List<UnscaledCollision>();
	private static UnscaledPhysicsController _Instance;

	public static UnscaledPhysicsController Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType<UnscaledPhysicsController>();
			}
			return _Instance;
		}
	}

	private bool m_Initialized;

	/// <summary>
	/// Drops any remembered collisions, so every current contact fires an enter callback again on
	/// the next step.
	/// </summary>
	public void Init()
	{
		m_ElapsedTime = 0.0f;
		m_Collisions = new List<UnscaledCollision>();
		m_Initialized = true;
	}

	private void Update()
	{
		if (m_Initialized == false)
		{
			return;
		}

		m_ElapsedTime += Time.unscaledDeltaTime;

		if (m_ElapsedTime >= m_TimeStep)
		{
			// Resets rather than subtracting. With a step of 0.02 and a 0.05 s frame, one step
			// runs and the extra 0.03 s is lost.
			m_ElapsedTime = 0.0f;
			List<UnscaledCollision> currentCollisions = new List<UnscaledCollision>();
			foreach (UnscaledPhysicsObject obj in physicsObjects)
			{
				if (obj)
				{
					bool containsBounds = false;
					containsBounds = _cameraBounds.Contains(obj.transform.position);

					List<UnscaledCollision> collisions = obj.CheckCollision(physicsObjects);
					if (collisions.Count > 0)
					{
						foreach (UnscaledCollision col in collisions)
						{
							currentCollisions.Add(col);
						}
					}

					if (!containsBounds)
					{
						BubbleController bubbleController = obj.GetComponent<BubbleController>();
						if (bubbleController)
						{
							// Pushes an out-of-bounds bubble back toward its parent's origin on
							// every step. For example, localPosition (100,0,0) with lossyScale.x
							// 0.01 adds (-0.2,0,0).
							bubbleController.velocity +=
								-obj.transform.localPosition * 0.2f * transform.lossyScale.x;
						}
					}
				}
			}

			//diff current and past collisions
			List<UnscaledCollision> newCollisions =
				currentCollisions.FindAll((col) => !m_Collisions.Contains(col));
			List<UnscaledCollision> exitCollisions =
				m_Collisions.FindAll((col) => !currentCollisions.Contains(col));
			// Taken from the previous list, so ongoing contacts keep their original instances.
			List<UnscaledCollision> stayCollisions =
				m_Collisions.FindAll((col) => currentCollisions.Contains(col));


			if (newCollisions != null)
			{
				foreach (UnscaledCollision col in newCollisions)
				{
					if (col.thisObject)
						col.thisObject.SendUnscaledCollisionEnter(col);
				}
			}

			if (exitCollisions != null)
			{
				foreach (UnscaledCollision col in exitCollisions)
				{
					if (col.thisObject)
						col.thisObject.SendUnscaledCollisionExit(col);
				}
			}

			if (stayCollisions != null && stayCollisions.Count > 0)
			{
				foreach (UnscaledCollision col in stayCollisions)
				{
					if (col.thisObject)
						col.thisObject.SendUnscaledCollisionStay(col);
				}
			}

			stayCollisions.AddRange(newCollisions);
			// The next step's baseline is the ongoing contacts plus the new ones. Exited contacts
			// are dropped.
			m_Collisions = stayCollisions;
		}
	}

	public void AddPhysicsObject(UnscaledPhysicsObject toAdd)
	{
		if (!physicsObjects.Contains(toAdd))
		{
			physicsObjects.Add(toAdd);
		}
	}

	public void RemovePhysicsObject(UnscaledPhysicsObject toRemove)
	{
		physicsObjects.Remove(toRemove);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(_cameraBounds.center, _cameraBounds.size);
	}
}
}
