/*
 * Runs ads through the IronSource SDK and a single non-consumable "noads" purchase through Unity
 * IAP from one scene object. Awake sets the static Instance and starts IAP initialization. It then
 * starts IronSource for rewarded, banner and interstitial units, preloads an interstitial, and
 * shows a bottom banner unless DataManager.NOADS is set. The store controller and extension
 * provider arrive asynchronously in OnInitialized and are kept in static fields, and purchase and
 * restore only go ahead once both are set. Purchase and restore show a loading panel that their
 * completion, failure and early-exit branches hide again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using DG.Tweening;

public class ADManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened ADManager.
    /// </summary>
    public static ADManager Instance;
    const string AndroidKey = "IRONSOURCE_ANDROID_APP_KEY";
    const string IOSKey = "IRONSOURCE_IOS_APP_KEY";
    Percent.Event.PercentTracker tracker;

    /// <summary>
    /// Static, so the references outlive any single ADManager instance; IsInitialized treats the
    /// store as ready only when both are non-null.
    /// </summary>
    static IStoreController m_StoreController;
    static IExtensionProvider m_StoreExtensionProvider;

    public Transform LoadingPanel, LoadingPanelBall;

    void Awake()
    {
        
        Instance = this;
        // Started first so that the asynchronous store setup can run while the ad SDK initializes.
        InitializePurchasing();


        IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);

        // The iOS key is used only on the iPhone player; every other platform gets the Android
        // key.
        IronSource.Agent.init(Application.platform == RuntimePlatform.IPhonePlayer ? IOSKey : AndroidKey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.BANNER, IronSourceAdUnits.INTERSTITIAL);
        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.validateIntegration();
        // Preloads one interstitial so the first CheckAndShowInterstitialAd call can find it
        // ready.
        IronSource.Agent.loadInterstitial();
        IronSource.Agent.setAdaptersDebug(false);


        tracker = gameObject.AddComponent<Percent.Event.PercentTracker>();
        if(!DataManager.NOADS)
            SpawnBanner();

        // Only the closed event does work: it reports the finished interstitial to the tracker.
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
    }
    void InterstitialAdOpenedEvent()
    {
    }
    void InterstitialAdClosedEvent()
    {
        if(tracker != null)
        {
            tracker.triggerSeeAdsInterstitial();
        }
    }
    public void CheckAndShowInterstitialAd()
    {
        if(DataManager.NOADS)
        {
            return ;
        }
        // When no interstitial is ready, this call requests a load instead of showing one, so a
        // later call can show it. When one is ready but CrossPromotion refuses, nothing is shown
        // or loaded.
        if(IronSource.Agent.isInterstitialReady())
        {
            if(Percent.CrossPromotion.isInterstitialShowable())
            {
                IronSource.Agent.showInterstitial();
            }
        }
        else
            IronSource.Agent.loadInterstitial();
         
    }

    public void SpawnBanner()
    {   if(DataManager.NOADS)
        {
            return ;
        }
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
    }
    /// <summary>
    /// Destroys the banner rather than hiding it, so showing it again needs a fresh SpawnBanner
    /// load.
    /// </summary>
    public void SetHide()
    {
        IronSource.Agent.destroyBanner(); 
    }

    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }

    void InitializePurchasing()
    {
        if(IsInitialized())
        {
            Debug.Log("init return");
            return ;
        }

        // Reads GameManager.isAndroid, a static that stays false until GameManager.Awake sets it,
        // so the chosen store depends on which Awake runs first.
        string storeName = GameManager.isAndroid ? GooglePlay.Name : AppleAppStore.Name;

         var builder =   ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

         // The same "noads" string serves as both the product ID and the store-specific ID.
         builder.AddProduct("noads", ProductType.NonConsumable, new IDs{{"noads", storeName}});

         if(GameManager.isAndroid)
         {
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey("GOOGLE_PLAY_PUBLIC_KEY");
         }

        // Returns immediately; the result arrives later in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
    void SetPurchaseLoading(bool tru)
    {
        LoadingPanel.gameObject.SetActive(tru);
        LoadingPanelBall.gameObject.SetActive(tru);
    }
    public void PurchaseInapplItems()
    {
        SoundManager.Instance.OnButtonClicked();
        // The panel stays up across the asynchronous InitiatePurchase call and is hidden in
        // ProcessPurchase or OnPurchaseFailed.
        SetPurchaseLoading(true);
        if(IsInitialized())
        {
            Product product = m_StoreController.products.WithID("noads");
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                SetPurchaseLoading(false);
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            SetPurchaseLoading(false);
        }
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // "noads" is the only registered product, so any processed purchase grants no-ads.
        DataManager.OnPurchasedNoADS();
        SetPurchaseLoading(false);
        Debug.Log("Successsss purachsedddddd \t\t*************");
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete; 
    }

    bool IsInitialized()
    {

        Debug.Log("m_StoreExtensionProvider : " + ( m_StoreController != null));
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreExtensionProvider != null) );
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("\t****\tInitialized Failed");
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        SetPurchaseLoading(false);
        Debug.Log("\t****\tOnPurchaseFailed");
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
    }
    /// <summary>
    /// On Android, the restore checks the receipt the store already holds. On iPhone or macOS, it
    /// asks Apple to restore transactions and checks the receipt inside the callback.
    /// </summary>
    public void RestorePurchase()
    {
        SetPurchaseLoading(true);

        if(!IsInitialized())
        {
            SetPurchaseLoading(false);
            return ;
        }

        if(GameManager.isAndroid)
        {
            Debug.Log("Called RestorePurchase In Android");
            // hasReceipt reflects purchases the store reported during initialization, so no
            // network round trip is needed here.
            bool hasSub = m_StoreController.products.WithID("noads").hasReceipt;
            if(hasSub)
            {
                Debug.Log("Restore NoAds");
                DataManager.OnPurchasedNoADS();
            }
            SetPurchaseLoading(false);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback's result only says whether the restore request succeeded; the receipt
            // check decides whether no-ads is granted.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                if(result)
                {
                    bool hasSub = m_StoreController.products.WithID("noads").hasReceipt;
                    if(hasSub)
                    {
                        Debug.Log("Restore NoAds");
                        DataManager.OnPurchasedNoADS();
                    }
                    SetPurchaseLoading(false);
                    Debug.Log("****************\t\t\tRestore Successsss\t\t\t****************");
                                
                }
                else
                {
                    SetPurchaseLoading(false);
                    Debug.Log("****************\t\t\tRestore Failedddddd\t\t\t****************");
                }

            });
        }
    }

}    
