/*
 * Event data naming the scene being left, the scene to go to and a ScreenItem to load there; the
 * splash controller fills only the two scenes.
 */
using System;

public class SceneNavigationEventArgs : EventArgs
{
    #region Private propeties
    private Scene _fromScene;
    private Scene _toScene;
    private ScreenItem _screenToLoad;
    #endregion

    #region Public properties
    public Scene FromScene
    {
        get { return _fromScene; }
        set { _fromScene = value; }
    }
    public Scene ToScene
    {
        get { return _toScene; }
        set { _toScene = value; }
    }
    public ScreenItem ScreenToLoad
    {
        get { return _screenToLoad; }
        set { _screenToLoad = value; }
    }
    #endregion
}
