/*
 * Store listener for one non-consumable unlock product. InitializeIAP registers the product with
 * Unity Purchasing, which then calls OnInitialized or OnInitializeFailed. Purchase and Restore act
 * only after initialization and while no request is pending, which m_PurchaseInProgress tracks.
 * Each purchase, failure, deferral or restore callback clears that flag and sets Menu.menuActive
 * back to true, so the menu takes clicks again. A completed purchase unlocks the Menu held in M
 * and shows a thank-you toast.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityIAPStoreListener : IStoreListener 
{
    /// <summary>
    /// Stays null until OnInitialized; Purchase and Restore do nothing useful without it.
    /// </summary>
    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
    private bool m_PurchaseInProgress;
	public Menu M;

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        // The Apple extensions report deferred purchases and run restores.
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
	}

    /// <summary>
    /// Any processed purchase unlocks the menu, since only one product is configured. Returning
    /// Complete tells the store the purchase is fully handled.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        m_PurchaseInProgress = false;
		M.unlock();
		Menu.menuActive = true;
		AndroidHelper.ShowAndroidToastMessage(Localization.instance.Get("AmazonThanks"));
        return PurchaseProcessingResult.Complete;
    }

	public void OnPurchaseFailed(Product item, PurchaseFailureReason r) 
	{
        m_PurchaseInProgress = false;
		Menu.menuActive = true;
		AndroidHelper.ShowAndroidToastMessage(Localization.instance.Get("AmazonNA"));
		
        if (r == PurchaseFailureReason.PurchasingUnavailable)
        {
        }
        else if (r == PurchaseFailureReason.PaymentDeclined)
        {
        }
	}
 
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }
	
	
    public void InitializeIAP()
    {
        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        // Registers the product id together with an alternative id used by one other store.
        builder.AddProduct("com.pelbetec.transportpuzzle.unlock", ProductType.NonConsumable,
                           new IDs {
                                { "unlockAll", "WinRT"}
                          });

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The success value is not read; only the flags are reset.
    /// </summary>
    private void OnTransactionsRestored(bool success)
    {
        Menu.menuActive = true;
        m_PurchaseInProgress = false;
    }

    private void OnDeferred(Product item)
    {
        Menu.menuActive = true;
        m_PurchaseInProgress = false;
    }

    public void Purchase()
    {
        if (m_Controller != null)
        {
            if (m_PurchaseInProgress)
            {
                return;
            }
            m_PurchaseInProgress = true;
            // Buys the first configured product, which is the only one added.
            m_Controller.InitiatePurchase(m_Controller.products.all[0]);
        }
        else
        {
          	// Without a controller, the menu is re-enabled, because CallIAP cleared it before
          	// calling here.
          	Menu.menuActive = true;
			AndroidHelper.ShowAndroidToastMessage(Localization.instance.Get("AmazonFailed"));
        }
    }

    public void Restore()
    {
        if (m_Controller != null)
        {
            if (m_PurchaseInProgress)
            {
                return;
            }
            m_PurchaseInProgress = true;
            // OnTransactionsRestored runs when the restore completes.
            m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
        }
    }
}
