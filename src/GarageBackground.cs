/*
 * Slides _franjas between four anchor objects. moveRight and moveLeft step _actualPosition within
 * 0..3 and restart one coroutine that eases toward the chosen anchor. BackFromStore steps one
 * place inward from either end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageBackground : MonoBehaviour
{
	[SerializeField]
	private GameObject _franjas;
	[SerializeField]
	private GameObject[] _positions = new GameObject[4];
	[SerializeField]
	private int _actualPosition;

	private Vector3 _positionToMove = Vector3.zero;
	private Coroutine _moveRoutine;

	private void Start()
	{
		_franjas.transform.position = _positions[0].transform.position;
	}

	private void Update()
	{
	}

	public void moveRight()
	{
		if (_actualPosition < 3)
		{
			_actualPosition++;
			// Stopping the running move first keeps two coroutines from pulling toward different
			// anchors.
			if (_moveRoutine != null)
				StopCoroutine(_moveRoutine);
			_positionToMove = _positions[_actualPosition].transform.position;
			_moveRoutine = StartCoroutine(moveTo());
		}
	}

	public void moveLeft()
	{
		if (_actualPosition > 0)
		{
			_actualPosition--;
			if (_moveRoutine != null)
				StopCoroutine(_moveRoutine);
			_positionToMove = _positions[_actualPosition].transform.position;
			_moveRoutine = StartCoroutine(moveTo());
		}
	}

	public void BackFromStore()
	{
		switch (_actualPosition)
		{
			case 0:
				moveRight();
				break;
			case 1:
				break;
			case 2:
				break;
			case 3:
				moveLeft();
				break;
			default:
				break;
		}
	}

	private IEnumerator moveTo()
	{
		// Each frame closes a deltaTime*2 share of the gap. The loop stops within 0.1 units, and
		// that last small gap is left as it is.
		while (Vector3.Distance(_franjas.transform.position, _positionToMove) > 0.1f)
		{
			_franjas.transform.position = Vector3.Lerp(_franjas.transform.position, _positionToMove, Time.deltaTime * 2);
			yield return null;
		}
	}
}
