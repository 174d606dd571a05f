/*
 * Shows and hides a UI panel through its CanvasGroup instead of deactivating the GameObject, so
 * the panel's scripts keep running while hidden. Opening sets full alpha, enables interaction and
 * raycast blocking, and puts the panel back at anchored position zero. Closing reverses these and
 * moves the panel to (-5000, 5000) off screen. Each component is fetched once through a lazy
 * property, and RequireComponent keeps those components present. IsOpen reflects the last open or
 * close, and the callback runs after the state has changed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(GraphicRaycaster))]
public class MenuManager : MonoBehaviour
{
    bool isOpen = false;
    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }

    private Canvas m_canvas;

    public Canvas m_Canvas
    {
        get
        {
            if (m_canvas == null)
            {
                m_canvas = GetComponent<Canvas>();
            }
            return m_canvas;

        }
    }

    private GraphicRaycaster m_Graphicraycaster;
    public GraphicRaycaster m_GraphicRaycaster
    {
        get
        {
            if (m_Graphicraycaster == null)
            {
                m_Graphicraycaster = GetComponent<GraphicRaycaster>();
            }
            return m_Graphicraycaster;

        }
    }

    private CanvasGroup m_Canvasgroup;
    public CanvasGroup m_CanvasGroup
    {
        get
        {
            if (m_Canvasgroup == null)
            {
                m_Canvasgroup = GetComponent<CanvasGroup>();
            }
            return m_Canvasgroup;

        }
    }

    private RectTransform m_rect;

    public RectTransform m_Rect
    {
        get
        {
            if (m_rect == null)
            {
                m_rect = GetComponent<RectTransform>();
            }
            return m_rect;

        }
        // Assigns only when a value is already cached, so this setter cannot store the first
        // value.
        private set
        {
            if (m_rect != null)
            {
                m_rect = value;
            }
        }
    }

    public void OpenPanel(UnityAction EndCallBack)
    {
        if (m_CanvasGroup != null)
        {
            m_CanvasGroup.alpha = 1;
            m_CanvasGroup.interactable = true;
            m_CanvasGroup.blocksRaycasts = true;
            isOpen = true;
            if(m_Rect!=null)
            {
                m_Rect.anchoredPosition = Vector2.zero;
            }
            if (EndCallBack != null)
            {
                EndCallBack();
            }
        }
        else
        {
            // Logs instead of throwing, and the callback does not run in this case.
            Debug.LogError("This Object Not Found CanvasGroup");
        }
    }

    public void ClosePanel(UnityAction EndCallBack)
    {
        if (m_CanvasGroup != null)
        {
            m_CanvasGroup.alpha = 0;
            m_CanvasGroup.interactable = false;
            m_CanvasGroup.blocksRaycasts = false;
            isOpen = false;
            if (m_Rect != null)
            {
                m_Rect.anchoredPosition = new Vector2(-5000, 5000);
            }
            if (EndCallBack != null)
            {
                EndCallBack();
            }
        }
        else
        {
            Debug.LogError("This Object Not Found CanvasGroup");
        }
    }

    /// <summary>
    /// The context menu entries let the panel be toggled from the Inspector without a callback.
    /// </summary>
    [ContextMenu("OpenPanel")]
    private void OpenPanel()
    {
        OpenPanel(null);
    }
    [ContextMenu("ClosePanel")]
    private void ClosePanel()
    {
        ClosePanel(null);
    }



}
