using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class OnlineGameModerator : GameModerator
{
	/// <summary>
	/// Set by the pause key or cleared by the Cancel button; while true, OnGUI shows the menu and
	/// Cancel buttons even mid-game.
	/// </summary>
	public bool menu = false;
	
	public override void Restart()
	{
		OnlineHelper helper =
			GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper)) as OnlineHelper;
		helper.Reload();
	}

	public override void LoadMenu()
	{
		// Disconnect before the helper is destroyed and the menu loads, so the session is left
		// before its helper goes; a host also takes its game off the master server's list.
		if(Network.isServer)
			MasterServer.UnregisterHost();
		Network.Disconnect();
		Destroy(GameObject.Find("Online Helper"));
		base.LoadMenu();
	}

	/// <summary>
	/// Online, the bikes are never powered down here; unless bikesPoweredDown is already set, the
	/// whole level is reloaded through the helper instead.
	/// </summary>
	protected override void PowerDownBikes()
	{
		if(bikesPoweredDown)
			return;
		
		Restart();
	}

	protected override IEnumerator GameOverEvent()
	{
		// Only the server decides the outcome; once the broadcast RPC has set gameOver, later
		// calls send nothing.
		if(Network.isServer && !gameOver)
		{
			NetworkViewID winner = NetworkViewID.unassigned;
			
			// The first remaining player is the winner; with none left, the unassigned view ID is
			// sent, meaning nobody won.
			if(playersLeft.Length > 0)
			{
				GameObject player = playersLeft[0] as GameObject;
				winner = (player.GetComponent(typeof(NetworkView)) as NetworkView).viewID;
			}
			
			networkView.RPC("NetworkGameOverEvent", RPCMode.All, winner);
			
			yield return new WaitForSeconds(endGamePowerDownDelay);
			PowerDownBikes();
		}
	}

	protected override void VersatileButton()
	{
		GUI.skin = guiSkin;
		GUI.skin.button.fontSize = 20;
		GUI.skin.button.normal.background = rightButton;

		// Outside the pause menu the button is shown but pressing it does nothing.
		if(menu)
		{
			if(GUI.Button(versatileRect, "Cancel"))
				menu = false;
		}
		else
			GUI.Button(versatileRect, "Waiting...");
	}
	
	public override void OnGUI()
	{
		if(gameOver || noHumans || menu)
		{
			GUI.skin = guiSkin;

			MenuButton();
			VersatileButton();

			if(gameOver || noHumans)
				OutcomeScreen();
		}
	}
	
	protected override void OutcomeScreen()
	{
		// A 1024x128 banner centred horizontally, ending 20 pixels above mid-screen; on 1920x1080,
		// x = 960 - 512 = 448 and y = 540 - 148 = 392.
		Rect win = new Rect(
			Screen.width / 2 - 1024 / 2, Screen.height / 2 - 128 - 20, 1024, 128);

		Texture2D texture;
			
		if(humanWon)
			texture = winTexture;
		else
			texture = looseTexture;

		GUI.DrawTexture(win, texture);
	}
	
	[RPC]
	public override void NetworkGameOverEvent(NetworkViewID winner)
	{
		gameOver = true;
		
		if(winner != NetworkViewID.unassigned)
		{
			// The winner's object is found through the view ID sent by the server.
			GameObject player =
				NetworkView.Find(winner).observed.gameObject as GameObject;
			
			// humanWon is only ever set to true here, so it becomes true just when the winner has
			// a P1Control component.
			if(player.GetComponent(typeof(P1Control)))
				humanWon = true;
		}
	}
	
	[RPC]
	public override void LoadLevel(int arenaIndex)
	{
		OnlineHelper helper =
			GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper)) as OnlineHelper;
		helper.StartCoroutine(helper.LoadLevel(arenaIndex));
	}

	[RPC]
	public override void SetPlayerInfo(
		NetworkPlayer player, string playerName, string bikeColor,
		int jumpSpeed)
	{
		OnlineHelper helper =
			GameObject.Find("Online Helper").GetComponent(typeof(OnlineHelper)) as OnlineHelper;
		helper.SetPlayerInfo(player, playerName, bikeColor, jumpSpeed);
	}

	[RPC]
	public override void HumanCrashed()
	{
		base.HumanCrashed();
		
		// The server relays the crash to clients; clients are not servers, so they never broadcast
		// it again.
		if(Network.isServer)
			networkView.RPC("HumanCrashed", RPCMode.Others);
	}
	
	protected override IEnumerator CheckPauseKey()
	{
		if(Input.GetButtonDown("Pause"))
		{
			menu = !menu;
			// The half-second wait ends the coroutine only after a toggle.
			yield return new WaitForSeconds(.50f);
		}
	}

}
