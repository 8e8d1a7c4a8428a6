using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SlotTests
	{
		[Fact]
		public void StartShowsSlotMenuWithCreateButtonAndMusic()
		{
			using (GameRun game = new GameRun())
			{
				game.Do("wait 4");
				Assert.True(File.Exists(Path.Combine(game.DataPath, "settings.txt")));
				Assert.Contains(soundPlayer.instance.channels, c => c.isPlaying && c.loop && c.clip.name == "menuBGM");
				UI_IntParamButton[] buttons = game.Find("SlotButtonsRoot").GetComponentsInChildren<UI_IntParamButton>();
				Assert.Single(buttons);
				Assert.Equal("Create", buttons[0].GetComponentInChildren<UILabel>().text);
				Assert.True(game.Get<UIPanel>("Panel - Main").alpha >= 1f);
			}
		}
	}
}
