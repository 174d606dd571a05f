// The store's paid path, which only a test can reach: the scene is built in this process once
// (the game keeps its singletons in statics) and the stand-in store is made to pay.
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[Collection("InProcess")]
public class StoreSceneTests
{
    const string Shop = "Canvas/UIMain/_BottomContent/ShopPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)";

    [Fact]
    public void APaidStoreGrantsRemoveAdsDiamondsAndTheSubscription()
    {
        Application.persistentDataPath = PlayerProcess.NewSave();
        StandInStore.PayHandler = product => "{\"Store\":\"test\",\"TransactionID\":\"" + product.definition.id + "\"}";
        Scene.Build(false);
        Engine.Frame();

        Commands.Run("toggle Canvas/UIMain/_BottomToggle/Toggle3");
        Commands.Run("click " + Shop + "/m_ItemButton");
        Commands.Run("click " + Shop + "#1/m_ItemButton");
        Commands.Run("click Canvas/UIMain/m_SubscriptionOpenButton");
        Commands.Run("click Canvas/UIMain/m_SubscriptionPanel/m_SubscriptionButton");
        StandInStore.PayHandler = null;

        Assert.True(UserData.instance.removeADS);
        Assert.False(Commands.Find(Shop + "/m_ItemButton").GetComponent<Button>().interactable);
        Assert.True(UserData.instance.gameGold > 0f);
        Assert.True(UserData.instance.m_IsSubscription);
        Assert.Equal(2, UserData.instance.m_SubscriptionMultiple);
    }
}
