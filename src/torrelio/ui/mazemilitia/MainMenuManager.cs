using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The main menu: its heading and popups, and sprites loaded from Resources for its images.
	/// </summary>
	public class MainMenuManager : MonoBehaviour
	{
		public static MainMenuManager Instance;

		[Header("Heading and popups")]
		public MainMenuHeading mainMenuHeading;
		public ErrorPopup errorPopup;
		public RewardFromServerPopup rewardFromServerPopup;
		public DailyBonusRewardPopup dailyBonusRewardPopup;
		public RewardPopup rewardPopup;
		public WatchVideoRewardsPopup watchVideoRewardsPopup;
		public VideoNotAvailablePopup videoNotAvailablePopup;

		void Awake()
		{
			Instance = this;
		}

		public void LoadSprite(Image image, string resourcesPath)
		{
			image.sprite = Resources.Load<Sprite>(resourcesPath);
		}

		public void UnloadResourceImage(Image image)
		{
			image.sprite = null;
		}

		public void UnloadResourceImages(Image[] images)
		{
			for (int i = 0; i < images.Length; i++)
				UnloadResourceImage(images[i]);
		}
	}
}
