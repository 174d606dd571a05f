/// <summary>Bottom tabs by their index in UIMain.BOTTOM_PANEL_NAME.</summary>
public enum BottomTogglerType
{
    BigBall = 2
}
