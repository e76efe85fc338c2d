/*
 * A highscores row showing rank, login and score text. A click raises TableEntryClickedObserver
 * with this entry, so listeners know which row was pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHighscoresTableEntry : MonoBehaviour
{
	[SerializeField] private Text rankText;
	[SerializeField] private Text loginText;
	[SerializeField] private Text scoresText;
	private readonly Observer<UIHighscoresTableEntry> tableEntryClickedObserver = new Observer<UIHighscoresTableEntry>();

	public Observer<UIHighscoresTableEntry> TableEntryClickedObserver
	{
		get
		{
			return tableEntryClickedObserver;
		}
	}

	public void Set(string rank, string login, string scores)
	{
		rankText.text = rank;
		loginText.text = login;
		scoresText.text = scores;
	}

	public void OnClick()
	{
		tableEntryClickedObserver.RaiseEvent(this);
	}
}
