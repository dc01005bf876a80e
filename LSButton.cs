/*
 * Wraps a UIButton with a label and an activator, all driven by assigning a Settings value.
 */
using UnityEngine;
using System;

/// <summary>
/// This class is the default Lone Star's button
/// </summary>
public class LSButton: MonoBehaviour
{
	#region Member Fields

	public UIButton mainButton;
	public SpriteText label;

	AyUtil.Activator activator;

	private Settings _settings;
	#endregion

	#region Classes
	/// <summary>
	/// Because this is a struct, the getter returns a copy; a change only takes effect when a whole
	/// Settings value is assigned back.
	/// </summary>
	public struct Settings
	{
		public string message;
		public Action callback;
		public bool active;
	}
	#endregion

	#region Properties

	public Settings settings
	{
		get {return _settings;}
		set
		{
			_settings = value;
			// A null or empty message is shown as a single space.
			label.Text = string.IsNullOrEmpty(_settings.message)? " " : _settings.message;

			activator.active = _settings.active;
		}
	}
	#endregion

	#region Unity Callbacks
	
	void Start()
	{
		if (mainButton == null)
		{
			mainButton = GetComponent<UIButton>();
		}
		
		mainButton.SetInputDelegate(OnButtonInput);

		if(label == null)
		{
			Debug.Log("label not set");
			label = GetComponentInChildren<SpriteText>();
		}

		// Created in Start, so the settings setter expects Start to have run first.
		activator = new AyUtil.Activator(gameObject);
	}
	#endregion



	private void OnButtonInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(_settings.callback != null)
			{
				_settings.callback();
			}
		}
	}
}
