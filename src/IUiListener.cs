/// <summary>
/// Is notified with a string value when UI is added or removed.
/// </summary>
public interface IUiListener {

    void onUiAdded(string pValue);
    void onUiRemove(string pValue);
}
