/// <summary>
/// Vehicle kinds, cars first and then trucks. max is 16, which equals the count of kinds declared
/// before it.
/// </summary>
public enum eIAcar
{
    police,
    ambulance,
    golf,
    civic,
    fiat500,
    fordf150,
    hilux,
    van,
    hondafit,
    taxi,
    civic2,

    truckcontainer,
    truckcontainer2,
    truckbarriles,
    truckfreezer,
    trucksisterna,

    max
}
