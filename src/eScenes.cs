/// <summary>
/// Scene ids: SceneInGame is 0 and SceneMenu is 1.
/// </summary>
public enum eScenes { SceneInGame, SceneMenu }
