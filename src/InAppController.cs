/*
 * Wraps Unity IAP in one object that persists across scenes. The first instance registers each
 * listed ID as a consumable and starts store initialization, and later instances destroy
 * themselves. Once OnInitialized stores the controller, PurchaseProduct can start a purchase. The
 * store answers through ProcessPurchase or OnPurchaseFailed, and these are turned into the
 * PurchaseCompleted and PurchaseFailed events. The controller fields are static, so they outlive
 * any single instance.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;

public class InAppController : MonoBehaviour, IStoreListener
{
	public event EventHandler<IAPPurchaseEventArgs> PurchaseCompleted; 
	public event EventHandler<IAPPurchaseEventArgs> PurchaseFailed; 

	private static InAppController _sharedInstance;
	private List<string> ProductIDList = new List<string>()
	{
		"com.jet.lazycats.goldenfishpack1",
		"com.jet.lazycats.goldenfishpack2",
		"com.jet.lazycats.goldenfishpack3",
		"com.jet.lazycats.goldenfishpack4",
		"com.jet.lazycats.goldenfishpack5",
		"com.jet.lazycats.goldenfishpack6"
	};

	/// <summary>
	/// Null until OnInitialized runs. PurchaseProduct and InitializeStoreController both read null
	/// as "store not ready".
	/// </summary>
	private static IStoreController _storeController;
	private static IExtensionProvider _storeExtensionProvider;

	void Awake() {
		DontDestroyOnLoad(this);
		// The first instance to wake becomes the shared one. Any later copy, such as one from a
		// reloaded scene, destroys its own GameObject.
		if (_sharedInstance == null)
		{
			_sharedInstance = this;
			// Because the controller is static, one kept from an earlier initialization is reused
			// rather than initialized again.
			if (_storeController == null) {
				this.InitializeStoreController ();
			}
		}
		else 
		{
			DestroyObject(gameObject);
		}
	}

	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{

	}

	#region IStoreListener

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_storeController = controller;
		_storeExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// On purchase completed, directly call callback method
		this.OnPurchaseCompleted (args.purchasedProduct.definition.id);

		// Complete is returned even when no handler is subscribed, so a purchase is marked
		// finished whether or not anything handled the event.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		this.OnPurchaseFailed (product.definition.storeSpecificId, failureReason.ToString ());
	}

	#endregion

	#region Private methods

	private void InitializeStoreController()
	{
		if (IsStoreControllerInitialized())
		{
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (var productId in this.ProductIDList) 
		{
			builder.AddProduct(productId, ProductType.Consumable);
		}

		// Runs asynchronously, and the result arrives later in OnInitialized or
		// OnInitializeFailed. After a failure the controller stays null, so PurchaseProduct only
		// logs "not initialized".
		UnityPurchasing.Initialize(this, builder);
	}
		
	private Boolean IsStoreControllerInitialized()
	{
		if (_storeController == null)
		{
			return false;
		}

		return true;
	}

	private void OnPurchaseCompleted(string productId)
	{
		// Raising an event with no subscribers would throw a NullReferenceException.
		if (this.PurchaseCompleted != null)
		{
			var args = new IAPPurchaseEventArgs();
			args.ProductId = productId;
			this.PurchaseCompleted(this, args);
		}
	}

	private void OnPurchaseFailed(string productId, string message)
	{	
		if (this.PurchaseFailed != null)
		{
			var args = new IAPPurchaseEventArgs();
			args.ProductId = productId;
			args.Message = message;
			this.PurchaseFailed(this, args);
		}
	}

	#endregion Private methods

	#region Public methods

	/// <summary>
	/// Returns null before the first Awake has run.
	/// </summary>
	public static InAppController GetSharedInstance()
	{
		return _sharedInstance;
	}

	public void PurchaseProduct(string productId)
	{
		if (this.IsStoreControllerInitialized())
		{
			Product product = _storeController.products.WithID(productId);

			// WithID yields null for an ID that was not registered at initialization.
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				_storeController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("Product is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("Store controller not initialized.");
		}
	}

	#endregion
}
