/*
 * Runs the pre-game lobby for networked play with four player slots. On the host, Start sends
 * buffered InstantiatePlayerEntry RPCs that create one slot object per index on every peer, then
 * places the host in the first free slot. AssignPlayer, OnPlayerConnected and OnPlayerDisconnected
 * keep slot contents in step through RPCs that address slots by index. OnGUI shows Cancel and two
 * labels, adds a Start button on the host, and switches to a loading message once
 * StartLoadingScreen has run. Only InstantiatePlayerEntry fills the slot array, so the slot
 * methods need those calls to have arrived first.
 */
using UnityEngine;
using System;

[Serializable]
public class OnlineLobby : MonoBehaviour
{
	public GUISkin guiSkin;
	public GUISkin guiSkin2;
	public NetworkView thisNetworkView;

	public GameObject listItemPrefab;
	public GameObject onlinePrefab;

	private Rect startGameButtonRectangle;
	private Rect cancelButtonRectangle;
    private ListItem[] playerListItems;
    private ListDimensions listDimensions;

	private Rect arenaLabelRectangle;
	private Rect speedLabelRectangle;
	private Rect centerLabelRectangle;

    private OnlineHelper onlineHelper;

	private bool isLoading;

	private int listBorderY;

	public virtual void Start()
	{
		isLoading = false;

		// Reuses an existing object named Online Helper, otherwise creates one from onlinePrefab.
		GameObject onlineHelperObject = GameObject.Find("Online Helper");
		if (onlineHelperObject == null)
			onlineHelperObject = (GameObject)Instantiate(onlinePrefab, Vector3.zero, Quaternion.identity);

		onlineHelper = (OnlineHelper)onlineHelperObject.GetComponent(typeof(OnlineHelper));

		if (Network.isServer)
		{
			// The host removes its earlier buffered RPCs, then buffers JoinLobby so that peers
			// joining later also receive it.
			Network.RemoveRPCs(Network.player);
			onlineHelper.networkView.RPC("JoinLobby", RPCMode.OthersBuffered);
		}
		
		thisNetworkView = (NetworkView)GetComponent(typeof(NetworkView));
		
		int borderX = 50;
		int borderY = 50;
		
		int buttonWidth = 200;
		int buttonHeight = 40;
		
		// Start sits in the top-right corner and Cancel in the top-left, both 50 px in from the
		// edges.
		startGameButtonRectangle = new Rect(Screen.width - buttonWidth - borderX, borderY, buttonWidth, buttonHeight);
		cancelButtonRectangle = new Rect(borderX, borderY, buttonWidth, buttonHeight);
		
		int labelWidth = 300;
		int labelHeight = 100;
		
		centerLabelRectangle = new Rect((Screen.width - labelWidth)/2, (Screen.height - labelHeight)/2, labelWidth, labelHeight);
		
		
		int labelWidth2 = 200;
		int labelHeight2 = 40;
		// On a 1920x1080 screen: labelY = 270-20 = 250, arenaX = 633.6-100 = 533.6 and speedX =
		// 1920-533.6-200 = 1186.4, which mirrors the two labels about the centre.
		float labelY = 0.25f*Screen.height - labelHeight2/2;
		float arenaX = 0.33f*Screen.width - labelWidth2/2;
		float speedX = Screen.width - arenaX - labelWidth2;
		
		arenaLabelRectangle = new Rect(arenaX, labelY, labelWidth2, labelHeight2);
		speedLabelRectangle = new Rect(speedX, labelY, labelWidth2, labelHeight2);
		
		playerListItems = new ListItem[4];
		
		// The player list starts just below the labels: 290 in the example above.
		listBorderY = (int)(labelY + labelHeight2);
		
		if (Network.isServer)
		{
			CreateListOfPlayers();
			
			// Relies on the slots filled by the InstantiatePlayerEntry calls sent just before.
			AssignPlayer( (NetworkPlayerInfo)onlineHelper.PlayerInfo[Network.player] );
		}
	}
	
	public virtual void Update()
	{
	}

	public virtual void OnPlayerConnected(NetworkPlayer player)
	{
		OnlineLobbyPlayerListItem listItemScript = null;
		
		// update newly connected player's list
		for (int i = 0; i < 4; ++i)
		{
			// Sends each occupied slot only to the player who joined, so that player's list
			// matches this one.
			listItemScript = playerListItems[i].script;
			
			if (listItemScript.HasPlayer())
			{
				thisNetworkView.RPC("AssignPlayerToIndex", player, new object[]{i, listItemScript.GetPlayer().Encode()});
			}
		}
	}

	public virtual void OnPlayerDisconnected(NetworkPlayer player)
	{
		OnlineLobbyPlayerListItem listItemScript = null;
		
		for (int i = 0; i < 4; ++i)
		{
			listItemScript = playerListItems[i].script;
			
			// Clears at most one slot: the first whose player matches.
			if (listItemScript.HasPlayer() && listItemScript.GetPlayer().unityPlayer == player)
			{
				listItemScript.ClearPlayer();
				thisNetworkView.RPC("ClearPlayerAtIndex", RPCMode.Others, new object[]{i});
				break;
			}
		}
	}

	public virtual void OnGUI()
	{
		GUI.skin = guiSkin;
        GUI.skin.button.fontSize = 24;
		
		// Network.isServer is tested before the button, so clients never draw Start; on the host
		// the else branch runs on each frame Start is not clicked.
		if (isLoading)
		{
			GUI.Label(centerLabelRectangle, "loading...");
		}
		else if (Network.isServer && GUI.Button(startGameButtonRectangle, "Start"))
		{
			// Drops the buffered RPCs in group 0 before buffering LoadLevel.
			Network.RemoveRPCsInGroup(0);
			thisNetworkView.RPC("StartLoadingScreen", RPCMode.All);

			// LoadLevel is buffered with the last saved arena index, so peers that connect later
			// also load it.
			onlineHelper.networkView.RPC("LoadLevel", RPCMode.AllBuffered, PlayerPrefs.GetInt("LastArena"));
		}
		else
		{
			if (GUI.Button(cancelButtonRectangle, "Cancel"))
			{
				onlineHelper.DisconnectFromNetworkGame();
				
				Application.LoadLevel(Constants.OnlineMenu);
			}
			
			GUI.skin = guiSkin2;
			
			GUI.Label(arenaLabelRectangle, "Arena: 1");
			GUI.Label(speedLabelRectangle, "Speed: 3");
		}
	}

	public virtual void AssignPlayer(NetworkPlayerInfo player)
	{
		OnlineLobbyPlayerListItem listItemScript = null;
		
		for (int i = 0; i < 4; ++i)			
		{
			listItemScript = playerListItems[i].script;
			
			// The first empty slot in index order takes the player, and the method returns after
			// that single assignment.
			if (!listItemScript.HasPlayer())
			{
				// tell everyone
				listItemScript.SetPlayer(player);
				// Other peers receive the encoded info; the local slot was set on the line above.
				thisNetworkView.RPC("AssignPlayerToIndex", RPCMode.Others, new object[]{i, player.Encode()});
						
				// tell only player who is ownning the player's entry
				if (player.unityPlayer != Network.player)
					thisNetworkView.RPC("AssignPlayerOwnership", player.unityPlayer, new object[]{i});
				else
					AssignPlayerOwnership(i);
			
				return;
			}
		}
	
		// Reached only when all four slots hold a player.
		Debug.Log("Player attempted to add, no more slots left???!!!");
	}

	[RPC]
	public virtual void ClearPlayerAtIndex(int index)
	{
		OnlineLobbyPlayerListItem clearListScript = playerListItems[index].script;
		clearListScript.ClearPlayer();
	}

	[RPC]
	public virtual void StartLoadingScreen()
	{
		isLoading = true;
	}

	[RPC]
	public virtual void AssignPlayerToIndex(int index, string playerInfo)
	{
		OnlineLobbyPlayerListItem listItemScript = playerListItems[index].script;
		
		// An occupied slot decodes into its existing info object; an empty one gets a new object.
		if (listItemScript.HasPlayer())
			listItemScript.SetPlayerString(playerInfo);
		else
		{
			NetworkPlayerInfo info = new NetworkPlayerInfo();
			info.Decode(playerInfo);
			listItemScript.SetPlayer(info);
		}
	}

	[RPC]
	public virtual void AssignPlayerOwnership(int index)
	{
		OnlineLobbyPlayerListItem listItemScript = playerListItems[index].script;
		
		// Enables the slot's widgets for input on this peer only.
		listItemScript.DeclareLocalOwnership();
		
		Debug.Log("Local ownership: " + index);
	}

	private void CreateListOfPlayers()
	{
		for(int i = 0; i < 4; ++i)
		{
			// AllBuffered runs the entry creation here too and replays it for peers that join
			// later; each slot gets its own allocated view ID.
			thisNetworkView.RPC("InstantiatePlayerEntry", RPCMode.AllBuffered, new object[]{i, Network.AllocateViewID()});
		}
	}

	[RPC]
	public virtual void InstantiatePlayerEntry(int index, NetworkViewID newViewID)
	{
		GameObject newListItem = (GameObject)Instantiate(listItemPrefab, Vector3.zero, Quaternion.identity);
	
		ListItem itemInfo = new ListItem(newListItem);
		playerListItems[index] = itemInfo;
		
		OnlineLobbyPlayerListItem listItemScript = itemInfo.script;
		
		// Dimensions are taken from the first entry created and reused for all four, fitted
		// between listBorderY and the bottom of the screen.
		if (listDimensions == null)
			listDimensions = new ListDimensions(itemInfo, listBorderY, Screen.height-listBorderY);
		
		int x = listDimensions.startX;
		// Slots stack downward from startY in steps of intervalY, by index.
		int y = listDimensions.startY + (index * listDimensions.intervalY);

		listItemScript.SetPos(x,y);
		
		NetworkView nView = (NetworkView) newListItem.GetComponent(typeof(NetworkView));
		// Giving the item the host-allocated view ID lets its UpdateColor and UpdateJump RPCs
		// reach the matching item on every peer.
		nView.viewID = newViewID;
		
	}

}
