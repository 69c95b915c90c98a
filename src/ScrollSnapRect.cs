using UnityEngine;

/// <summary>
/// The level select's pages, one child per level. Levels open up to one past the furthest level
/// completed.
/// </summary>
public class ScrollSnapRect : MonoBehaviour
{
	public int _currentPage;
	public int LevelUnlock;

	void Start()
	{
		LevelUnlock = PlayerPrefs.GetInt("LevelCompleted", 0) + 1;
	}

	public void NextScreen()
	{
		if (_currentPage < transform.childCount - 1)
		{
			_currentPage++;
		}
	}

	public void PreviousScreen()
	{
		if (_currentPage > 0)
		{
			_currentPage--;
		}
	}
}
