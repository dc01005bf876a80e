/*
 * Turns game events (app status, purchases, rounds, levels, page views and crashes) into Packets,
 * converts each one to a JSObject and queues it on Analytics under the action's name. A LevelInfo
 * created by LevelStarted is shared state: rounds, extra lives and LevelFinished read it, and
 * LevelFinished or QuitGame clear it. Update flushes the queue at most once per
 * sendingEventsInterval seconds, and only on a local-area network connection when enough events
 * are queued or a crash was logged. As a panel observer, it records a page view whenever the
 * application changes panel or starts a scene.
 */
using UnityEngine;
using System.Collections.Generic;

using SelraLin;

public class LSAnalytics : AySingleton<LSAnalytics>, LSApplication.PanelObserver
{
	public enum AppStatus
	{
		LAUNCH,
		HIDE,
		SHOW,
		CLOSE
	}

	private enum Action
	{
		APP_CHANGE,
		GAME_PURCHASE,
		BITS_PURCHASE,
		ROUND_COMPLETE,
		LEVEL_COMPLETE,
		BONUS_ROUND,
		PAGE_VIEW,
		APP_ERROR
	}

	public enum GameResult
	{
		WIN,
		LOSE,
		QUIT
	}

	private LevelInfo curLevel = null;

	private float timeSinceLastCheck = 0.0f;
	private bool crashLogged = false;

	protected float sendingEventsInterval = 60.0f;
	protected int minimumNumOfEventsSent = 10;

	/// <summary>
	/// Every status change carries the current bits balance; device details are added only for
	/// LAUNCH.
	/// </summary>
	public void AppStatusChange(AppStatus newStatus)
	{
		Packet packet = new Packet(Action.APP_CHANGE);
		packet.name = newStatus.ToString();

		int bits = AySingleton<LSApplication>.instance.purchases.bits.val;
		packet.AddMetadata("bits", bits.ToString());
		if (newStatus == AppStatus.LAUNCH)
		{
			// only send this metadata when the app launches
			packet.AddMetadata("session_id", AySingleton<LSApplication>.instance.launchInstance.ToString());
			packet.AddMetadata("platform", AyUtil.platform.ToString());
			packet.AddMetadata("os_version", SystemInfo.operatingSystem);
			packet.AddMetadata("device", SystemInfo.deviceModel);
			packet.AddMetadata("RAM", SystemInfo.systemMemorySize.ToString());
			packet.AddMetadata("CPU", SystemInfo.processorType);
			packet.AddMetadata("#CPU", SystemInfo.processorCount.ToString());
		}
		QueueAnalyticEvent(packet);
	}

	public void BikePurchase(int bikeIndex)
	{
		ItemPurchase(Action.GAME_PURCHASE, "bike", bikeIndex.ToString());
	}

	public void PowerupPurchase(PowerupType type)
	{
		ItemPurchase(Action.GAME_PURCHASE, "powerup", type.ToString());
	}

	public void BitsPurchase(LSInAppPurchasesStore.ItemName item)
	{
		ItemPurchase(Action.BITS_PURCHASE, "bits", item.ToString());
	}

	public void LevelStarted(int levelIndex)
	{
		curLevel = new LevelInfo(levelIndex);
	}

	public void PageView(MasterPanelManager.Panel panel)
	{
		Packet packet = new Packet(Action.PAGE_VIEW);
		packet.name = panel.ToString();
		QueueAnalyticEvent(packet);
	}

	/// <summary>
	/// Score fields are left out when score is null, as in the QUIT round that QuitGame sends;
	/// level fields come from curLevel when a level is active.
	/// </summary>
	public void RoundFinished(GameResult result, int roundIndex, RoundScore score)
	{
		Packet packet = new Packet(Action.ROUND_COMPLETE);
		packet.AddMetadata("result", result.ToString());
		if (score != null)
		{
			packet.AddMetadata("time_length", score.timeSeconds.ToString());
			packet.AddMetadata("round_score", score.CalculateTotal().ToString());
		}
		packet.AddMetadata("round_index", roundIndex.ToString());
		if (curLevel != null)
		{
			packet.AddMetadata("level_instance", curLevel.GetLevelInstance().ToString());
			packet.AddMetadata("level_index", curLevel.GetLevelIndex().ToString());
			packet.AddMetadata("extra_lives", curLevel.extraLivesUsed.ToString());
		}
		else
		{
			Debug.LogError("should not be playing a round when a level is not active.");
		}

		QueueAnalyticEvent(packet);
	}

	public void BonusRoundFinished(GameResult result, RoundScore score)
	{
		Packet packet = new Packet(Action.BONUS_ROUND);
		packet.AddMetadata("result", result.ToString());
		if (score != null)
		{
			packet.AddMetadata("time_length", score.timeSeconds.ToString());
			packet.AddMetadata("round_score", score.CalculateTotal().ToString());
		}
		QueueAnalyticEvent(packet);
	}

	/// <summary>
	/// The counter is increased before the event is built, so the first extra life in a level is
	/// reported with the name "1"; with no active level, the name is "0".
	/// </summary>
	public void ExtraLifePurchased()
	{
		if (curLevel != null)
		{
			++curLevel.extraLivesUsed;
		}

		ItemPurchase(Action.GAME_PURCHASE, "one_more_try", curLevel != null ? curLevel.extraLivesUsed.ToString() : "0");
	}

	public void LevelFinished(GameResult result)
	{
		Packet packet = new Packet(Action.LEVEL_COMPLETE);
		packet.AddMetadata("result", result.ToString());
		packet.AddMetadata("level_instance", curLevel.GetLevelInstance().ToString());
		packet.AddMetadata("level_index", curLevel.GetLevelIndex().ToString());
		packet.AddMetadata("extra_lives", curLevel.extraLivesUsed.ToString());
		QueueAnalyticEvent(packet);
		curLevel = null;
	}

	/// <summary>
	/// Closing an active level on quit sends two events: a QUIT round with no score, then a QUIT
	/// level.
	/// </summary>
	public void QuitGame()
	{
		if (curLevel != null)
		{
			RoundFinished(GameResult.QUIT, curLevel.GetLevelIndex(), null);
			LevelFinished(GameResult.QUIT);
			curLevel = null;
		}
	}

	public void AppCrash(LogInfo info)
	{
		Packet packet = new Packet(Action.APP_ERROR);
		packet.name = info.instanceId;
		packet.type = info.type;
		packet.AddMetadata("callstack", info.callstack);
		packet.AddMetadata("message", info.message);
		// Marks a crash so that the next interval check in Update sends the queue even if fewer
		// than minimumNumOfEventsSent events are waiting.
		crashLogged = true;
		QueueAnalyticEvent(packet);
	}

	private void ItemPurchase(Action action, string type, string name)
	{
		Packet packet = new Packet(action);
		packet.type = type;
		packet.name = name;
		QueueAnalyticEvent(packet);
	}

	/// <summary>
	/// One analytics event: action picks the queue name, type and name become object_type and
	/// object_name, and metadata is created on the first AddMetadata call.
	/// </summary>
	private class Packet
	{
		public Action action;
		public string type;
		public string name;

		private Dictionary<string, string> metadata = null;

		public Packet(Action action_)
		{
			action = action_;
		}

		public void AddMetadata(string key, string value)
		{
			if (metadata == null)
			{
				metadata = new Dictionary<string,string>(4);
			}
			metadata[key] = value;
		}

		public void AppendMetadataToJSObject(JSObject obj)
		{
			if (metadata != null)
			{
				foreach (string key in metadata.Keys)
				{
					obj.Set(key, metadata[key]);
				}
			}
		}
	}

	/// <summary>
	/// instanceId comes from a static counter shared by every LevelInfo, so each level started in
	/// the process gets the next number: 0, 1, 2 and so on.
	/// </summary>
	private class LevelInfo
	{
		private static int nextLevelId = 0;

		private int instanceId;
		private int levelIndex;
		private int roundAttempt = 1;

		public int extraLivesUsed = 0;

		public LevelInfo(int index)
		{
			instanceId = nextLevelId++;
			levelIndex = index;
		}

		public int GetNextRoundAttempt() { return roundAttempt++; }
		public int GetLevelInstance() { return instanceId; }
		public int GetLevelIndex() { return levelIndex; }
	}

	private void QueueAnalyticEvent(Packet packet)
	{
		// Every packet gets session_id here. AddMetadata overwrites by key, so the LAUNCH packet's
		// earlier session_id entry is replaced with the same value instead of being duplicated.
		packet.AddMetadata("session_id", AySingleton<LSApplication>.instance.launchInstance.ToString());

		JSObject request = new JSObject();
		JSObject metadata = request["metadata"];
		// Fields equal to string.Empty are left out of the request.
		if (packet.type != string.Empty)
		{
			request.Set("object_type", packet.type);
		}
		if (packet.name != string.Empty)
		{
			request.Set("object_name", packet.name);
		}
		request.Set("time", System.DateTime.UtcNow);

		packet.AppendMetadataToJSObject(metadata);
		Analytics.QueueRequest(packet.action.ToString(), request);
	}

	void Start()
	{
		AySingleton<LSApplication>.instance.AddPanelObserver(this);
	}

	public void OnAppPanelChange(MasterPanelManager.Panel oldPanel, MasterPanelManager.Panel newPanel)
	{
		OnSceneStart(newPanel);
	}
	public void OnSceneEnd(MasterPanelManager.Panel curPanel) { }
	public void OnSceneStart(MasterPanelManager.Panel newPanel)
	{
		PageView(newPanel);
	}

	/// <summary>
	/// Example with the defaults of 60 seconds and 10 events: a check happens once the accumulated
	/// time passes 60 s. On a local network, 9 queued events send nothing unless a crash was
	/// logged, while 10 send the queue and reset crashLogged. The timer resets at each check,
	/// whether or not anything was sent.
	/// </summary>
	void Update()
	{
		timeSinceLastCheck += Time.deltaTime;

		if (timeSinceLastCheck > sendingEventsInterval)
		{
			timeSinceLastCheck = 0.0f;

			bool hasEnoughEvents = Analytics.QueuedRequestCount() >= minimumNumOfEventsSent;
			bool canSend = false;
			if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
			{
				canSend = true;
			}

			if (canSend && (hasEnoughEvents || crashLogged))
			{
				Analytics.SendQueuedRequests();
				crashLogged = false;
			}
		}
	}

	/// <summary>
	/// Analytics is initialized as valid only when the device is on a local-area network connection
	/// at awake time.
	/// </summary>
	protected override void SingletonAwake()
	{
		Analytics.appName = "lightspeeder";

		bool valid = false;

		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			valid = true;
		}
		Analytics.Initialize(valid);

	}
}
