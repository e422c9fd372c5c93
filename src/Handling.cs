/*
 * Handling value scaled by the Upgradeable factors.
 */
using UnityEngine;

[System.Serializable]
public class Handling : Upgradeable
{
    [SerializeField] private float _handlingMaxSpeed = 5f;
    [SerializeField] private float _handlingAcceleration = 1f;

    /// <summary>
    /// Only the max speed is scaled. For base 5, coeficiente 0.1 and level 3: 5 * 1.3 = 6.5.
    /// </summary>
    public float HandlingMaxSpeed { get { return _handlingMaxSpeed*upgradeFactor; } }
    public float HandlingAcceleration { get { return _handlingAcceleration; } set { _handlingAcceleration = value; } }

	public float getLevel(){
        return _handlingMaxSpeed*upgradeFactor;
	}

	/// <summary>
	/// Uses the factor at Common.cMaxUpgrade, for showing the top value.
	/// </summary>
	public float getMaxLevel(){
		return _handlingMaxSpeed*maxUpgradeFactor;
	}

	public float getNextLevel(){
		return _handlingMaxSpeed*nextUpgradeFactor;
	}
}
