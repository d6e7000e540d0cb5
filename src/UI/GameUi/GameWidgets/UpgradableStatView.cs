/*
 * Holds the icon, title, level text, progress text and bar, and upgrade button of one upgradable
 * stat row. Initialize ends by calling UpdateView.
 */
using UnityEngine;

namespace UI.GameUi.GameWidgets
{
	public class UpgradableStatView : MonoBehaviour 
	{
		public UISprite StatIcon;
		public UILabel StatTitle;


		public UILabel StatLevelInfo;
		public UILabel StatProgressInfo;
		public UISprite StatProgressSprite;

		public GameObject UpgradeButton;
		
		public void Initialize()
		{
			


			UpdateView();

		}

		public void UpdateView()
		{

		}


	}
}
