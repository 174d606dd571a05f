using System;
/// <summary>
/// GainInfo 收益信息
/// </summary>
[Serializable]
public class GainInfo
{
    /// <summary>
    /// ID 唯一ID
    /// </summary>
    public int id;
    /// <summary>
    /// CNNAME 列表显示名称
    /// </summary>
    public string cnname;
    /// <summary>
    /// ENNAME 列表显示名称
    /// </summary>
    public string enname;
    /// <summary>
    /// Buttext 按钮显示文字
    /// </summary>
    public string buttext;
    /// <summary>
    /// CNBUTTEXT 按钮显示文字
    /// </summary>
    public string cnbuttext;
    /// <summary>
    /// ENBUTTEXT 按钮显示文字
    /// </summary>
    public string enbuttext;
    /// <summary>
    /// CNTIME 需求描述
    /// </summary>
    public string cntime;
    /// <summary>
    /// ENTIME 需求描述
    /// </summary>
    public string entime;
    /// <summary>
    /// Value 收益数值
    /// </summary>
    public float value;
}
