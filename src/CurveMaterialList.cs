/*
 * Reference-counted registry of the materials that receive the bend vector. AddMaterial raises a
 * material's counter, or adds the material at 1. RemoveMaterial lowers the counter and drops the
 * entry when it is at 1, and ignores unknown materials. GetMaterials returns the live list itself.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MaterialElement
{
	public Material material;
	public int counter;

	public MaterialElement(Material material)
	{
		this.material = material;
		this.counter  = 1;
	}
}

public class CurveMaterialList : MonoBehaviour {

	[SerializeField]
	private List<MaterialElement> _materials;

	void Start ()
	{
		// Start replaces any serialized contents with an empty list.
		_materials = new List<MaterialElement> ();
	}

	public void AddMaterial(Material material)
	{
		int index = IndexOf(material);

		if (index >= 0)
		{
			_materials[index].counter++;
		}
		else
		{
			MaterialElement element = new MaterialElement(material);
			_materials.Add (element);
		}
	}
	
	public void RemoveMaterial(Material material)
	{
		int index = IndexOf(material);
		
		if (index >= 0)
		{
			if (_materials[index].counter == 1)
			{
				_materials.Remove(_materials[index]);
			}
			else
			{
				_materials[index].counter--;
			}
		}
	}

	private int IndexOf(Material material)
	{
		// Materials are compared by reference, and -1 means the material is absent.
		for (int i = _materials.Count-1; i >= 0; i--)
		{
			if (_materials[i].material == material)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public List<MaterialElement> GetMaterials()
	{
		return _materials;
	}
}
