/*
 * Text fields for one leaderboard row: rank, name and score.
 */
using UnityEngine;
using TMPro;

public class LeaderboardDisplayObject
{
	public TextMeshProUGUI txtRank;
	public TextMeshProUGUI txtName;
	public TextMeshProUGUI txtScore;
}
