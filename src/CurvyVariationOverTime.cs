/*
 * Drives the bending-world effect. Once a target exists, assigned through Target or taken from the
 * player's bike during play, the target's z movement each frame advances every CurveAxis. Each
 * axis's AnimationCurve value, multiplied by its axis, is summed into curve. The sum is written to
 * _curveAxis on every material in the sibling CurveMaterialList, and curve stays public for
 * objects that copy the bend on the CPU. Destroying the component zeroes the materials.
 */
using UnityEngine;
using System.Collections.Generic;


public class CurvyVariationOverTime : MonoBehaviour {
	
	[System.Serializable]
	private class CurveAxis
	{
		[SerializeField]
		public AnimationCurve interpolation;
		[SerializeField]
		public Vector2 axis = Vector2.zero;
		
		/// <summary>
		/// This is progress along the axis's curve, in units of lenght. SolveCurveAxis wraps it
		/// back into the curve's time range.
		/// </summary>
		private float m_distance = 0;
		[SerializeField] [Range(0.1f, 10000)]
		public  float lenght = 1024f;   
		
		public float distance
		{
			get { return m_distance; }
			set { m_distance = value; }
		}
	}

	private int m_shaderCurvePropertyHash;

	[SerializeField]
	private CurveAxis [] m_interpolation;

	private CurveMaterialList _materialList;

	/// <summary>
	/// Holds the target's z from the previous update. It starts at 0, so the first delta is the
	/// target's whole z position.
	/// </summary>
	private float m_distance = 0;
	private Vector4 m_curve;
	public Vector2 curve = Vector2.zero;
    
	private GameObject _target;

	public GameObject Target { set { _target = value; } }

	//==============================================================================
	// INITIALIZATION 
	//==============================================================================

	public void Reset ()
	{
		UpdateCurvyMaterials(Vector4.zero);
		m_shaderCurvePropertyHash = Shader.PropertyToID ("_curveAxis"); 
	}

	void Start ()
	{
		_materialList = GetComponent<CurveMaterialList>();
	}

	void Awake ()
	{
		m_shaderCurvePropertyHash = Shader.PropertyToID ("_curveAxis"); 
	}


	void Update()
	{
		if (_target != null)
		{
			OnGameDistanceUpdated(_target.transform.position.z);
		}
		else if (Game.Instance != null && Game.Instance.getGameState()== eGameState.play && Game.Instance.getPlayerBike() != null)
		{
			_target = Game.Instance.getPlayerBike();
		}
	}

	void OnDestroy ()
	{
		UpdateCurvyMaterials(Vector4.zero);	
	}


	//==============================================================================
	// Game Manager Events
	//==============================================================================
	void OnGameStarted ()
	{
	}

	//==============================================================================
	// UTILITY
	//==============================================================================
	Vector2 SolveCurveAxis (CurveAxis curve)
	{
		Vector2 result = Vector2.zero;
		AnimationCurve animationCurve = curve.interpolation;
		
		// An empty curve contributes zero. The loop wraps distance past the last key's time only when
		// that time is positive. With a last key at 1, distance 2.3 becomes 0.3.
		if (animationCurve.length > 0) 
		{
			while (animationCurve.keys [animationCurve.length - 1].time > 0 && curve.distance >= animationCurve.keys [animationCurve.length - 1].time)
				curve.distance -= animationCurve.keys [animationCurve.length - 1].time;
				
			result = curve.axis * animationCurve.Evaluate (curve.distance);
		}

		return result;
	}
	
	void UpdateCurvyMaterials(Vector4 curve)
	{
		List<MaterialElement> materials = _materialList.GetMaterials();

		for (int i = 0; i < materials.Count; i++)
		{
			// The Vector2 converts to a Vector4 with z and w set to zero.
			materials[i].material.SetVector (m_shaderCurvePropertyHash, curve); 
		}
	}

	//==============================================================================
	// Callback SC
	//==============================================================================
	
	void OnGameDistanceUpdated(float distance)
	{
		float deltaDistance = distance-m_distance;
		m_distance = distance;
		
		curve = Vector2.zero;
		
		foreach (CurveAxis c in m_interpolation)
		{
			// Dividing by lenght normalises movement. Example: with a lenght of 1024, moving 512
			// units adds 0.5 to the axis's distance.
			c.distance += deltaDistance / c.lenght;
			curve += SolveCurveAxis(c);
		}

      	UpdateCurvyMaterials(curve);
	}

	void OnLoadGame()
	{
		UpdateCurvyMaterials((Vector4)Vector2.zero);
	}
}
