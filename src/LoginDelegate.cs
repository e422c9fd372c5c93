/// <summary>
/// Callback type that reports a login outcome as a single bool.
/// </summary>
public delegate void LoginDelegate(bool pValue);
