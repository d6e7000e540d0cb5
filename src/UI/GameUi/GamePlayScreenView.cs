/*
 * Drives the in-game HUD: a screen mode name decides which widgets, panels and buttons are shown,
 * and a first-run tutorial points a tooltip at one named button after another. OnInitialize
 * creates the car and boat control panels and starts in HUD_EmptyWithOptions.
 * InitializeAfterPlayerVC must follow once the level's player exists, because it creates the
 * inventory, craft and map panels, binds the quick slots to the player's inventory, initializes
 * the widgets and switches to HUD_Simple. The tutorial stores its step in PlayerPrefs, takes over
 * UICamera.evtHandler while steps remain, and shows each step through ShowTooltip's cached tooltip
 * view.
 */
using UnityEngine;
using Controllers;
using Controllers.UiManagerScripts;
using UI.UiHelpScripts.Tooltips;
using System.Collections.Generic;
using UI.UiBaseControllers;
using UI.GameUi.HUD;
using UI.GameUi.GameInventory;
using UI.GameUi.GameWidgets;
using UI.GameUi.Craft;



namespace UI.GameUi
{
    /// <summary>
    /// The public fields are the HUD parts that SetScreenMode toggles. The car, boat, inventory,
    /// craft and map panel fields are overwritten with panels created at runtime.
    /// </summary>
    public class GamePlayScreenView : UiBaseScreenView
    {
		public UiPlayerStatsView StatsView;
        public PlayerInventoryInteractionPanel PlayerInventoryInteractionPanel;
		public QuickslotsPanel QuickSlotsPanel;
        public CraftPanel CraftPanel;
        public UiMapViewPanel MapPanel;

		public UiGameTimeWidget GameTimeWidget;
		public UiGameTemperatureWidget UiGameTemperatureWidget;
		public Assets.Scripts.UI.GameUi.HUD.NotificationWidget NotificationWidget;

		public UiResourceIncomeWidget ResourceIncomeWidget;

		public UiWeaponViewHud WeaponViewHud;
		public UiCraftViewHud CraftViewHud;

		public GameObject NoConstructionGo;
		public UiBaseBuildingStateInfo BaseBuildingStateInfoView;

		public SniperRifleAimView SniperRifleAimView;

		public UiActionButtonsView ActionButtons;
		public UiConstructionButtonsView ConstructionButtons;
		public UiModeButtonsView ModeButtons;
		public UiMapButtonsView MapButtons;

		public GameObject OptionsButton;

		public UiInteractiveObjectHintView InteractiveObjectHint;
		public UiCrosshairView CrosshairView;

		public UiCarControlPanel CarControlPanel;
		public UiBoatControlPanel BoatControlPanel;

		public UiScreenEffectsController UiScreenEffects;
		public UiJoystickController UiJoystickController;

        /// <summary>
        /// Holds the most recent view made by CreateTooltipView. ShowTooltip reuses it while the
        /// requested type matches its TooltipType, and a new creation replaces the reference.
        /// </summary>
        UIbaseTooltip _tooltipView = null;

        
		protected override void OnInitialize()
		{
            UIEventListener.Get(OptionsButton).onClick += OptionsButtonPressed;

			// The car and boat panels are created here, before the first SetScreenMode call below,
			// because every mode branch calls Show or Hide on both of them. Each is then anchored
			// and rescaled to this screen's transform.
			BoatControlPanel = GameManager.DisplayManager.ShowPanelView("BoatControlPanel", null, false) as UiBoatControlPanel;
			BoatControlPanel.SetAnchorsToWidgetAndRescaleSize(transform);
			CarControlPanel =  GameManager.DisplayManager.ShowPanelView("CarControlPanel", null, false) as UiCarControlPanel;
			CarControlPanel.SetAnchorsToWidgetAndRescaleSize(transform);

			PreviousScreenMode = "HUD_EmptyWithOptions";
			SetScreenMode("HUD_EmptyWithOptions");
		}

		public void InitializeAfterPlayerVC()
		{
			// Reads the player from the level manager, so this method can only run after the level
			// has created its player. The quick slots are bound to that player's inventory below.
			var playerVC = GameManager.DataManager.MainGameLogic.LevelManager.Player;

			// SetScreenMode does not touch these panels. CloseCraftPanelIfShowing and
			// ClosePlayerInventoryIfShowing read these fields.
			PlayerInventoryInteractionPanel =  GameManager.DisplayManager.ShowPanelView("PlayerInventoryInteractionPanel", null, false) as PlayerInventoryInteractionPanel;
			CraftPanel =  GameManager.DisplayManager.ShowPanelView("CraftPanel", null, false) as CraftPanel;
            MapPanel =  GameManager.DisplayManager.ShowPanelView("MapPanel", null, false) as UiMapViewPanel;

			QuickSlotsPanel.Initialize();
			QuickSlotsPanel.SetInventory(playerVC.GlobalPlayer.InventoryController.PlayerInventory);

			CrosshairView.Initialize();
			SniperRifleAimView.Initialize();

			StatsView.Initialize();
			ResourceIncomeWidget.Initialize();
			InteractiveObjectHint.Initialize();

			GameTimeWidget.Initialize();
			UiGameTemperatureWidget.Initialize();

			// The car and boat panels get their player-dependent setup here, after OnInitialize
			// created them.
			CarControlPanel.InitializeAfterPlayerInit();
			BoatControlPanel.InitializeAfterPlayerInit();

			CraftViewHud.Initialize();
			WeaponViewHud.Initialize();

			ActionButtons.Initialize();
			ConstructionButtons.Initialize();
			ModeButtons.Initialize();

			MapButtons.Initialize();

			BaseBuildingStateInfoView.Initialize();

			UiJoystickController.Init(GameManager);

			PreviousScreenMode = "HUD_Simple";
			// HUD_Simple is entered only after every Initialize call above, so the widgets it
			// enables are already set up.
			SetScreenMode("HUD_Simple");


			// NoConstructionGo starts hidden, and no SetScreenMode branch changes it.
			NoConstructionGo.SetActive(false);
		}


		/// <summary>
		/// Skipping an equal mode matters because SetScreenMode always copies ScreenMode into
		/// PreviousScreenMode. Calling it again with HUD_Inventory while already in HUD_Inventory
		/// would make both fields HUD_Inventory, losing the earlier mode, and would rerun the whole
		/// enable and disable pass.
		/// </summary>
		public override void SetScreenModeIfItsNotEqualsCurrent(string screenModeName)
		{
			if (ScreenMode != screenModeName)
			{
				SetScreenMode(screenModeName);
			}
		}
		//HUD_Simple - general mode for UI
		//HUD_Empty - hides all HUD
		//HUD_Inventory - enable player inventory
		//HUD_Car - enable car controls mode
		//HUD_Construction - enable construction mode ( with extra action buttons )
		public override void SetScreenMode(string screenModeName)
		{
			// The mode being left is saved before ScreenMode changes; for example, going from
			// HUD_Simple to HUD_Map leaves PreviousScreenMode as HUD_Simple. This also happens for
			// a name that no branch matches, in which case only ScreenMode and LockMovement
			// change.
			PreviousScreenMode = ScreenMode;
			ScreenMode = screenModeName;
			// Movement is unlocked by default. Only HUD_Inventory, HUD_Map and HUD_Map_Travel set
			// it back to true, so any other name, unknown ones included, unlocks it.
			LockMovement = false;

			// Each branch sets the state of every HUD part, so the result does not depend on the
			// mode being left. HUD_Simple is plain play: the crosshair, action, mode and map
			// buttons, craft HUD and quick slots are shown, and the weapon HUD and sniper view are
			// hidden.
			if (screenModeName == "HUD_Simple")
			{
				StatsView.Enable();

				GameTimeWidget.Enable();
				UiGameTemperatureWidget.Enable();

				InteractiveObjectHint.Enable();

				CarControlPanel.Hide();
				BoatControlPanel.Hide();

				CraftViewHud.Enable();
				WeaponViewHud.Disable(false);

				ActionButtons.Enable();
				ConstructionButtons.Disable(false);
				ModeButtons.Enable();

				CrosshairView.Enable();
				SniperRifleAimView.Disable(false);

				MapButtons.Enable();
				MapButtons.SetMode(false);

				QuickSlotsPanel.gameObject.SetActive(true);
				OptionsButton.SetActive(true);
			}
			else if (screenModeName == "HUD_Empty")//HIDE ALL
			{
				StatsView.Disable(false);

				GameTimeWidget.Disable(false);
				UiGameTemperatureWidget.Disable(false);

				InteractiveObjectHint.Disable(false);

				CarControlPanel.Hide();
				BoatControlPanel.Hide();

				CraftViewHud.Disable(false);
				WeaponViewHud.Disable(false);

				ActionButtons.Disable(false);
				ConstructionButtons.Disable(false);
				ModeButtons.Disable(false);

				CrosshairView.Disable(false);
				SniperRifleAimView.Disable(false);

				MapButtons.Disable(false);

				QuickSlotsPanel.gameObject.SetActive(false);
				OptionsButton.SetActive(false);
			}
			else if (screenModeName == "HUD_EmptyWithOptions")//HIDE ALL BUT OPTIONS
			{
				StatsView.Disable(false);

				GameTimeWidget.Disable(false);
				UiGameTemperatureWidget.Disable(false);

				InteractiveObjectHint.Disable(false);

				CarControlPanel.Hide();
				BoatControlPanel.Hide();

				CraftViewHud.Disable(false);
				WeaponViewHud.Disable(false);

				ActionButtons.Disable(false);
				ConstructionButtons.Disable(false);
				ModeButtons.Disable(false);

				CrosshairView.Disable(false);
				SniperRifleAimView.Disable(false);

				MapButtons.Disable(false);

				QuickSlotsPanel.gameObject.SetActive(false);
				OptionsButton.SetActive(true);
			}
			else if (screenModeName == "HUD_Inventory")
			{
				StatsView.Enable();

				GameTimeWidget.Disable(false);
				UiGameTemperatureWidget.Disable(false);

				InteractiveObjectHint.Disable(false);

				CarControlPanel.Hide();
				BoatControlPanel.Hide();

				CraftViewHud.Disable(false);
				WeaponViewHud.Disable(false);

				ActionButtons.Disable(false);
				ConstructionButtons.Disable(false);
				ModeButtons.Disable(false);

				CrosshairView.Disable(false);
				SniperRifleAimView.Disable(false);

				MapButtons.Disable(false);

				QuickSlotsPanel.gameObject.SetActive(true);
				OptionsButton.SetActive(false);

				LockMovement = true;
			}
			else if (screenModeName == "HUD_Car")
			{
				StatsView.Enable();

				GameTimeWidget.Enable();
				UiGameTemperatureWidget.Enable();

				InteractiveObjectHint.Disable (false);

				CarControlPanel.Show();
				BoatControlPanel.Hide();

				CraftViewHud.Disable(false);
				WeaponViewHud.Disable(false);

				ActionButtons.Disable(false);
				ConstructionButtons.Disable(false);
				ModeButtons.Disable(false);

				CrosshairView.Disable(false);
				SniperRifleAimView.Disable(false);

				MapButtons.Disable(false);

				QuickSlotsPanel.gameObject.SetActive(false);
				OptionsButton.SetActive(true);
			}
			else if (screenModeName == "HUD_Boat")
			{
				StatsView.Enable();

				GameTimeWidget.Enable();
				UiGameTemperatureWidget.Enable();

				InteractiveObjectHint.Disable(false);

				CarControlPanel.Hide();
				BoatControlPanel.Show();

				CraftViewHud.Disable(false);
				WeaponViewHud.Disable(false);

				ActionButtons.Disable(false);
				ConstructionButtons.Disable(false);
				ModeButtons.Disable(false);

				CrosshairView.Disable(false);
				SniperRifleAimView.Disable(false);

				MapButtons.Enable();
				MapButtons.SetMode(true);

				QuickSlotsPanel.gameObject.SetActive(false);
				OptionsButton.SetActive(true);
			}
			else if (screenModeName == "HUD_Construction")
			{
				StatsView.Enable();

				GameTimeWidget.Enable();
				UiGameTemperatureWidget.Enable();

				InteractiveObjectHint.Enable();

				CarControlPanel.Hide();
				BoatControlPanel.Hide();

				CraftViewHud.Enable();
				WeaponViewHud.Disable(false);

				ActionButtons.Enable();
				ConstructionButtons.Enable();
				ConstructionButtons.EnablePlusMinusButton();
				ConstructionButtons.SetGridState(false);
				ModeButtons.Enable();

				CrosshairView.Disable(false);
				SniperRifleAimView.Disable(false);

				MapButtons.Enable();
				MapButtons.SetMode(false);

				QuickSlotsPanel.gameObject.SetActive(true);
				OptionsButton.SetActive(true);
			}
			else if (screenModeName == "HUD_Weapon")
			{
				StatsView.Enable();

				GameTimeWidget.Enable();
				UiGameTemperatureWidget.Enable();

				InteractiveObjectHint.Enable();

				CarControlPanel.Hide();
				BoatControlPanel.Hide();

				CraftViewHud.Enable();
				WeaponViewHud.Enable();

				ActionButtons.Enable();
				ConstructionButtons.Disable(false);
				ModeButtons.Enable();

				CrosshairView.Enable();
				SniperRifleAimView.Disable(false);

				MapButtons.Enable();
				MapButtons.SetMode(false);

				QuickSlotsPanel.gameObject.SetActive(true);
				OptionsButton.SetActive(true);
			}
            else if (screenModeName == "HUD_Death")
            {
                StatsView.Disable(false);

                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                
                InteractiveObjectHint.Disable(false);
                
                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable(false);
                WeaponViewHud.Disable(false);

                ActionButtons.Disable(false);
                ConstructionButtons.Disable(false);
                ModeButtons.Disable(false);

                CrosshairView.Disable(false);
                SniperRifleAimView.Disable(false);

                MapButtons.Disable(false);

                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(false);
            }
            else if (screenModeName == "HUD_Groundplaced")
            {
                StatsView.Enable();

                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();

                InteractiveObjectHint.Enable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Enable();
                WeaponViewHud.Disable(false);

                ActionButtons.Enable();
                ConstructionButtons.Enable();
				ConstructionButtons.DisalbePlusMinusButton();
				ConstructionButtons.SetGridState(true);
                ModeButtons.Enable();

                CrosshairView.Disable(false);
                SniperRifleAimView.Disable(false);

                MapButtons.Enable();
                MapButtons.SetMode(false);

                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(true);
            }
            else if (screenModeName == "HUD_Map")
            {
                StatsView.Disable(false);

                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();

                InteractiveObjectHint.Disable(false);

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable(false);
                WeaponViewHud.Disable(false);

                ActionButtons.Disable(false);
                ConstructionButtons.Disable(false);
                ModeButtons.Disable(false);

                CrosshairView.Disable(false);
                SniperRifleAimView.Disable(false);

                MapButtons.Disable(false);

                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(false);

                LockMovement = true;
            }
            else if (screenModeName == "HUD_Map_Travel")
            {
                StatsView.Disable(false);

                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();

                InteractiveObjectHint.Disable(false);

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable(false);
                WeaponViewHud.Disable(false);

                ActionButtons.Disable(false);
                ConstructionButtons.Disable(false);
                ModeButtons.Disable(false);

                CrosshairView.Disable(false);
                SniperRifleAimView.Disable(false);

                MapButtons.Disable(false);

                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(true);

                LockMovement = true;
            }
			else if (screenModeName == "HUD_Sniper_Aim")
			{
				StatsView.Enable();

				GameTimeWidget.Disable(false);
				UiGameTemperatureWidget.Disable(false);

				InteractiveObjectHint.Disable(false);

				CarControlPanel.Hide();
				BoatControlPanel.Hide();

				CraftViewHud.Disable(false);
				WeaponViewHud.Enable();

				ActionButtons.Enable();
				ConstructionButtons.Disable(false);
				ModeButtons.Disable(false);

				CrosshairView.Disable(false);
				SniperRifleAimView.Enable();

				MapButtons.Disable(false);

				QuickSlotsPanel.gameObject.SetActive(false);
				OptionsButton.SetActive(false);
			}
		}


        /// <summary>
        /// Hide is called only when the panel is showing, so calling this while the panel is closed
        /// does nothing.
        /// </summary>
        public void CloseCraftPanelIfShowing()
        {
            if (CraftPanel.IsShowing)
            {
                CraftPanel.Hide();
            }
        }

		public void ClosePlayerInventoryIfShowing()
		{
			if (PlayerInventoryInteractionPanel.IsShowing)
			{
				PlayerInventoryInteractionPanel.Hide();
			}
		}

        /// <summary>
        /// A cached view of the same type is refilled, moved and enabled again instead of creating
        /// another instance. showParams must hold a Vector3 under parentLocalCorners: a missing key
        /// throws KeyNotFoundException, and a value of another type throws InvalidCastException on
        /// the unboxing cast.
        /// </summary>
        public override UIbaseTooltip ShowTooltip(UiTooltipType tooltipType, object dataModel, Dictionary<string, object> showParams)
        {
            if (_tooltipView != null && _tooltipView.TooltipType == tooltipType)
            {
                _tooltipView.SetDataContext(tooltipType,dataModel);
                _tooltipView.Reposition((Vector3)showParams["parentLocalCorners"]);
                _tooltipView.Enable();
                return _tooltipView;
            }

            return CreateTooltipView(tooltipType, dataModel, showParams);
        }

        /// <summary>
        /// Only ItemHolderTooltip is supported; any other type returns null without touching the
        /// cache. The new instance is added under TooltipsRoot, becomes the cached view, and is
        /// initialized before its data, position and visibility are set. A null result from
        /// AddChildFromReference also returns null.
        /// </summary>
        private UIbaseTooltip CreateTooltipView(UiTooltipType tooltipType, object dataModel, Dictionary<string, object> showParams)
        {
            if(tooltipType!=UiTooltipType.ItemHolderTooltip)
                    return null;
            
            GameObject tooltipViewPrefab = null;

            
            if (tooltipType == UiTooltipType.ItemHolderTooltip)
            {
                tooltipViewPrefab = AssetResourcesManager.AddChildFromReference(TooltipsRoot, "ItemHolderTooltip");
            }

            if (tooltipViewPrefab != null)
            {
                _tooltipView = tooltipViewPrefab.GetComponent<UIbaseTooltip>();
                _tooltipView.Initialize();
                _tooltipView.SetDataContext(tooltipType, dataModel);
                _tooltipView.Reposition((Vector3)showParams["parentLocalCorners"]);
                _tooltipView.Enable();
                return _tooltipView;
            }


            return null;
        }
        
       
        public void OptionsButtonPressed(GameObject go)
        {
            GameManager.DisplayManager.ShowDialogView("IngameOptionsPanel");
        }
        public void MapButtonPressed(GameObject go)
        {
            GameManager.DataManager.MainGameLogic.GlobalWorldController.ShowMap();
        }
        
        /// <summary>
        /// Start installs this as UICamera.evtHandler. Every OnClick event advances the tutorial,
        /// whichever object was clicked, stores the new index and shows the next step. The return
        /// value is true while steps remain. For example, at index 7 of 8 a click makes the index
        /// 8, ShowNextTutorial hides the tooltip and clears the handler, and false is returned.
        /// Other events return false and change nothing.
        /// </summary>
        public bool EventHandler(string evt) {


            if (evt == "OnClick")
            {
				tutorialIndex ++;
				PlayerPrefs.SetInt("tutorialIndex", tutorialIndex);
				ShowNextTutorial();
                return tutorialIndex < tutorials.Length;
            }
            return false;
        }

		/// <summary>
		/// Finds the first UIEventListener in the scene whose GameObject name equals the step's
		/// ButtonName and points the tooltip at it. If no name matches, no tooltip is shown for
		/// that step and the index stays as it is.
		/// </summary>
		public void ShowNextTutorial() {

			if (tutorialIndex < tutorials.Length) {
				var currentTutorial = tutorials[tutorialIndex];
				var allButtonListeners = FindObjectsOfType<UIEventListener>();
				for (int i = 0; i < allButtonListeners.Length; i++) {
					Debug.Log("BBBBBBB: " + allButtonListeners[i].name);
					if (allButtonListeners[i].name == currentTutorial.ButtonName) {
						var data = new TooltipData();
						data.Title = "新手引导";
						data.Desc = currentTutorial.TutorialDesc;
						// Left = true gives an offset of (250, -220, 0), which is right of and
						// below the button; Left = false gives (-250, -220, 0). TransformPoint
						// turns that offset from the button's local space into a world position.
						var offset = currentTutorial.Left? (Vector3.right * 250 - Vector3.up * 220): (Vector3.left * 250 - Vector3.up * 220);
						var parentLocalCorners = (allButtonListeners[i].transform.TransformPoint(offset));
						var showParams = new Dictionary<string, object>(){{"parentLocalCorners", parentLocalCorners}};
						// After the first step the cached ItemHolderTooltip view is reused, so
						// each step moves the same tooltip.
						tutorialTip = ShowTooltip(UiTooltipType.ItemHolderTooltip, data, showParams);
						break;
					}
				}
			} else {
				// Past the last step the tooltip is disabled and the handler is removed, so later
				// clicks no longer advance the index.
				if(null != tutorialTip)
					tutorialTip.Disable(true);
				UICamera.evtHandler = null;

			}
		}

		/// <summary>
		/// Counts completed steps and is saved under the PlayerPrefs key tutorialIndex. Once it
		/// reaches tutorials.Length, Start no longer installs the handler, so the tutorial does not
		/// come back in later sessions.
		/// </summary>
		private int tutorialIndex;
		public UIbaseTooltip tutorialTip = null;
		public void Start()
		{
			// A missing key yields 0, so a first run starts at the first step.
			tutorialIndex = PlayerPrefs.GetInt("tutorialIndex", 0);
			if (tutorialIndex < tutorials.Length)
			{
				Debug.Log("###WILL SHOW TUTORIAL FROM: " + tutorialIndex);
				UICamera.evtHandler = EventHandler;
				ShowNextTutorial();
			}
		}

		/// <summary>
		/// Steps run in array order. Each ButtonName must equal the name of a GameObject that
		/// carries a UIEventListener, and Left picks the offset side of the tooltip.
		/// </summary>
		private TutorialData[] tutorials = new TutorialData[] 
		{
			new TutorialData(){ButtonName = "CraftButton", TutorialDesc = "点击左边按钮，进入制造界面进行资源打造", Left = true},
			new TutorialData(){ButtonName = "InventoryButton", TutorialDesc = "点击左边按钮，进入玩家仓库界面", Left = true},
			new TutorialData(){ButtonName = "MapButton", TutorialDesc = "点击左边按钮，查看地图", Left = true},
			new TutorialData(){ButtonName = "UseButton", TutorialDesc = "长按左边按钮，使用工具", Left = true},
			new TutorialData(){ButtonName = "JumpButton", TutorialDesc = "点击右边按钮，进行跳跃", Left = false},
			new TutorialData(){ButtonName = "AttackButton", TutorialDesc = "点击右边按钮，进行攻击", Left = false},
			new TutorialData(){ButtonName = "OptionsButton", TutorialDesc = "点击右边按钮，进入设置界面", Left = false},
			new TutorialData(){ButtonName = "ShopButton", TutorialDesc = "点击右边按钮，购买你生活的必需品，让我们踏上旅程吧！", Left = false}
		};
    }
}
