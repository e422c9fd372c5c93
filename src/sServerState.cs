/// <summary>
/// Four server failure flags, all false in a default value.
/// </summary>
public struct sServerState
{
	public bool no_conection;
	public bool no_available;
	public bool no_compatible;
	public bool error;

}//END struct
