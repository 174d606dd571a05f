/// <summary>Banner places, passed to UnityADSClass.ShowADS as its adPlace.</summary>
public static class Banner_Positon
{
    public const int BOTTOM_CENTER = 1;
}
