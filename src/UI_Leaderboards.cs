using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// High-score table of the best ten scores, kept in PlayerPrefs. After a short delay, fire returns
/// to the title screen.
/// </summary>
public class UI_Leaderboards : TM_UI_Base
{
	const int iNumScores = 10;

	private GameManager theGame;
	private List<LeaderboardDisplayObject> listRows;
	private float fDelay;

	/// <summary>
	/// Each child is a row whose children hold its rank, name and score texts in that order.
	/// </summary>
	void Awake()
	{
		listRows = new List<LeaderboardDisplayObject>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform trRow = transform.GetChild(i);
			LeaderboardDisplayObject row = new LeaderboardDisplayObject();
			row.txtRank = trRow.GetChild(0).GetComponent<TextMeshProUGUI>();
			row.txtName = trRow.GetChild(1).GetComponent<TextMeshProUGUI>();
			row.txtScore = trRow.GetChild(2).GetComponent<TextMeshProUGUI>();
			listRows.Add(row);
		}
	}

	void Start()
	{
		theGame = GameManager.GetGame();
	}

	public override void TurnOn()
	{
		base.TurnOn();
		fDelay = 3.0f;
	}

	public override void Update()
	{
		if (bFirstUpdate)
		{
			base.Update();
			return;
		}

		if (fDelay > 0.0f)
		{
			fDelay -= Time.deltaTime;
		}
		else if (theGame.thePlayer.myRewiredPlayer.GetButton("FireWeapon"))
		{
			TurnOff();
			theGame.SetGameState(EGameState.attract);
		}
	}

	/// <summary>
	/// Puts the score in its place, highest first, and shows the table; a score that doesn't make
	/// the ten is not kept.
	/// </summary>
	public void SubmitHighScore(string strName, int iScore)
	{
		for (int i = 0; i < iNumScores; i++)
		{
			if (string.IsNullOrEmpty(GetName(i)) || iScore > GetScore(i))
			{
				for (int j = iNumScores - 1; j > i; j--)
				{
					SetEntry(j, GetName(j - 1), GetScore(j - 1));
				}
				SetEntry(i, strName, iScore);
				break;
			}
		}
		ShowScores();
	}

	void ShowScores()
	{
		for (int i = 0; i < listRows.Count; i++)
		{
			bool bEmpty = string.IsNullOrEmpty(GetName(i));
			listRows[i].txtRank.text = bEmpty ? string.Empty : (i + 1).ToString();
			listRows[i].txtName.text = GetName(i);
			listRows[i].txtScore.text = bEmpty ? string.Empty : GetScore(i).ToString();
		}
	}

	string GetName(int iRank)
	{
		return PlayerPrefs.GetString("leaderboard_name_" + iRank);
	}

	int GetScore(int iRank)
	{
		return PlayerPrefs.GetInt("leaderboard_score_" + iRank);
	}

	void SetEntry(int iRank, string strName, int iScore)
	{
		PlayerPrefs.SetString("leaderboard_name_" + iRank, strName);
		PlayerPrefs.SetInt("leaderboard_score_" + iRank, iScore);
	}
}
