/*
 * Panel offering the purchase that removes ads, opened and closed through MenuManager's OpenPanel
 * and ClosePanel. Open fills the localized texts and fonts inside the OpenPanel callback. Buying
 * goes through the purchaser: a result of 1 applies the change and closes the panel, while any
 * other result only logs an event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINoADSPanel : MenuManager
{
    [Header("Button")]
    public Button m_BuyButton;
    public Button m_CloseButton;


    [Space(20)]
    [Header("Text")]
    public Text m_TitleText;
    public Text m_ContentText;
    public Text m_BuyButText;
    public Text m_CloseButText;

    void Awake() {
        m_BuyButton.onClick.AddListener(() => {
            BuyNoADS();
        });

        m_CloseButton.onClick.AddListener(() => {
            Close();
        });
    }

    void BuyNoADS() {
        GameController.instance.GADesignEvent("noADSPanel_buy", -1f);
        // On result 1: set removeADS, disable the first shop item's button, close the banner, log,
        // save and close. Other results only record the failure event.
        GameController.instance.m_Purchaser.DoIapPurchase(BuyType.NoADS, (type) => {
            if(type == 1) {
                UserData.instance.removeADS = true;
                GameMain.uiMain.GetShopPanel().m_ItemList[0].m_ItemButton.interactable = false;
                UnityADSClass.m_Instance.CloseBanner();
                GameController.instance.GADesignEvent("noADS_success : " + GameMain.instance.GetLevelInterval(UserData.instance.level), -1f);
                UserData.instance.SaveAsync();
                Close();
            }else {
                GameController.instance.GADesignEvent("noADS_fail", -1f);
            }
        });
    }

    [ContextMenu("Open")]
    public void Open() {
        OpenPanel(() => {
            m_TitleText.text = GameMain.instance.GetGameLanguageText("ConsiderBuying");
            m_ContentText.text = GameMain.instance.GetGameLanguageText("NoADSterm");
            m_BuyButText.text = GameMain.instance.GetGameLanguageText("Awesome");
            m_CloseButText.text = GameMain.instance.GetGameLanguageText("LikeADS");

            m_TitleText.font = GameMain.uiMain.ChangeFont();
            m_ContentText.font = GameMain.uiMain.ChangeFont();
            m_BuyButText.font = GameMain.uiMain.ChangeFont();
            m_CloseButText.font = GameMain.uiMain.ChangeFont();
        });
    }

    public void Close() {
        ClosePanel(() => {
            GameController.instance.GADesignEvent("noADSPanel_close", -1f);
        });
    }
}
