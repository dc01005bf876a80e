/*
 * Runs the bike selection screen. Radio buttons pick one of four bikes, buy buttons and the same
 * radio buttons offer a purchase for bikes not yet owned, and two scene buttons go forward or
 * back. Choosing an owned bike records its colour on GameMode's first player and spins it fast in
 * Update. After one second it pushes the panel named in the settings that GameMode builds. An
 * unowned bike goes through OkCancelPopup, whose Yes callback FinalizePurchase spends bits, saves
 * and refreshes the buy buttons. selectedBikeID carries the chosen bike from SelectBike to that
 * callback.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class has methods that handle the bike selection phase
/// </summary>
public class BikeSelectionPhase : MonoBehaviour 
{
	#region Classes

	/// <summary>
	/// Panel-transition settings for this screen; the constructor defaults to a "Next" label and
	/// the GAME panel.
	/// </summary>
	public class Settings
	{
		public string nextButtonString;
		public MasterPanelManager.Panel nextPanel;

		public Settings()
		{
			nextButtonString = "Next";
			nextPanel = MasterPanelManager.Panel.GAME;
		}
	}
	#endregion

	#region Member Fields

	public Transform[] 	bikes;

	public UIRadioBtn[]	radioButtion;
	public UIRadioBtn[]	sceneButtons;

	public Material[]   bikeMaterials;
	public GameObject[] buyBitsButtons;

	bool hasInputDelegate;

	/// <summary>
	/// Set while a chosen bike spins before the panel change, so further taps on owned bikes are
	/// ignored until CallSceneDelayed clears it.
	/// </summary>
	bool bikeSelected;

	/// <summary>
	/// Bike index waiting for purchase confirmation, written by SelectBike and read later by
	/// FinalizePurchase.
	/// </summary>
	int selectedBikeID;

	private Quaternion bikeStartRotation;
	
	bool popUpActivated;

	float speedPop = 10.0f;

	/// <summary>
	/// 5 means no bike is selected, and Update skips the fast spin while it holds.
	/// </summary>
	int bikeNumber = 5;
	float speed = 10.0f;

	public SpriteText playerName;

	public OkCancelPopup popup;
	OkCancelPopup.Settings confirmPurchaseSettings;
	OkCancelPopup.Settings notEnoughSettings;
	Settings settings;
	#endregion

	#region Life Cycle

	/// <summary>
	/// Settings are built on each enable when a GameMode instance exists, so they follow the game
	/// mode chosen last.
	/// </summary>
	void OnEnable()
	{
		if(AySingleton<GameMode>.instance != null)
		{
			settings = AySingleton<GameMode>.instance.BuildBikeSelectionSettings();
		}
	}

	void Start()
	{
		AyUtil.CallNext(Initialize);
	}

	void Initialize()
	{
		// After a selection every bike is reset to bike 0's starting rotation, so this assumes
		// they all start the same way.
		bikeStartRotation = bikes[0].transform.rotation;

		Purchasables purchasables = AySingleton<LSApplication>.instance.purchases;
		for(int i = 0; i<4; i++)
		{
			// Copied because all closures in a for loop share i, which ends at 4; each lambda
			// needs its own bike index.
			int index = i;
			bool isBikePurchased = purchasables.IsBikePurchased(index);
			// Only unowned bikes get a buy delegate, and it checks ownership again at tap time, so
			// after a purchase the button no longer opens a popup.
			if (buyBitsButtons[index] != null && !isBikePurchased)
			{
				UIButton buyButton = buyBitsButtons[index].GetComponent<UIButton>();
				if (buyButton != null)
				{
					buyButton.SetInputDelegate((ref POINTER_INFO ptr)=>
					{
						if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && !purchasables.IsBikePurchased(index))
						{
							SelectBike(index);
						}
					});
				}
			}
			

			// Radio buttons always go to SelectBike, which decides between selecting the bike and
			// offering to buy it.
			radioButtion[index].AddInputDelegate( (ref POINTER_INFO ptr)=>
					                             {
					if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
					{
						SelectBike(index);
					}
				}
			);
		}
		UpdateBikeMaterialsBuyButtonsAndPrice();
		
		for (int i = 0; i < sceneButtons.Length; i++)
		{
			// Copied for the same closure reason; index 0 means forward and 1 means back in
			// ChangeScene.
			int changeSceneID = i;
			sceneButtons[i].AddInputDelegate((ref POINTER_INFO ptr)=>
					                                 {
					if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
					{
						ChangeScene(changeSceneID);
					}
				}
			);
		}
		
		confirmPurchaseSettings = new OkCancelPopup.Settings();
		confirmPurchaseSettings.cancelMessage = "No";
		confirmPurchaseSettings.okMessage = "Yes";
		confirmPurchaseSettings.mainMessage = "buy bike and\nadditional powerup slot?";
		confirmPurchaseSettings.okCallback = FinalizePurchase;
		
		notEnoughSettings = new OkCancelPopup.Settings();
		notEnoughSettings.cancelMessage = "No";
		notEnoughSettings.okMessage = "Yes";
		notEnoughSettings.mainMessage = "You do not have enough bits\nwould you like to buy more?";
		// Yes opens the bits purchase panel; No has no callback, so it only hides the popup.
		notEnoughSettings.okCallback = ()=> AySingleton<LSApplication>.instance.PushGUIPanel(MasterPanelManager.Panel.PURCHASE_BITS);
	}
	#endregion
	

	private void SelectBike(int bikeIndex)
	{
		// An owned bike starts a one-second selection; taps during one, or with no GameMode
		// instance, do nothing.
		if(AySingleton<LSApplication>.instance.purchases.IsBikePurchased(bikeIndex))
		{
			if (!bikeSelected && AySingleton<GameMode>.instance != null)
			{
				bikeSelected = true;
				
				bikeNumber = bikeIndex;
				
				AySingleton<GameMode>.instance.firstPlayer.color = GetColor (bikeNumber);
				
				StartCoroutine(CallSceneDelayed(1.0F));
			}
		}
		else
		{
			selectedBikeID = bikeIndex;
			if(CanAffordBike(bikeIndex))
			{
				popup.Popup(confirmPurchaseSettings);
			}
			else
			{
				popup.Popup(notEnoughSettings);
			}
		}
	}

	public bool CanAffordBike(int bikeId)
	{
		// True when the balance equals or exceeds the price, so an exact balance is enough.
		return AySingleton<LSApplication>.instance.purchases.bits.val >= LSPrices.GetBikeCost(bikeId);
	}


	private void FinalizePurchase()
	{
		int bikeId = selectedBikeID;
		// Affordability is checked again at confirmation time; if it fails, nothing is spent or
		// saved.
		if(CanAffordBike(bikeId))
		{
			AySingleton<LSApplication>.instance.purchases.bits.val -= LSPrices.GetBikeCost(bikeId);
			Purchasables purchases = AySingleton<LSApplication>.instance.purchases;
			purchases.PurchaseBike(bikeId);
			purchases.Save();

			AySingleton<LSAnalytics>.instance.BikePurchase(bikeId);
			UpdateBikeMaterialsBuyButtonsAndPrice();
		}
	}

	private void UpdateBikeMaterialsBuyButtonsAndPrice()
	{
		Purchasables purchases = AySingleton<LSApplication>.instance.purchases;
		for(int i = 1; i<4; i++)
		{
			if(buyBitsButtons[i] == null) continue;
			// Owned bikes have the button and its direct children's renderers hidden; the cost
			// text below is still written for every button.
			if(purchases.IsBikePurchased(i))
			{
				foreach (Transform child in buyBitsButtons[i].transform) 
				{
					buyBitsButtons[i].renderer.enabled = false;   
					child.renderer.enabled = false;
				}
			}
			
			// Expects a child named bikeCostText that carries a SpriteText.
			Transform costTextTransform = buyBitsButtons[i].transform.FindChild("bikeCostText");
			SpriteText costText = costTextTransform.GetComponent<SpriteText>();
			costText.Text = LSPrices.GetBikeCost(i).ToString();
		}
	}

	IEnumerator CallSceneDelayed(float time)
	{
		yield return new WaitForSeconds(time);
		
		// After the delay the next panel is pushed, then the selection state is reset so the
		// screen is ready again on return.
		AySingleton<LSApplication>.instance.PushGUIPanel(settings.nextPanel); 

		bikeNumber = 5;

		for (int i = 0; i < 4; i++)
			bikes[i].transform.rotation = bikeStartRotation;

		bikeSelected = false;

		yield return null;
	}


	private void ChangeScene(int changeSceneID)
	{
		// The typed player name is copied to GameMode before either navigation; other ids do
		// nothing after that.
		AySingleton<GameMode>.instance.firstPlayer.name = playerName.Text;
		
		if (changeSceneID == 0) 
		{ 
			Debug.Log("go to: " + settings.nextPanel.ToString());
			AySingleton<LSApplication>.instance.PushGUIPanel(settings.nextPanel);
		} 
		else if (changeSceneID == 1)
		{
			AySingleton<LSApplication>.instance.PopGUIPanel();
		}
	}

	private void RotateBike(int bikeIndex)
	{
		// RotateAround takes degrees, so this spins the bike 1000 degrees per second about this
		// object's up axis.
		bikes[bikeIndex].transform.RotateAround(bikes[bikeIndex].transform.position, transform.up, Time.deltaTime * 1000.0f);
	}

	private string GetColor(int bikeIndex)
	{
		// Indices 0 to 3 map to colour names; any other index gives null.
		switch (bikeIndex)
		{
			case 3: 
				return "Green";
			
			case 2:
				return "Yellow";
			
			case 1: 
				return "Pink";
			
			case 0: 
				return "Blue";
			
			default: 
				return null;
		} 
	}

	private void Update()
	{
		// The selected bike is always owned, so its fast spin adds to the slow one below, 1045
		// degrees per second in total.
		if (enabled && bikeNumber != 5)
		{
			RotateBike(bikeNumber);
		}

        for (int i = 0; i < bikes.Length; i++)
        {
            // Every owned bike turns slowly at 45 degrees per second.
            if (AySingleton<LSApplication>.instance.purchases.IsBikePurchased(i))
            {
                bikes[i].transform.RotateAround(bikes[i].transform.position, transform.up, Time.deltaTime * 45.0f);
            }
        }
	}
	

}
