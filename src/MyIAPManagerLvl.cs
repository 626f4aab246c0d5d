/*
 * Sells one non-consumable product, the unlimited free continue, through Unity Purchasing. Awake
 * registers the product and starts initialization with this object as listener. OnInitialized
 * keeps the store controller, and until then the price reads empty and buying does nothing. A
 * completed purchase of that product sets the saved unlimitedContinue flag, saves, and tells the
 * level UI to show its free text.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The level scene's store listener for the non-consumable unlimited free continue.
/// </summary>
public class MyIAPManagerLvl : MonoBehaviour, IStoreListener
{
    public string unlimited_free_continue = "unlimited_free_continue";

    IStoreController controller;

    void Awake()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(unlimited_free_continue, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The store's price text for the product, or "" until the store has answered.
    /// </summary>
    public string LocalizedPrize(string id)
    {
        // Before OnInitialized, or after a failed initialization, no controller exists.
        if (controller == null)
        {
            return "";
        }

        return controller.products.WithID(id).metadata.localizedPriceString;
    }

    public void BuyUnlimitedIAP()
    {
        // A buy request made before initialization is dropped rather than queued.
        if (controller != null)
        {
            controller.InitiatePurchase(unlimited_free_continue);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (e.purchasedProduct.definition.id == unlimited_free_continue)
        {
            SavingScript.instance.unlimitedContinue = 1;
            SavingScript.instance.Save();
            // The UI is looked up at purchase time, so the level scene must hold one.
            FindObjectOfType<UI>().ShowFreeTxt();
        }

        // Every purchase is reported complete, including products with other ids, which change
        // nothing here.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + reason);
    }
}
