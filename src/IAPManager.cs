/*
 * Sells one non-consumable full-version product through Unity Purchasing and tracks whether the
 * player owns it. Awake configures the store and starts initialization with this object as the
 * listener. OnInitialized keeps the controller, reads the product's receipt into _hasFullVersion
 * and locks or unlocks weapons. StartPurchase goes through the singleton to PurchaseFullVersion,
 * and ProcessPurchase saves ownership locally and notifies Game. HasFullVersion checks the local
 * save first, then the receipt flag, which counts only once a store controller exists.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;


public class IAPManager : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Store-independent product ID; Awake maps the App Store and Google Play IDs below to it.
	/// </summary>
	public const string FULL_VERSION_NAME = "full_version";
	public const string FULL_VERSION_ID_ANDROID = "com.lanteno.happyroomlog.fullversion";
	public const string FULL_VERSION_ID_IOS = "com.lanteno.happyroom_fullversion";



  public static IAPManager instance { get { return _instance; } }
 

  private static IAPManager _instance;
  IStoreController m_Controller;
	IAppleExtensions m_AppleExtensions;
  bool m_IsGooglePlayStoreSelected;
  bool m_IsSamsungAppsStoreSelected;
  bool m_IsCloudMoolahStoreSelected;
  string m_LastTransationID;
  string m_LastReceipt;
  string m_CloudMoolahUserName;
  bool m_IsLoggedIn;
  /// <summary>
  /// Blocks a second InitiatePurchase until ProcessPurchase or OnPurchaseFailed clears it.
  /// </summary>
  bool m_PurchaseInProgress;
	private static bool _hasFullVersion = false;



	public static bool HasFullVersion()
		{
		// A purchase saved by ProcessPurchase counts even when the store never initialized.
		if (GameSave.GetBoughtFullVersion ())
			return true;

		// Without a controller, the receipt flag from CheckHasFullVersion is ignored and false is
		// returned.
		if (_instance == null || _instance.m_Controller == null)
			return false;
		
		return _hasFullVersion;
	}

	public static void StartPurchase()
		{
		if (_instance == null || _instance.m_Controller == null)
			return;

		if (HasFullVersion ()) {
			Debug.Log ("FullVersion alredy has");
			return;
		}
		_instance.PurchaseFullVersion ();
	}

	public void PurchaseFullVersion ()
		{
		
		if (m_PurchaseInProgress == true) {
			Debug.Log ("Please wait, purchasing ...");
			return;
		}

		// The purchase starts only if the store lists the product as purchasable; otherwise
		// nothing happens and m_PurchaseInProgress stays false.
		if (this.m_Controller != null) {
			Product product = this.m_Controller.products.WithID(FULL_VERSION_NAME);
			if (product != null && product.availableToPurchase == true) {
				m_PurchaseInProgress = true;
				this.m_Controller.InitiatePurchase(product);
			}
		}

		if (m_IsCloudMoolahStoreSelected == true && m_IsLoggedIn == false) {
			Debug.LogWarning("CloudMoolah purchase notifications will not be forwarded server-to-server. Login incomplete.");
		}
	}
		
		private void CheckHasFullVersion ()
		{
		if (m_Controller != null) {
			Product product = m_Controller.products.WithID(FULL_VERSION_NAME);
			// Overwrites the static cache read by HasFullVersion with the receipt state the store
			// reports, at initialization or after a purchase.
			_hasFullVersion = product.hasReceipt;
			Debug.Log ("HAS FULL VERSION on init: " + _hasFullVersion);
		}
	}

  public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
    // Purchasing has succeeded initializing. Collect our Purchasing references.
    m_Controller = controller;
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		// Deferred Apple purchases are only logged, in OnDeferred.
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

    // Iterate through products only available for purchase
    Debug.Log("Available items:");
    LogOutput.LogAdd("Available items:");

		foreach (var item in controller.products.all) {
			if (item.availableToPurchase) {
				string infoToLog = string.Join (" - ",
					                   new[] {
						item.metadata.localizedTitle,
						item.metadata.localizedDescription,
						item.metadata.isoCurrencyCode,
						item.metadata.localizedPrice.ToString (),
						item.metadata.localizedPriceString,
						item.transactionID,
						item.receipt
					});
				Debug.Log (infoToLog);
				LogOutput.LogAdd (infoToLog);
			}
		}
		// Ownership must be read before HasFullVersion below; otherwise it sees the default false
		// whenever nothing is saved locally.
		CheckHasFullVersion ();
		// Weapons stay locked unless the full version is owned; an exception from the lock call is
		// caught and only a message is logged.
		try {
		if (!HasFullVersion ()) {
			LockWeaponForMobile.Lock (true);

			} else {
				LockWeaponForMobile.Lock(false);
			}
		}
		catch
		{
			Debug.Log ("error error");
				}
  }


	/// <summary>
	/// Every processed purchase is treated as the full version, the only product added in Awake,
	/// and is saved locally before Game is told.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {

    Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
    Debug.Log("Receipt: " + e.purchasedProduct.receipt);


    m_LastTransationID = e.purchasedProduct.transactionID;
    m_LastReceipt = e.purchasedProduct.receipt;


    m_PurchaseInProgress = false;



    GameSave.SaveBoughtFullVersion ();
	CheckHasFullVersion ();
		
    Game game = Game.instance;
    if(game != null)
      game.CompletePurchase ();
				


    // Complete tells Unity Purchasing the transaction is finished, so it is not delivered again.
    return PurchaseProcessingResult.Complete;
  }


  public void OnPurchaseFailed(Product item, PurchaseFailureReason r) {

    Debug.Log("Purchase failed: " +  item.definition.id);
    LogOutput.LogAdd("Purchase failed: " +  item.definition.id);

    m_PurchaseInProgress = false;
  }

  public void OnInitializeFailed(InitializationFailureReason error) {

    Debug.LogError("Billing failed to initialize!");
    LogOutput.LogAdd("Billing failed to initialize!");
    switch (error)
    {
      case InitializationFailureReason.AppNotKnown:
        Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
        LogOutput.LogAdd("Is your App correctly uploaded on the relevant publisher console?");
        break;
      case InitializationFailureReason.PurchasingUnavailable:
        // Ask the user if billing is disabled in device settings.
        Debug.Log("Billing disabled!");
        LogOutput.LogAdd("Billing disabled!");
        break;
      case InitializationFailureReason.NoProductsAvailable:
        // Developer configuration error; check product metadata.
        Debug.Log("No products available for purchase!");
        LogOutput.LogAdd("No products available for purchase!");
        break;
    }
  }

	// IAP CODE

  public void Awake () {

DontDestroyOnLoad(transform.gameObject);
	// A later instance still persists across scenes but returns here without initializing
	// purchasing, so only the first one becomes the store listener.
	if (_instance != null)
            return;

        _instance = this;




		var module = StandardPurchasingModule.Instance();
   
      // Sets the dialog style of Unity's fake store, which is used where no real store is
      // available.
      module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;


    var builder = ConfigurationBuilder.Instance(module);


      builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
      m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.GooglePlay;

      // One product with separate App Store and Google Play IDs, both mapped to FULL_VERSION_NAME.
      builder.AddProduct(FULL_VERSION_NAME, ProductType.NonConsumable, new IDs() {
					{FULL_VERSION_ID_IOS, AppleAppStore.Name},
					{FULL_VERSION_ID_ANDROID, GooglePlay.Name}
      });

    // Initialization is asynchronous: OnInitialized or OnInitializeFailed arrives later, and until
    // then HasFullVersion relies on the local save alone.
    UnityPurchasing.Initialize(this, builder);
		}




  private void OnTransactionsRestored(bool success) {
    Debug.Log("Transactions restored.");
  }

  private void OnDeferred(Product item) {
    Debug.Log("Purchase deferred: " + item.definition.id);
  }


  public void RegisterSucceeded(string cmUserName) {
    Debug.Log("RegisterSucceeded: cmUserName = " + cmUserName);
    m_CloudMoolahUserName = cmUserName;
  }

  public void RegisterFailed(FastRegisterError error, string errorMessage) {
    Debug.Log("RegisterFailed: error = " + error.ToString() + ", errorMessage = " + errorMessage);
  }

  private bool IsInitialized() {
    // OnInitialized must have set both before restore can run.
    return m_Controller != null && m_AppleExtensions != null;
  }


		public void RestorePurchases()
		{
			if (!IsInitialized())
			{
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				LogOutput.LogAdd("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// On iOS / tvOS / OSX, Apple review will return to the App asking to restore 
			// purchases to understand the impact of missing such a feature. If your game
			// has paid features, make sure to surface a "Restore Purchases" UI such as 
			// a button for the user to manually restore those.
			if ((Application.platform == RuntimePlatform.IPhonePlayer)
				|| (Application.platform == RuntimePlatform.OSXPlayer))
			{
				Debug.Log("RestorePurchases started ...");
				LogOutput.LogAdd("RestorePurchases started ...");

				m_AppleExtensions.RestoreTransactions((bool result) => {
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
					LogOutput.LogAdd("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			else
			{
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
				LogOutput.LogAdd("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}
}
