/*
 * Registers this object's materials with the scene's CurveMaterialList so they get the bend
 * vector. On destroy it unregisters them and zeroes their _curveAxis.
 */
using UnityEngine;
using System.Collections;

public class CurveMaterial : MonoBehaviour
{
	[SerializeField] private Material[]  materialsToCurve;
	
	/// <summary>
	/// This field is static, so the list is found once and shared by every instance.
	/// </summary>
	private static CurveMaterialList mController; 
	bool init;

	void OnDestroy ()
	{
		if (mController == null)
			return;

		for (int i = materialsToCurve.Length-1; i >= 0; i--)
		{
			if (materialsToCurve[i] != null)
			{
				mController.RemoveMaterial(materialsToCurve[i]);
				materialsToCurve[i].SetVector("_curveAxis", Vector4.zero);
			}
		}
	}

	public void SetMaterials(Material [] list)
	{
		Debug.Log("SetMaterials : terminar...");
		materialsToCurve = list;
		Init();
	}


	void Start()
	{
		StartCoroutine(iInit());
	}
	
	IEnumerator iInit()
	{
		// Waiting lets CurveMaterialList.Start, which creates its list, run before any material is
		// added.
		yield return null;
		yield return null;
		
		Init();
	}

	private void Init()
	{ 
		// This runs once per component. After that, SetMaterials only replaces the array and does
		// not register the new materials.
		if (!init)
		{
			init = true;
			if (mController == null)
			{
				mController = GameObject.FindObjectOfType<CurveMaterialList>();
			}
			
			if (mController != null)
			{
				for (int i = materialsToCurve.Length-1; i >= 0; i--)
				{
					if (materialsToCurve[i] != null)
						mController.AddMaterial(materialsToCurve[i]);
				}
			}
		}
	}
	
}
