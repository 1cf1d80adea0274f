/*
 * Connects the game's shop to Unity IAP, acting as the IStoreListener. It registers six consumable
 * products, starts purchases and restores, and reacts to the store's callbacks. Initialization is
 * asynchronous: UnityPurchasing later calls OnInitialized, which stores the controller and
 * extension provider in static fields that IsInitialized checks before any buy or restore. A
 * caller sets action and then calls BuyConsumable with a product id, and ProcessPurchase runs
 * action once when the purchased id matches the last one requested. Each failure path shows a
 * StateDialog under UI Root, whose callback sets StateShop's OnPress back to false.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityIAPManager : SingletonMonoBehaviour<UnityIAPManager>, IStoreListener
{
    /// <summary>
    /// These fields are static, so the store connection outlives this component and is shared by
    /// any instance. Both are set together in OnInitialized.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Holds the product id from the latest BuyConsumable call. The starting value matches none of
    /// the ids registered below, so no purchase runs action until a buy has been requested.
    /// </summary>
    private static string kProductIDConsumable = "consumable";

    /// <summary>
    /// Callback run on a successful matching purchase. ProcessPurchase clears it after one run, so
    /// it must be set again before each buy.
    /// </summary>
    public Action action;

    public void Awake()
    {
        if (this != SingletonMonoBehaviour<UnityIAPManager>.Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start()
    {
        // The controller is static, so once initialization has succeeded, a later start skips this
        // call.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // Returns early once OnInitialized has stored both store objects.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // https://docs.unity3d.com/576/Documentation/Manual/UnityIAPValidatingReceipts.html

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

        // Each product is registered under a short id from 1 to 6, which is the value
        // BuyConsumable receives. The IDs mapping gives each product the same store-side id on the
        // App Store and on Google Play.
        builder.AddProduct("1", ProductType.Consumable, new IDs
        {
            { "com.belverix.twipet_120", AppleAppStore.Name },
            { "com.belverix.twipet_120", GooglePlay.Name },
        });
        builder.AddProduct("2", ProductType.Consumable, new IDs
        {
            { "com.belverix.twipet_480", AppleAppStore.Name },
            { "com.belverix.twipet_480", GooglePlay.Name },
        });
        builder.AddProduct("3", ProductType.Consumable, new IDs
        {
            { "com.belverix.twipet_1200", AppleAppStore.Name },
            { "com.belverix.twipet_1200", GooglePlay.Name },
        });
        builder.AddProduct("4", ProductType.Consumable, new IDs
        {
            { "com.belverix.twipet_3500", AppleAppStore.Name },
            { "com.belverix.twipet_3500", GooglePlay.Name },
        });
        builder.AddProduct("5", ProductType.Consumable, new IDs
        {
            { "com.belverix.twipet_6800", AppleAppStore.Name },
            { "com.belverix.twipet_6800", GooglePlay.Name },
        });
        builder.AddProduct("6", ProductType.Consumable, new IDs
        {
            { "com.belverix.twipet_9800", AppleAppStore.Name },
            { "com.belverix.twipet_9800", GooglePlay.Name },
        });

        // Returns at once; the result arrives later through OnInitialized or OnInitializeFailed,
        // with this object as the listener.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Both objects must be present, and OnInitialized assigns them together.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable(string shop_id)
    {
        // The id is recorded before buying so that ProcessPurchase can tell this product's
        // completion apart from any other delivered purchase.
        kProductIDConsumable = shop_id;

        BuyProductID(shop_id);
    }

    private void BuyProductID(string productId)
    {
        try{
            if (IsInitialized())
            {
                // WithID looks the id up among the registered products. An unknown id yields null
                // and takes the error branch.
                var product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    // This only starts the store flow; the outcome arrives through ProcessPurchase
                    // or OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    // The product is missing or cannot be bought, so the localized purchase error
                    // from MasterTextModelManager is shown.
                    GameObject view = GameObject.Find("UI Root");

                    Instantiate(Resources.Load("StateDialog"), view.transform);
                    SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("error_shop_purchase").text;
                    SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                        if(SingletonMonoBehaviour<StateShop>.Instance != null){
                            SingletonMonoBehaviour<StateShop>.Instance.OnPress = false;
                        }
                    };
                }
            }
            else
            {
                // The store is not ready yet. The (1) tag marks this message as the
                // buy-before-initialization case, distinct from (2) and (3) below.
                GameObject view = GameObject.Find("UI Root");

                Instantiate(Resources.Load("StateDialog"), view.transform);
                if(SystemLanguage.Japanese == Application.systemLanguage){
                    SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = "ショップの準備に失敗しました(1)";
                }else{
                    SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = "Failed to prepare shop.(1)";
                }
                SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                    if(SingletonMonoBehaviour<StateShop>.Instance != null){
                        SingletonMonoBehaviour<StateShop>.Instance.OnPress = false;
                    }
                };
            }
        }catch(Exception e){
            // Any exception thrown above is logged and reported with the generic purchase error
            // text.
            Debug.LogError(e);
            GameObject view = GameObject.Find("UI Root");
            Instantiate(Resources.Load("StateDialog"), view.transform);
            SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("error_shop_purchase").text;
            SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                if(SingletonMonoBehaviour<StateShop>.Instance != null){
                    SingletonMonoBehaviour<StateShop>.Instance.OnPress = false;
                }
            };
        }
    }

    public void RestorePurchases()
    {
        // The (2) tag marks a restore attempted before the store has finished initializing.
        if (!IsInitialized())
        {
            GameObject view = GameObject.Find("UI Root");

            Instantiate(Resources.Load("StateDialog"), view.transform);
            if(SystemLanguage.Japanese == Application.systemLanguage){
                SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = "ショップの準備に失敗しました(2)";
            }else{
                SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = "Failed to prepare shop.(2)";
            }
            SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                if(SingletonMonoBehaviour<StateShop>.Instance != null){
                    SingletonMonoBehaviour<StateShop>.Instance.OnPress = false;
                }
            };

            return;
        }

        // Restoring runs only on iPhone and macOS players, through the Apple extension. Any other
        // platform gets the not-supported message instead.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // https://docs.unity3d.com/ja/current/Manual/UnityIAPRestoringTransactions.html
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
            });
        }else{

            GameObject view = GameObject.Find("UI Root");

            Instantiate(Resources.Load("StateDialog"), view.transform);
            SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("error_platform_not_supported").text;
            SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                if(SingletonMonoBehaviour<StateShop>.Instance != null){
                    SingletonMonoBehaviour<StateShop>.Instance.OnPress = false;
                }
            };
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // The two objects are stored together, which is what IsInitialized checks.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// The (3) tag marks an initialization failure, and only the Japanese message includes the
    /// failure reason.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        GameObject view = GameObject.Find("UI Root");

        Instantiate(Resources.Load("StateDialog"), view.transform);
        if(SystemLanguage.Japanese == Application.systemLanguage){
            SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = "ショップの準備に失敗しました(3)" + error.ToString();
        }else{
            SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = "Failed to prepare shop.(3)";
        }
        SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
            if(SingletonMonoBehaviour<StateShop>.Instance != null){
                SingletonMonoBehaviour<StateShop>.Instance.OnPress = false;
            }
        };
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Compares the purchased id with the last requested one using ordinal comparison. A match
        // runs action once and then clears it.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
        {
            if(action != null){
                action();
                action = null;
            }
        }
        // Complete is returned for every product, matching or not, so Unity IAP treats each
        // delivered consumable as finished.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        GameObject view = GameObject.Find("UI Root");
        Instantiate(Resources.Load("StateDialog"), view.transform);
        // A user cancellation shows the cancel text, and any other failure reason shows the
        // generic purchase error.
        if(failureReason.ToString() == "UserCancelled"){
            SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_shop_canceled").text;
        }else{
            SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("error_shop_purchase").text;
        }
        SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
            if(SingletonMonoBehaviour<StateShop>.Instance != null){
                SingletonMonoBehaviour<StateShop>.Instance.OnPress = false;
            }
        };
    }
}
