/*
 * Deactivates its game object hideTime seconds after each time it is enabled.
 */
using UnityEngine;

/// <summary>
/// 自动隐藏
/// </summary>
public class AutoHide : MonoBehaviour
{

    public float hideTime = 4f;

    private void OnEnable()
    {
        Invoke("Hdie", hideTime);
    }
    private void Hdie()
    {
        gameObject.SetActive(false);
    }

}
