/*
 * Fills one leaderboard row's three labels from a position string, a nick and an integer score
 * converted to text.
 */
using TMPro;
using UnityEngine;

public class BarLeaderBoard : MonoBehaviour
{
	public TextMeshProUGUI txtPosition;

	public TextMeshProUGUI txtNick;

	public TextMeshProUGUI txtScore;

	public void SetData(string position, string nick, int score)
	{
		txtPosition.text = position;
		txtNick.text = nick;
		txtScore.text = score.ToString();
	}
}
