/// <summary>
/// Bike models valued from 0. MaxCars comes last at 19, which equals the number of models declared
/// before it.
/// </summary>
public enum eBike
{
	Vespa,
	YamahaXmax,
	HondaXR650L,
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
	DucatiMini,
	Confederate,
	VespaTurbo,
	HusqvarnaVitpilen,
    MaxCars
}
