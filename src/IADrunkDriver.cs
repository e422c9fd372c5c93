using UnityEngine;

/// <summary>
/// Drives the drunk driver's car in place of IACarController's lane logic: it goes forward along the
/// road and, once the player is near, swerves from one side of the road to the other.
/// </summary>
public class IADrunkDriver : MonoBehaviour
{
	[SerializeField] float _velocityKPH = 50f;
	[SerializeField] float _swerveWidth = 3.75f;   // x reached on each side: the centre of the outer lanes
	[SerializeField] float _swervePeriod = 4f;     // seconds of one swing left and right
	[SerializeField] float _swerveDistance = 150f; // the swerving starts when the player is this close

	GameObject _player;
	float _swerveTime;
	float _startX;

	public void Init(GameObject player)
	{
		_player = player;
		_swerveTime = 0f;
		_startX = transform.position.x;
	}

	/// <summary>
	/// Called every frame by IACarController while the car is active.
	/// </summary>
	public void Move()
	{
		Vector3 pos = transform.position;
		float x = pos.x;
		if (_player != null && Mathf.Abs(pos.z - _player.transform.position.z) < _swerveDistance)
		{
			// The swing starts from the car's lane and goes out to both sides of the road.
			_swerveTime += Time.deltaTime;
			x = Mathf.Clamp(_startX + Mathf.Sin(_swerveTime * 2f * Mathf.PI / _swervePeriod) * _swerveWidth * 2f, -_swerveWidth, _swerveWidth);
		}
		else
		{
			_startX = pos.x;
		}
		Vector3 next = new Vector3(x, pos.y, pos.z + _velocityKPH * 0.2777778f * Time.deltaTime);
		if (next != pos)
		{
			transform.rotation = Quaternion.LookRotation(next - pos);
		}
		transform.position = next;
	}
}
