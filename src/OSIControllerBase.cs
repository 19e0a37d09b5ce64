/*
 * Base for platform service controllers: construction re-registers event handlers and clears the
 * initialised flag, and finalisation unregisters them again.
 */
using UnityEngine;

public abstract class OSIControllerBase
{
	public bool ControllerBaseInitialized { get; set; }
	
	public abstract void Init();   
	public abstract void AddEvents();
	public abstract void RemoveEvents();
	
	public OSIControllerBase()
	{
		ControllerBaseInitialized = false;
		RemoveEvents(); // Prevents events from being registered multiple times
		AddEvents();
	}
	
	~OSIControllerBase()
	{
		RemoveEvents();
		ControllerBaseInitialized = false;
	}
}
