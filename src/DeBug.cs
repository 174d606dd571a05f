/*
 * Thin static wrappers over Unity's Debug class that pass a message on only while m_OpenDeBug is
 * true. The three LogError overloads take a string, int or float and all write to the error
 * channel, while Log writes a string to the info channel.
 */
using UnityEngine;

public class DeBug
{
    /// <summary>
    /// As a static bool this starts false, so every wrapper stays silent until other code sets it.
    /// </summary>
    public static bool m_OpenDeBug; //编辑器打开Debug方式的开关。

    /// <summary>
    /// 重新封装debug.logError的调用，增加开关项目，可以不必修改项目提交。
    /// </summary>
    /// <param name="str">输入的字符串。</param>
    public static void LogError(string str)
    {
        if (m_OpenDeBug == true)
        {
            Debug.LogError(str);
        }
    }

    /// <summary>
    /// 重新封装debug.logError的调用，增加开关项目，可以不必修改项目提交。
    /// </summary>
    /// <param name="intstr">输入的整数。</param>
    public static void LogError(int intstr)
    {
        if (m_OpenDeBug == true)
        {
            Debug.LogError(intstr);
        }
    }

    /// <summary>
    /// 重新封装debug.logError的调用，增加开关项目，可以不必修改项目提交。
    /// </summary>
    /// <param name="floatstr">输入的浮点数。</param>
    public static void LogError(float floatstr)
    {
        if (m_OpenDeBug == true)
        {
            Debug.LogError(floatstr);
        }
    }

    /// <summary>
    /// 重新封装debug.log的调用，增加开关项目，可以不必修改项目提交。
    /// </summary>
    /// <param name="str">输入的字符串。</param>
    public static void Log(string str)
    {
        if (m_OpenDeBug == true)
        {
            Debug.Log(str);
        }
    }
}
