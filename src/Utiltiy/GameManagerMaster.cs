using UnityEngine;

namespace Utiltiy
{
	/// <summary>
	/// Starts the level that LevelState.CurrentLevel names, and shows the fail panel once isfailed
	/// is set and the success panel once the level is cleared.
	/// </summary>
	public class GameManagerMaster : MonoBehaviour
	{
		public LevelManager m_LevelManager;
		public GameObject m_InstructionsPanel;
		public GameObject m_FailPanel;
		public GameObject m_SuccessPanel;
		public bool isfailed;

		bool levelStarted;

		/// <summary>
		/// The level starts on the first Update, so that LevelManager.Start has taken the player.
		/// </summary>
		void Update()
		{
			if (!levelStarted)
			{
				levelStarted = true;
				LevelState.levelUncleared();
				System.Action[] levels = { m_LevelManager.LevelOne, m_LevelManager.LevelTwo, m_LevelManager.LevelThree,
					m_LevelManager.LevelFour, m_LevelManager.LevelFive, m_LevelManager.LevelSix, m_LevelManager.LevelSeven,
					m_LevelManager.LevelEight, m_LevelManager.LevelNine, m_LevelManager.LevelTen };
				levels[LevelState.CurrentLevel - 1]();
			}
			if (isfailed)
			{
				m_FailPanel.SetActive(true);
			}
			if (LevelState.levelCleared())
			{
				m_SuccessPanel.SetActive(true);
			}
		}

		public void InstructionsUp()
		{
			m_InstructionsPanel.SetActive(true);
		}
	}
}
