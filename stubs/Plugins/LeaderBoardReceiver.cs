// Stand-in of the leaderboard plug-in's receiver, the component on the level selector and on the player's
// ragdoll that takes the game's SendMessage calls: it prints what it was given instead of calling the service.
using UnityEngine;

[System.Serializable]
public class LeaderBoardReceiver : MonoBehaviour
{
	void PostLeaderBoard(int score)
	{
		print("leaderboard: post " + score);
	}

	void ShowLeaderBoard(string boardId)
	{
		print("leaderboard: show " + boardId);
	}
}
