/*
 * Slides the _franjas object between four anchor objects. moveRight and moveLeft step
 * _actualPosition within 0 to 3 and start a coroutine that eases the object toward the chosen
 * anchor every frame. BackFromStore steps inward from either end. Start places the object at
 * anchor 0 whatever the serialized index is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace UnityEngine.UI.Extensions
{
	public class GarageBackground : MonoBehaviour
	{

		[SerializeField]
		private GameObject _franjas;

		[SerializeField]
		private int _actualPosition;

		[SerializeField]
		private GameObject[] _positions = new GameObject[4];
		private Vector3 _positionToMove = Vector3.zero;

		// Use this for initialization
		void Start ()
		{
			_franjas.transform.position = _positions[0].transform.position;
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
		public void moveRight()
		{
			if(_actualPosition < 3)
			{
				_actualPosition ++;

				StopCoroutine(moveTo());

				_positionToMove = _positions[_actualPosition].transform.position;
				StartCoroutine(moveTo());
			}
		}
		public void moveLeft()
		{
			if(_actualPosition > 0)
			{
				_actualPosition --;
				StopCoroutine(moveTo());
				_positionToMove = _positions[_actualPosition].transform.position;
				StartCoroutine(moveTo());
			}
		}
		/// <summary>
		/// From index 0 it moves to 1, and from 3 it moves to 2; indices 1 and 2 stay where they
		/// are.
		/// </summary>
		public void BackFromStore()
		{
			switch(_actualPosition)
			{
			case 0:
				moveRight();
				break;
			case 3:
				moveLeft();
				break;
			}
		}
		IEnumerator moveTo()
		{
			while(Vector3.Distance(_franjas.transform.position,_positionToMove) > 0.1f)
			{
				// Each frame covers a fixed fraction of the remaining gap, so the motion slows
				// near the target. At 60 fps, deltaTime*2 is about 0.033, or roughly 3.3% of the
				// gap per frame, until the distance is within 0.1 units.
				_franjas.transform.position = Vector3.Lerp(_franjas.transform.position, _positionToMove, Time.deltaTime*2);
				yield return null;
			}
		}
	}
}
