/*
 * Lists every panel the game can show and registers each with a name string in the
 * PanelStateManager base, with NONE passed to the base constructor. Setting a panel also switches
 * how the UI camera clears. The class also holds scene references for the camera, message boxes
 * and the shared popup.
 */
using UnityEngine;

/// <summary>
/// This class has all the panels that our game has
/// that changes the appearance of our screen
/// </summary>
public class MasterPanelManager: PanelStateManager<MasterPanelManager.Panel>
{
	#region Classes
	public enum Panel
	{
		/// <summary>
		/// NONE is the only value registered with no name.
		/// </summary>
		NONE,

		STORE,
		BIKE_SELECTION,
		MAIN_MENU,
		GAME_SELECTION,
		GAME,
		OPTIONS,
		INFO,
		CREDITS,
		BUY_POWERUPS,
		ARENA_SELECT,
		PURCHASE_BITS,
		STORE_SELECTION
	}
	#endregion

	#region Initialization

	public MasterPanelManager() : base(Panel.NONE)
	{
		AddPanel(Panel.STORE, "[Panel] StoreScreen");
		AddPanel(Panel.BIKE_SELECTION, "[Panel] BikeSelection");
		AddPanel(Panel.MAIN_MENU, "[Panel] MainMenu");
		AddPanel(Panel.GAME_SELECTION, "[Panel] GameSelection");
		AddPanel(Panel.GAME, "[Panel] GameHUD");
        AddPanel(Panel.OPTIONS, "[Panel] OptionsScreen");
		AddPanel(Panel.INFO, "[Panel] AboutScreen");
        AddPanel(Panel.CREDITS, "[Panel] CreditScreen");
		AddPanel(Panel.BUY_POWERUPS, "[Panel] PowerUPScreen");
		AddPanel(Panel.ARENA_SELECT, "[Panel] ArenaSelection");
		AddPanel(Panel.PURCHASE_BITS, "[Panel] PurchaseBitsScreen");
		AddPanel(Panel.STORE_SELECTION, "[Panel] StoreSelectScreen");
	}
	#endregion


	#region Inherited

	public override void SetPanel(Panel panel)
	{
		base.SetPanel(panel); 

		// With clearFlags Nothing, the UI camera draws over the game's image on the GAME panel;
		// every other panel clears to a solid colour first.
		if(panel == Panel.GAME)
		{
			uiCamera.clearFlags = CameraClearFlags.Nothing;
		}
		else
		{
			uiCamera.clearFlags = CameraClearFlags.SolidColor;
		}
	}
	#endregion

	#region Member Fields

	public Camera uiCamera;
	public GameObject verifyingPurchaseMessageBox;
	public GameObject loadingScreen;
	
	public OkCancelPopup appPopup;

	#endregion
}
