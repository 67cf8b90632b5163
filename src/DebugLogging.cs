/*
 * Routes log messages to Unity's console, to the on-screen DebugConsole, or nowhere, depending on
 * the mode set on each instance.
 */
using System;
using UnityEngine;


public class DebugLogging {

	public enum DebugTypes { None, Console, OnScreen }

	/// <summary>
	/// With None no switch case matches, so every message is dropped.
	/// </summary>
	public DebugTypes DebugType = DebugTypes.None;


	public DebugLogging (DebugTypes debugType ) {
		DebugType = debugType;
    }

	public void Log(string message) {
		switch (DebugType)
		{
			// The first on-screen message may create the DebugConsole object.
			case DebugTypes.OnScreen:
				DebugConsole.Log(message, DebugConsole.LogTypes.Regular);
				break;
			case DebugTypes.Console:
				Debug.Log(message);
				break;
		}
	}

	public void LogWarning(string message) {
		switch (DebugType)
		{
			case DebugTypes.OnScreen:
				DebugConsole.Log(message, DebugConsole.LogTypes.Warning);
				break;
			case DebugTypes.Console:
				Debug.LogWarning(message);
				break;
		}
	}

	public void LogError(string message) {
		switch (DebugType)
		{
			case DebugTypes.OnScreen:
				DebugConsole.Log(message, DebugConsole.LogTypes.Error);
				break;
			case DebugTypes.Console:
				Debug.LogError(message);
				break;
		}
	}

}
