using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>One run of the game from its start, in its own data folder, with the log kept.</summary>
	public sealed class GameRun : IDisposable
	{
		public readonly string DataPath = Path.Combine(Path.GetTempPath(), "sparkle-test-" + Guid.NewGuid().ToString("N"));
		public readonly List<string> Log = new List<string>();
		readonly Session session = new Session();

		public GameRun(bool boot = true)
		{
			Directory.CreateDirectory(DataPath);
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
			EngineHost.Log = Log.Add;
			if (boot) Boot();
		}

		public void Boot() { session.Boot(); }

		/// <summary>Runs command lines as a player types them.</summary>
		public void Do(params string[] lines) { foreach (string line in lines) session.Execute(line); }

		public GameObject Find(string name) { return Session.Find(name); }
		public T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
		public bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

		public SparkleGame.saveGameBlock Block { get { return SparkleGameManager.instance.currentGameBlock; } }
		public SparkleController Player { get { return SparkleController.currentPlayer; } }

		/// <summary>Start, wait for the slot menu, create a slot with these names.</summary>
		public void NewSlot(string name = "Ana", string sparkle = "Blink")
		{
			Do("wait 4", "click SlotButton_0", "type TextInput_Name " + name, "type TextInput_Sparkle " + sparkle,
				"call GAME applycreateSlot 0", "wait 3");
		}

		/// <summary>A new slot, then level n loaded and the player in control.</summary>
		public void InLevel(int level = 0)
		{
			NewSlot();
			Do("call GAME loadLevel " + level, "call GAME confirmLevel 0", "wait 6");
		}

		public void Dispose()
		{
			EngineHost.Log = Console.WriteLine;
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}
	}
}
