/// <summary>
/// Camera views numbered 0 to 2; CamaraNear is the default zero value.
/// </summary>
public enum eCamara
{
  CamaraNear,
  CamaraFar,
  CamaraFirstPerson
}
