using System;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the start's scene on a fresh engine with its own prefs file, and drives it as the
/// start's commands do.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string strPrefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
	protected GameManager theGame;
	protected LDPlayer thePlayer;
	protected Player input;

	protected void Load(bool bSkipMenus = false)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", strPrefs);
		UnityEngine.Random.InitState(7);
		GameScene.Build(bSkipMenus);
		Engine.LoadScene();
		theGame = GameManager.GetGame();
		thePlayer = theGame.thePlayer;
		input = ReInput.players.GetPlayer(0);
	}

	protected void SavePrefs(string strJson)
	{
		File.WriteAllText(strPrefs, strJson);
	}

	protected void StartGame()
	{
		Load();
		Play();
	}

	/// <summary>From the title screen: fire once its delay is over.</summary>
	protected void Play()
	{
		Engine.Run(3.1f);
		Fire();
		Assert.Equal(EGameState.gameplay, theGame.GetGameState());
	}

	protected void Fire()
	{
		input.SetButton("FireWeapon", true);
		Engine.Step();
		input.SetButton("FireWeapon", false);
		Engine.Step();
	}

	protected void Send(string strObject, string strMethod, string strText = "")
	{
		GameObject.Find(strObject).SendMessage(strMethod, strText);
	}

	protected static GameObject[] Live(string strName)
	{
		return Engine.sceneObjects.Where(o => o.name == strName).ToArray();
	}

	protected LDGameActor Spawn(GameObject prefab, Vector2 vOffsetFromPlayer)
	{
		return theGame.SpawnActorPrefab((Vector2)thePlayer.vWorldPos + vOffsetFromPlayer, prefab);
	}

	/// <summary>The visible texts of a panel, joined as the start prints them.</summary>
	protected static string Screen(string strPanel)
	{
		GameObject goPanel = GameObject.Find(strPanel);
		return goPanel == null ? "" : string.Join(" | ", Program.VisibleTexts(goPanel.transform).Select(t => t.text));
	}

	protected static bool RunUntil(Func<bool> condition, float fSeconds)
	{
		for (int i = 0; i < fSeconds * 60f && !condition(); i++)
		{
			Engine.Step();
		}
		return condition();
	}

	public void Dispose()
	{
		File.Delete(strPrefs);
		Assert.Equal(0, Engine.exceptionCount);
	}
}
