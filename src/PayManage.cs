/*
 * Wraps Unity IAP. Purchaser registers nine product ids at Start; when the store reports
 * initialisation, it keeps the controller and extensions, reads any subscription receipt into a
 * ReceiptInfor and then fires autoRenewingFinish. DoIapPurchase starts a purchase by index into
 * payIDs and stores a callback, which later gets 1 from ProcessPurchase or 0 from a failure path.
 * RestorePurchases reports the same way, on Apple platforms only. ReceiptInfor and
 * DeveloperPayload only hold fields read from the receipt JSON.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// Holds values read from the innermost purchase JSON of a store receipt; developerPayload is
/// parsed from a further JSON string.
/// </summary>
public class ReceiptInfor
{
    public string orderId;
    public string packageName;
    public string productId;
    public long purchaseTime;
    public int purchaseState;
    public bool autoRenewing;
    public DeveloperPayload developerPayload;
}

/// <summary>
/// Parsed form of the developerPayload JSON string inside a receipt.
/// </summary>
public class DeveloperPayload
{
    public string developerPayloadKey;
    public bool is_free_trial;
    public bool has_introductory_price_trial;
    public bool is_updated;
   
}

public class Purchaser : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Set only by OnInitialized and null until the store finishes initialising; the purchase and
    /// restore paths check it before using the store.
    /// </summary>
    private IStoreController m_Controller;

    private IExtensionProvider m_StoreExtensionProvider;
    private UnityEngine.Purchasing.IGooglePlayStoreExtensions m_GooglePlayStoreExtensions;

    /// <summary>
    /// Holds the callback from the latest DoIapPurchase; ProcessPurchase and OnPurchaseFailed
    /// report to whichever callback is stored at that moment.
    /// </summary>
    private System.Action<int> payAtion;

    //付款回调 0付款失败 1付款成功 

    private string[] payIDs = new string[] {"noads","coins20" , "coins60" , "coins150", "coins320" , "coins600" , "coins900" , "coins2000",
        "subscription"};

    private UnityEngine.Purchasing.Security.CrossPlatformValidator validator;

    /// <summary>
    /// Non-null after initialisation only if a subscription receipt was found; if several match,
    /// the last one scanned is kept.
    /// </summary>
    [HideInInspector]
    public ReceiptInfor receiptInfor;

    /// <summary>
    /// Invoked at the end of OnInitialized whether or not a receipt was found, so handlers should
    /// check receiptInfor.
    /// </summary>
    public CommonWorkFlow.Callback autoRenewingFinish;

    public System.Action m_SubscriptionIng;

    public System.Action m_CancelSubscription;

    // Use this for initialization
    void Start()
    {
        // The array order matters because DoIapPurchase takes an index into payIDs: indices 0 to 7
        // are consumables and 8 is the subscription.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(payIDs[0], ProductType.Consumable);
        builder.AddProduct(payIDs[1], ProductType.Consumable);
        builder.AddProduct(payIDs[2], ProductType.Consumable);
        builder.AddProduct(payIDs[3], ProductType.Consumable);
        builder.AddProduct(payIDs[4], ProductType.Consumable);
        builder.AddProduct(payIDs[5], ProductType.Consumable);
        builder.AddProduct(payIDs[6], ProductType.Consumable);
        builder.AddProduct(payIDs[7], ProductType.Consumable);
        builder.AddProduct(payIDs[8], ProductType.Subscription);

        // Initialisation is asynchronous; the store answers through OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    private int curId;

    // Update is called once per frame
    void Update()
    {

    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        Debug.LogError("==========================Controller========================");
        m_StoreExtensionProvider = extensions;

        if (m_Controller != null)
        {
            // The Apple and Google Play extensions are both fetched here on every platform; the
            // Apple one registers OnDeferred for deferred purchases.
            var apple = extensions.GetExtension<IAppleExtensions>();
            m_GooglePlayStoreExtensions = extensions.GetExtension<UnityEngine.Purchasing.IGooglePlayStoreExtensions>();
            apple.RegisterPurchaseDeferredListener(OnDeferred);
            var IntroductoryPriceDictionary = apple.GetIntroductoryPriceDictionary();
            var ProductJSONDictionary = m_GooglePlayStoreExtensions.GetProductJSONDictionary();


            // Cleared before the scan so an earlier result does not remain when no subscription
            // receipt is found now.
            receiptInfor = null;
            //检查接受的数据是否存在 
            foreach (Product item in controller.products.all)
            {
                // A product counts as a subscription when it is purchasable, has a receipt, and
                // its localized store description contains the text "subscription".
                if (item.availableToPurchase == true && item.receipt != null && item.metadata.localizedDescription.Contains("subscription"))
                {
                    Debug.LogError("------------Check receipt ------- " + item.definition.id + "---- Check receipt---------");
                    // The receipt is unwrapped in three JSON layers: the outer receipt, its
                    // Payload string, and that payload's json string, which carries orderId,
                    // productId, purchaseTime and autoRenewing.
                    SimpleJson.JsonObject jobj = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(item.receipt);
                    string Payload = jobj.GetString("Payload");
                    jobj = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(Payload);
                    jobj = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(jobj.GetString("json"));
                    receiptInfor = new ReceiptInfor();
                    receiptInfor.orderId = jobj.GetString("orderId");
                    receiptInfor.packageName = jobj.GetString("packageName");
                    receiptInfor.productId = jobj.GetString("productId");
                    receiptInfor.purchaseTime = jobj.GetLong("purchaseTime");
                    receiptInfor.autoRenewing = jobj.GetBoolean("autoRenewing");

                    DeveloperPayload d_Payload = new DeveloperPayload();

                    // developerPayload is itself a JSON string, so it is parsed separately into a
                    // DeveloperPayload.
                    string s_d_Payload = jobj.GetString("developerPayload");
                    SimpleJson.JsonObject jd_Payload = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(s_d_Payload);
                    Debug.LogError(jd_Payload + " jobj receiptInfor.autoRenewing " + receiptInfor.autoRenewing + "  receiptInfor.purchaseTime " + receiptInfor.purchaseTime);
                    d_Payload.developerPayloadKey = jd_Payload.GetString("developerPayload");
                    d_Payload.is_free_trial = jd_Payload.GetBoolean("is_free_trial");
                    d_Payload.has_introductory_price_trial = jd_Payload.GetBoolean("has_introductory_price_trial");
                    d_Payload.is_updated = jd_Payload.GetBoolean("is_updated");
                    receiptInfor.developerPayload = d_Payload;

                }
            }
            if (receiptInfor != null)
            {
                Debug.LogError("-----------------------------------------存在订阅数据-------------------------------------");
            }
            else
            {
                Debug.LogError("-----------------------------------------没有订阅数据或者取消订阅-------------------------------------");
            }
            if (autoRenewingFinish != null)
                autoRenewingFinish();
        }

    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        // Each listed reason adds one log line; any other reason gets only the general message
        // above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    public void DoIapPurchase(int id, System.Action<int> ation)
    {
        payAtion = ation;
        // Without a controller, or when the product is missing or unavailable, the callback gets 0
        // at once instead of waiting for the store.
        if (m_Controller != null)
        {
            // An id outside 0 to 8 throws when indexing payIDs.
            var product = m_Controller.products.WithID(payIDs[id]);

            curId = id;
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(">>>>>>>>>>start pay");
                m_Controller.InitiatePurchase(product);
            }
            else
            {
                Debug.Log(">>>>>>>>>>fail 1");
                payAtion(0);
            }
        }
        else
        {
            Debug.Log(">>>>>>>>>>fail 2  m_Controller = null");
            payAtion(0);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Reports success for any product that arrives, through the callback stored by the latest
        // DoIapPurchase. It returns Complete so the store treats the transaction as finished and
        // does not deliver it again.
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt received: " + (e.purchasedProduct.receipt != null));

        if (payAtion != null)
        {
            payAtion(1);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("purchase failed of reason : " + p.ToString());
        payAtion(0);
    }

    /// <summary>
    /// Only logs; a deferred purchase leaves the stored callback waiting until ProcessPurchase or
    /// OnPurchaseFailed arrives.
    /// </summary>
    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    /// <summary>
    /// The callback gets 1 or 0 from the Apple restore result; other platforms and an uninitialised
    /// store get 0 at once.
    /// </summary>
    public void RestorePurchases(System.Action<int> ation)
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            ation(0);
            return;
        }

        // Fetch the Apple store-specific subsystem.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                if (result == true)
                    ation(1);
                else
                    ation(0);
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            ation(0);
        }
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_Controller != null && m_StoreExtensionProvider != null;
    }
}
