/*
 * Builds the story level map. Init places one button per child of _PositionsParent, in child
 * order, for levels 1 up to the level count. It then draws two lines through the button positions,
 * one over reached levels and one over the rest. UiMenuMap calls Init and then reads ButtonList to
 * center and select buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class UiMenuMap_LevelButtonsManager : MonoBehaviour {

    [SerializeField]
    GameObject _buttonPrefab = null;

    [SerializeField]
    Transform _PositionsParent = null;

    [SerializeField]
    UILineRenderer _lineActiveLevels = null;

    [SerializeField]
    UILineRenderer _lineInactiveLevels = null;

    List<UiMenuMap_LevelButton> _ButtonList;
    public List<UiMenuMap_LevelButton> ButtonList {
        get {
            return _ButtonList;
        }
    }

    public void Init( bool forcedisabled) {
        _ButtonList = new List<UiMenuMap_LevelButton>();
        UiMenuMap_LevelButton button;

        int nlevel = 1;

        List<Vector2> LineParent = new List<Vector2>();

        int lastActiveLevel = 0;

        int numLevels = Main.Instance.StoryMode.GetLevelsCount();

        // Children beyond the level count get no button; with fewer children than levels, only
        // that many levels appear.
        foreach( Transform position in _PositionsParent ) {

            if( nlevel <= numLevels ) {
                GameObject obj = Instantiate( _buttonPrefab, position.position, position.rotation, position );
                obj.SetActive( true );
                button = obj.GetComponent<UiMenuMap_LevelButton>();
                _ButtonList.Add( button );


                StoryModeLevel level = Main.Instance.StoryMode.GetStoryLevel( nlevel );

                button.SetValues( level ,forcedisabled);

                LineParent.Add( new Vector2( position.localPosition.x, position.localPosition.y ) );

                // Ends as the highest level number that is available or finished, not the length
                // of an unbroken run of reached levels.
                if( level.State == eStoryLevelState.available || level.State == eStoryLevelState.finished ) {
                    lastActiveLevel = nlevel;
                }

                nlevel++;
            }
        }

        _lineActiveLevels.Points = LineParent.GetRange( 0 , lastActiveLevel ).ToArray();
        _lineActiveLevels.transform.localPosition = Vector3.one * 50;

        // The inactive line starts at the last reached point so the two lines meet. With 10
        // buttons and lastActiveLevel 4, the active line uses points 0 to 3, and GetRange(3, 7)
        // gives the inactive line points 3 to 9.
        _lineInactiveLevels.Points = LineParent.GetRange( lastActiveLevel - 1 , LineParent.Count + 1 - lastActiveLevel ).ToArray();
        _lineInactiveLevels.transform.localPosition = Vector3.one * 50;
    }
}
