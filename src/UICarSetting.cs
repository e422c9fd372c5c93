/*
 * Declares enums for vehicle models, rider characters and weather conditions.
 */
using UnityEngine;
using UnityEngine.UI;


public enum eCar
{
	Vespa = 0,
	YamahaXmax,
	HondaXR600,
	HusqvarnaNuda,
	HarleyChopper,
	KawasakiVn900,
	HondaVt750,
	BmwR1200,
	DucatiM1200,
	YamahaXv750,
	DucatiPanigale1199,
	YamahaR1,
	LotusC01,
	YamahaYZR,
	KTMDakar,
	/// <summary>
	/// MaxCars follows the last model, so it equals the model count, 15.
	/// </summary>
	MaxCars
}

public enum eDriverType
{
	BikerMale1,
	BikerMale2,
	BikerMale3,
	BikerFemale1,
	BikerFemale2,
	/// <summary>
	/// MaxCharacter equals the character count, 5.
	/// </summary>
	MaxCharacter
}

public enum eWeatherCondition
{
	Normal,
	Fog,
	Rain,
	Tstorm,
	Snow
}
