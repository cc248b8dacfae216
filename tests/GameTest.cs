using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the host does (a fresh process: static fields at their first values, empty prefs),
// waits for level 1, and fails when a script threw on the way.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Filled once per process, after every class constructor has run, so the recorded values
	/// include static initializers; later tests only restore from it.
	/// </summary>
	static List<KeyValuePair<FieldInfo, object>> firstValues;
	protected readonly GameHost host;
	readonly StringWriter log = new StringWriter();
	readonly TextWriter oldError = Console.Error;

	protected GameTest()
	{
		// Static state runs before the host starts, so nothing a previous test left in a static
		// field reaches this game.
		ResetStatics();
		// Redirected before Start so exceptions written during startup are caught too; Dispose
		// fails the test if any was written.
		Console.SetError(log);
		host = new GameHost(null);
		host.Start();
		host.Wait(6f);
	}

	public virtual void Dispose()
	{
		// Restored before the assertion, so a failing test still leaves Console.Error as it found
		// it.
		Console.SetError(oldError);
		Assert.DoesNotContain("Exception:", log.ToString());
	}

	static void ResetStatics()
	{
		if (firstValues == null)
		{
			firstValues = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in typeof(ControlScript).Assembly.GetTypes().Concat(typeof(GameHost).Assembly.GetTypes()))
			{
				// An open generic type's static fields cannot be read without type arguments.
				if (type.IsGenericTypeDefinition)
				{
					continue;
				}
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Consts and readonly fields cannot be changed after type initialization, so
					// only writable fields are recorded.
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						firstValues.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues)
		{
			first.Key.SetValue(null, first.Value);
		}
	}

	protected string Log { get { return log.ToString(); } }

	// Runs host commands, one a line.
	protected string Run(params string[] lines)
	{
		return string.Concat(lines.Select(host.Run));
	}

	protected static Transform UI(string path)
	{
		return GameObject.FindGameObjectWithTag("NGUI").transform.Find(path);
	}

	protected static string Label(string path)
	{
		return UI(path).GetComponent<UILabel>().text;
	}

	protected static bool Shown(string path)
	{
		return UI(path).gameObject.activeInHierarchy;
	}

	// ModeSelect, the login popup, a typed name and LoginButton: the online lobby.
	protected void Login(string name)
	{
		Run("send Controller ModeSelect", "wait 0.2", "send Photon ModeSelectMultiPlayerOnline");
		if (name.Length > 0)
		{
			Run("send NGUI/ModeSelect/LoginPopup/UsernameInput/Label OnInput " + name);
		}
		Run("send Photon LoginButton");
	}
}
