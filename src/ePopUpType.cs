/// <summary>
/// Popup kinds numbered 0 to 4; Notification is the default.
/// </summary>
public enum ePopUpType {
    Notification,
    Desition,
    Warning,
    Positive,
    Waiting
}
