// Stand-in for the Rewired input plug-in: players whose axes and buttons the host sets (the start
// from typed commands, tests directly) and the scripts read.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public static readonly PlayerHelper players = new PlayerHelper();
	}

	public class PlayerHelper
	{
		readonly Dictionary<int, Player> dictPlayers = new Dictionary<int, Player>();

		/// <summary>The same player for an id every time.</summary>
		public Player GetPlayer(int id)
		{
			if (!dictPlayers.TryGetValue(id, out Player player))
			{
				player = new Player();
				dictPlayers[id] = player;
			}
			return player;
		}

		/// <summary>Host: forgets every player, so sticks and buttons start released.</summary>
		public void Reset()
		{
			dictPlayers.Clear();
		}
	}

	public class Player
	{
		readonly Dictionary<string, float> dictAxes = new Dictionary<string, float>();
		readonly Dictionary<string, bool> dictButtons = new Dictionary<string, bool>();
		readonly Dictionary<string, int> dictPressFrames = new Dictionary<string, int>();

		public Vector2 GetAxis2D(string xAction, string yAction)
		{
			dictAxes.TryGetValue(xAction, out float fX);
			dictAxes.TryGetValue(yAction, out float fY);
			return new Vector2(fX, fY);
		}

		public bool GetButton(string action)
		{
			dictButtons.TryGetValue(action, out bool bDown);
			return bDown;
		}

		/// <summary>Only during the frame after the host pressed the button.</summary>
		public bool GetButtonDown(string action)
		{
			dictPressFrames.TryGetValue(action, out int iFrame);
			return GetButton(action) && iFrame == Time.frameCount;
		}

		/// <summary>Host: holds an axis at a value from -1 to 1.</summary>
		public void SetAxis(string action, float fValue) { dictAxes[action] = fValue; }

		/// <summary>Host: holds or releases a button.</summary>
		public void SetButton(string action, bool bDown)
		{
			if (bDown && !GetButton(action))
			{
				dictPressFrames[action] = Time.frameCount + 1;
			}
			dictButtons[action] = bDown;
		}
	}
}
