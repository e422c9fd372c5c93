/*
 * Holds an inspector-assigned Animator reference; its Start and Update bodies are empty.
 */
using UnityEngine;

public class Animations : MonoBehaviour {

	[SerializeField] Animator _animador;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
