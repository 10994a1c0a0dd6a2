/*
 * Builds the "Menu" scene in code and finds run-time menu objects by name. Parts.Build makes eight
 * inactive root objects and fills them with the builder methods here and in MenuPopups.cs. It then
 * hands the tutorial and the Facebook handler their references, adds the button listeners and
 * switches the roots on in a set order. The builders pass objects to each other only through
 * Parts' fields, so a builder that reads a field must run after the one that sets it. For example,
 * BuildMainMenu fills _tabs and _tabToggles, which the tab builders, the top bar and the tutorial
 * use. Find works apart from all this: it searches the loaded scene for level buttons and language
 * toggles.
 */
using System;
using System.Collections.Generic;
using _WildCity.Data;
using _WildCity.Rewards;
using _WildCity.Scripts.UI.ButtonControllers;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace WildCity.Play
{
	/// <summary>
	/// The "Menu" scene: the main menu's canvas with its five tabs (shop, inventory, home, level map, leaderboard), the reward
	/// box slots, the popups, the settings, the tutorial in its menu mode, the event system with the game's touch module and
	/// the 3D model of the selected animal. The roots are made inactive, filled and then switched on, so that every Awake
	/// finds its fields set, as when Unity loads the scene.
	/// </summary>
	/// <remarks>
	/// The buttons and toggles are named for <c>click NAME</c>. The level map's buttons and the language toggles are copies that
	/// the game makes itself (named "...(Clone)"): <see cref="Find"/> reaches them as "Level1", "Level2", ... and by the language's
	/// name ("English", "Deutsch").
	/// </remarks>
	public static partial class MenuScene
	{
		/// <summary>Index of the tabs, as MainMenuController counts them.</summary>
		const int ShopTab = 0, InventoryTab = 1, HomeTab = 2, MapTab = 3, LeaderboardTab = 4;

		/// <summary>
		/// Each name is used as the tab toggle's object name, its label text and its icon path
		/// "Art/Sprites/UI/Tab" plus the name; the order must match the tab index constants.
		/// </summary>
		static readonly string[] TabNames = { "Shop", "Inventory", "Home", "Map", "Leaderboard" };

		public static void Build()
		{
			// A new Parts for each call, so one build's fields never carry over into the next.
			new Parts().Build();
		}

		/// <summary>
		/// A button or toggle of the menu that the game's code makes at run time: "Level&lt;N&gt;" is the active level map button that
		/// shows N (its LevelNumber is N - 1), a language's name is that language's toggle in the settings. Null for any other name.
		/// </summary>
		public static GameObject Find(string name)
		{
			// "Level12" parses 12 and matches the active button whose LevelNumber is 11. "Level"
			// alone or "Levels" fails the parse and falls through to the language search.
			int shown;
			if (name.StartsWith("Level", StringComparison.Ordinal) && int.TryParse(name.Substring("Level".Length), out shown))
			{
				foreach (LevelSelectionButton button in Object.FindObjectsOfType<LevelSelectionButton>())
				{
					// Only a button on an active object counts, so a template that is not active
					// in the hierarchy is skipped.
					if (button.gameObject.activeInHierarchy && button.LevelNumber + 1 == shown)
					{
						return button.gameObject;
					}
				}
				// A name that parses but matches no button, such as "Level99" with no such level,
				// ends here without searching the languages.
				return null;
			}
			// The match is an exact, case-sensitive comparison with the toggle's label, and the
			// first match found wins.
			foreach (LanguageSelectionMenu menu in Object.FindObjectsOfType<LanguageSelectionMenu>())
			{
				foreach (Toggle toggle in menu.GetComponentsInChildren<Toggle>())
				{
					// GetComponentInChildren also looks at the toggle's own object before its
					// children, and takes the first Text it finds.
					Text label = toggle.GetComponentInChildren<Text>();
					if (label != null && label.text == name)
					{
						return toggle.gameObject;
					}
				}
			}
			return null;
		}

		/// <summary>The scene's objects while they are made; the references between them are set before the roots are switched on.</summary>
		sealed partial class Parts
		{
			/// <summary>
			/// The eight roots Build creates inactive. _prefabsRoot is never switched on, so the
			/// templates under it stay inactive.
			/// </summary>
			GameObject _eventSystemRoot;
			GameObject _cameraRoot;
			GameObject _managersRoot;
			GameObject _tutorialRoot;
			GameObject _facebookRoot;
			GameObject _modelRoot;
			GameObject _prefabsRoot;
			GameObject _canvasRoot;

			/// <summary>
			/// Every MenuTab is handed this Canvas as "_canvas".
			/// </summary>
			Canvas _canvas;
			MainMenuController _mainMenu;
			/// <summary>
			/// Both arrays are indexed by the tab constants (ShopTab is 0, LeaderboardTab is 4) and
			/// filled in BuildMainMenu.
			/// </summary>
			readonly GameObject[] _tabs = new GameObject[5];
			readonly Toggle[] _tabToggles = new Toggle[5];
			GameObject _navigation;
			/// <summary>
			/// Set in BuildManagers and read by BuildSettings.
			/// </summary>
			GameSettings _gameSettings;

			// Home tab
			Button _playButton;
			GameObject _boxesParent;
			/// <summary>
			/// Box slot 0, the only slot kept, for the tutorial's "_leftBox".
			/// </summary>
			Button _leftBox;
			GameObject _freeChestParent;
			Button _freeBoxButton;
			GameObject _diamondChestParent;
			Button _powerupBoxButton;
			Button _freeLivesButton;
			/// <summary>
			/// The FreeLifeButton whose OnButtonClick WireScene attaches to _freeLivesButton.
			/// </summary>
			FreeLifeButton _freeLife;
			GameObject _slotmachineButton;
			Button _settingsButton;

			// Inventory tab
			ScrollRect _inventoryScroll;
			Transform _animalsButtonsParent;
			Transform _powerupButtonsParent;
			GameObject _animalsLock;
			GameObject _animalsButtonMask;

			// Shop tab
			ScrollRect _shopScroll;
			GameObject _shopLock;
			CanvasGroup _shopBoxesGroup;
			ShopScroller _shopScroller;

			// Leaderboard tab
			GameObject _leaderboardPanel;
			GameObject _facebookLoginButton;

			// Top bar
			GameObject _coinsPlus;
			GameObject _livesPlus;

			// Popups and panels (MenuPopups.cs)
			GameObject _slotmachinePanel;
			SlotMachine _slotMachine;
			Button _slotmachineBackButton;
			GameObject _settingsPanel;
			Button _unlockButton;
			GameObject _animalPopupDisplay;
			Button _animalLevelUpButton;
			Button _animalRunButton;
			Button _powerupLevelUpButton;
			GameObject _playAnywayPanel;
			Text _playAnywayText;
			GameObject _facebookBenefitsPanel;
			Button _facebookBenefitsLoginButton;
			Graphic _facebookBenefitsBg;
			/// <summary>
			/// Two hand images, made inactive in BuildHands and given only to the tutorial.
			/// </summary>
			RectTransform _hand;
			RectTransform _handBottom;

			public void Build()
			{
				_eventSystemRoot = SceneParts.Object("EventSystem", null, false);
				_cameraRoot = SceneParts.Object("Main Camera", null, false);
				_managersRoot = SceneParts.Object("Managers", null, false);
				_tutorialRoot = SceneParts.Object("TutorialManager", null, false);
				_facebookRoot = SceneParts.Object("FacebookHandler", null, false);
				_modelRoot = SceneParts.Object("AnimalModel", null, false);
				_prefabsRoot = SceneParts.Object("Prefabs", null, false);
				_canvasRoot = SceneParts.UiObject("Canvas", null, false);

				// The EventSystem and the game's touch module go on the same object.
				_eventSystemRoot.AddComponent<EventSystem>();
				_eventSystemRoot.AddComponent<CustomTouchInputModule>();

				// The tag is what Camera.main looks for.
				_cameraRoot.tag = "MainCamera";
				_cameraRoot.AddComponent<Camera>();
				_cameraRoot.transform.position = new Vector3(0f, 1.5f, -6f);

				// BuildManagers must come before BuildSettings, because the settings toggles read
				// and write _gameSettings.
				BuildManagers();
				BuildAnimalModel();

				// The Canvas must exist before BuildMainMenu, which hands it to every MenuTab.
				_canvas = _canvasRoot.AddComponent<Canvas>();
				// BuildMainMenu comes first because it fills _tabs and _tabToggles.
				// BuildSlotMachine comes before BuildPopups, which reads _slotMachine.
				BuildMainMenu();
				BuildShopTab();
				BuildInventoryTab();
				BuildHomeTab();
				BuildMapTab();
				BuildLeaderboardTab();
				BuildTopBar();
				BuildSlotMachine();
				BuildSettings();
				BuildPopups();
				BuildAdManager();
				BuildHands();

				// These run after all the UI builders, because they take objects from nearly all
				// of them.
				BuildTutorialManager();
				BuildFacebookHandler();
				// WireScene comes last among the builders: it needs _freeLife, _shopScroller,
				// _mainMenu, _animalRunButton and the other buttons already made.
				WireScene();

				// The event system first (TutorialManager keeps EventSystem.current), the managers and the tutorial before the
				// canvas (OpenAllBoxesButton asks the tutorial in its Awake).
				_eventSystemRoot.SetActive(true);
				// _modelRoot is switched on after the canvas, and _prefabsRoot is never switched
				// on.
				_cameraRoot.SetActive(true);
				_managersRoot.SetActive(true);
				_tutorialRoot.SetActive(true);
				_facebookRoot.SetActive(true);
				_canvasRoot.SetActive(true);
				_modelRoot.SetActive(true);
			}

			void BuildManagers()
			{
				Transform managers = _managersRoot.transform;
				// MenuManager only gets its own object, with no fields set here.
				SceneParts.Object("MenuManager", managers).AddComponent<MenuManager>();

				// The settings' toggles call this one; it stays quiet when the one kept from the start already runs.
				_gameSettings = SceneParts.Object("GameSettings", managers).AddComponent<GameSettings>();
				// The audio mixer is loaded from Resources and set on the settings component
				// before its root is active.
				SceneParts.Set(_gameSettings, "_mixer", Resources.Load<AudioMixer>("Art/Audio/Mixer"));

				// The device's reminders, rescheduled when the game is paused: LocalNotificationsManager makes its object in the
				// scene where it is first asked for.
				_ = LocalNotificationsManager.Instance;
			}

			void BuildAnimalModel()
			{
				// The model loader gets a menu material from Resources, and MenuRotateAnimal goes
				// on the same root.
				SceneParts.Set(_modelRoot.AddComponent<PlayerAnimalMenuModelLoader>(),
					"_animalMaterial", Resources.Load<Material>("Art/Materials/AnimalMenu"));
				_modelRoot.AddComponent<MenuRotateAnimal>();
			}

			void BuildMainMenu()
			{
				GameObject mainMenu = Ui("MainMenu", _canvasRoot.transform);
				Stretch(mainMenu);
				_mainMenu = mainMenu.AddComponent<MainMenuController>();

				GameObject tabHolder = Ui("Tabs", mainMenu.transform);
				Stretch(tabHolder);
				// The tab object names, in the same order as the tab constants.
				string[] tabObjects = { "ShopTab", "InventoryTab", "HomeTab", "MapTab", "LeaderboardTab" };
				List<MenuTab> menuTabs = new List<MenuTab>();
				for (int i = 0; i < tabObjects.Length; i++)
				{
					GameObject tab = Ui(tabObjects[i], tabHolder.transform);
					RectTransform rect = (RectTransform)tab.transform;
					// Every tab is one screen wide and spread sideways around the home tab. With
					// the screen width W, the shop tab (0) sits at (0 - 2) * W = -2W, the home tab
					// at 0 and the leaderboard (4) at +2W. Screen.width is read only once, at
					// build time.
					rect.anchorMin = new Vector2(0.5f, 0f);
					rect.anchorMax = new Vector2(0.5f, 1f);
					rect.sizeDelta = new Vector2(Screen.width, 0f);
					rect.anchoredPosition = new Vector2((i - HomeTab) * Screen.width, 0f);
					// "_deactivateOnFirstStart" is false for every tab.
					menuTabs.Add(SceneParts.Set(tab.AddComponent<MenuTab>(), "_canvas", _canvas, "_deactivateOnFirstStart", false));
					_tabs[i] = tab;
				}

				// The navigation bar is anchored to the bottom edge, full width and 195 high.
				_navigation = Ui("Navigation", mainMenu.transform);
				RectTransform bar = (RectTransform)_navigation.transform;
				bar.anchorMin = Vector2.zero;
				bar.anchorMax = new Vector2(1f, 0f);
				bar.pivot = new Vector2(0.5f, 0f);
				bar.sizeDelta = new Vector2(0f, 195f);
				ToggleGroup group = _navigation.AddComponent<ToggleGroup>();
				List<MenuTabButton> tabButtons = new List<MenuTabButton>();
				for (int i = 0; i < TabNames.Length; i++)
				{
					// Only the home toggle starts on; the ToggleGroup keeps a single tab toggle
					// on.
					Toggle toggle = NewToggle(TabNames[i], _navigation.transform, group, i == HomeTab);
					LayoutElement layout = toggle.gameObject.AddComponent<LayoutElement>();
					// Four tabs at 200 and the home tab at 280 make 1080 wide in all.
					layout.preferredWidth = i == HomeTab ? 280f : 200f;
					layout.preferredHeight = 200f;
					Image icon = NewImage("Icon", toggle.transform, "Art/Sprites/UI/Tab" + TabNames[i]);
					MenuTabButton tabButton = toggle.gameObject.AddComponent<MenuTabButton>();
					tabButton.Toggle = toggle;
					tabButton.Text = NewText("Label", toggle.transform, TabNames[i]);
					tabButton.IconRectTransform = icon.rectTransform;
					tabButton.Icon = icon;
					tabButtons.Add(tabButton);
					_tabToggles[i] = toggle;
				}

				// "_enableOnAwake" is an empty array, and "_childTransform" is the navigation
				// bar's RectTransform.
				SceneParts.Set(_mainMenu,
					"_menuTabs", menuTabs,
					"_menuTabButton", tabButtons,
					"_enableOnAwake", new GameObject[0],
					"_childTransform", bar,
					"_tabHolder", (RectTransform)tabHolder.transform,
					"_normalIconColor", new Color(0.55f, 0.55f, 0.6f, 1f),
					"_activeIconColor", Color.white);
				// _startButton is set with the home tab.
			}

			void BuildInventoryTab()
			{
				Transform tab = _tabs[InventoryTab].transform;
				_inventoryScroll = NewScrollView("InventoryScroll", tab);
				Transform content = _inventoryScroll.content;

				_animalsButtonsParent = Ui("Animals", content).transform;
				// Each toggle is named with AnimalType's ToString, and WireScene turns that name
				// back into the AnimalType with Enum.Parse, so the two must keep matching.
				foreach (AnimalType animal in Enum.GetValues(typeof(AnimalType)))
				{
					Toggle toggle = NewToggle(animal.ToString(), _animalsButtonsParent, null, false);
					NewImage("Picture", toggle.transform, "Art/Sprites/Animals/" + animal + "_Menu");
					NewText("Name", toggle.transform, animal.ToString());
				}

				_powerupButtonsParent = Ui("Powerups", content).transform;
				foreach (PowerupType powerup in Enum.GetValues(typeof(PowerupType)))
				{
					// One info button per PowerupType, named after the value, with its
					// PowerupInfoDisplay told which powerup it shows.
					Button button = NewButton(powerup.ToString(), _powerupButtonsParent);
					NewImage("Icon", button.transform, "Art/Sprites/Powerups/" + powerup);
					SceneParts.Set(button.gameObject.AddComponent<PowerupInfoDisplay>(), "_powerup", powerup);
				}

				GameObject selection = Ui("ItemSelection", content);
				SceneParts.Set(selection.AddComponent<ItemSelectionMenu>(),
					"_disableColor", new Color(1f, 1f, 1f, 0.5f),
					"_enableColor", Color.white);
				// A second set of buttons for the same powerups, named "Select" plus the name,
				// each with an ItemSelectionButton.
				foreach (PowerupType powerup in Enum.GetValues(typeof(PowerupType)))
				{
					Button button = NewButton("Select" + powerup, selection.transform);
					button.gameObject.AddComponent<ItemSelectionButton>().PowerupType = powerup;
				}

				// The lock starts active and the button mask inactive; the tutorial gets both.
				_animalsLock = Ui("AnimalsLock", tab);
				NewText("Label", _animalsLock.transform, "Menu.Label.Locked");
				_animalsButtonMask = Ui("AnimalsButtonMask", tab, false);
				NewImage("Mask", _animalsButtonMask.transform, null);
			}

			void BuildHomeTab()
			{
				Transform tab = _tabs[HomeTab].transform;

				// The play button is kept for StartGameButton in BuildPopups and for
				// MainMenuController's "_startButton" at the end of this method.
				_playButton = NewButton("Play", tab);
				NewText("Label", _playButton.transform, "Menu.Button.Play");
				// StartGameButton's fields are set with the popups (they point at the play-anyway popup and the slot machine).

				Text description = NewText("LevelDescription", tab, "");
				// The description component sits on the same object as the Text it is given.
				SceneParts.Set(description.gameObject.AddComponent<SelectedLevelDescriptionString>(), "_text", description);

				BuildBoxSlots(tab);
				BuildFreeChest(tab);
				BuildDiamondChest(tab);
				BuildFreeLives(tab);

				Button slotmachine = NewButton("SlotMachine", tab);
				_slotmachineButton = slotmachine.gameObject;
				GameObject slotHighlight = Ui("Highlight", slotmachine.transform);
				SceneParts.Set(_slotmachineButton.AddComponent<SlotmachineButtonHighlight>(), "_highlight", slotHighlight);

				GameObject selectedAnimal = Ui("SelectedAnimal", tab);
				SceneParts.Set(selectedAnimal.AddComponent<PowerupDisplay>(),
					"_selectedAnimal", true,
					"_powerupParent", Ui("Powerup", selectedAnimal.transform).transform,
					"_countdownText", NewText("Countdown", selectedAnimal.transform, ""),
					"_powerupAndCooldownText", NewText("PowerupAndCooldown", selectedAnimal.transform, ""));

				// MainMenuStaminaDisplay shows its first child while the selected animal sleeps.
				GameObject stamina = Ui("Stamina", tab);
				GameObject sleeping = Ui("Sleeping", stamina.transform, false);
				Text staminaCountdown = NewText("Countdown", sleeping.transform, "");
				// The countdown sits inside Sleeping, which starts inactive.
				SceneParts.Set(staminaCountdown.gameObject.AddComponent<StaminaCountdownStandalone>(), "_text", staminaCountdown);
				stamina.AddComponent<MainMenuStaminaDisplay>();

				Button resetStamina = NewButton("ResetStamina", tab);
				resetStamina.gameObject.AddComponent<CanvasGroup>();
				GameObject costParent = Ui("Cost", resetStamina.transform);
				NewImage("Coin", costParent.transform, "Art/Sprites/UI/Coin");
				// The coin image and the amount text share the Cost child of the reset button.
				SceneParts.Set(resetStamina.gameObject.AddComponent<ResetStaminaButton>(), "_costText", NewText("Amount", costParent.transform, ""));

				GameObject nextFree = Ui("NextFreeAnimalHolder", tab);
				Button nextFreeButton = NewButton("NextFreeAnimal", nextFree.transform);
				// The NextFreeAnimalButton goes on the holder, not on the button, and gets the
				// button and its highlight.
				SceneParts.Set(nextFree.AddComponent<NextFreeAnimalButton>(),
					"_highlight", Ui("Highlight", nextFreeButton.transform),
					"_button", nextFreeButton);

				_settingsButton = NewButton("Settings", tab);

				// This completes the MainMenuController fields that BuildMainMenu left unset.
				SceneParts.Set(_mainMenu, "_startButton", _playButton.gameObject);
			}

			void BuildBoxSlots(Transform tab)
			{
				_boxesParent = Ui("Boxes", tab);
				// Four slots; each RewardBoxButton gets its index 0 to 3 and its own texts,
				// countdown and filler.
				for (int i = 0; i < 4; i++)
				{
					Button slot = NewButton("Slot" + i, _boxesParent.transform);
					Transform s = slot.transform;
					GameObject box = Ui("Box", s);
					box.AddComponent<Animator>();
					Image boxSprite = NewImage("BoxSprite", box.transform, null);
					GameObject countdownParent = Ui("Countdown", s);
					Ui("Hand", countdownParent.transform).AddComponent<RewardBoxCountdownHandAnim>();
					CanvasGroup background = Ui("Background", s).AddComponent<CanvasGroup>();
					SceneParts.Set(slot.gameObject.AddComponent<RewardBoxButton>(),
						"_index", i,
						"_image_boxSprite", boxSprite,
						"_slotEmptyText", NewText("SlotEmpty", s, "Menu.Label.SlotEmpty"),
						"_startUnlockText", NewText("StartUnlock", s, "Menu.Label.StartUnlock"),
						"_skipCountdownText", NewText("SkipCountdown", s, "Menu.Label.SkipCountdown"),
						"_countdownParent", countdownParent,
						"_countdownText", NewText("CountdownText", countdownParent.transform, ""),
						"_totalOpenTimeText", NewText("TotalOpenTime", s, ""),
						"_openBoxText", NewText("OpenBox", s, "Menu.Label.Open"),
						"_waitForOtherBoxText", NewText("WaitForOtherBox", s, "Menu.Label.WaitForOtherBox"),
						"_background", background,
						"_filler", NewImage("Filler", s, null));
					// Only slot 0 is kept.
					if (i == 0)
					{
						_leftBox = slot;
					}
				}

				// OpenAllBoxesButton sits beside the button's parent that it shows and hides (it must keep listening while hidden).
				GameObject openAllParent = Ui("OpenAllParent", _boxesParent.transform);
				Button openAll = NewButton("OpenAll", openAllParent.transform);
				// The cost label is the fixed text "5000".
				NewText("Cost", openAll.transform, "5000");
				SceneParts.Set(_boxesParent.AddComponent<OpenAllBoxesButton>(),
					"_button", openAll,
					"_buttonParent", openAllParent,
					"_lines", Ui("Lines", _boxesParent.transform));

				// The checker only gets its own object under the home tab.
				Ui("AutoOpen", tab).AddComponent<RewardBoxAutoOpenChecker>();
			}

			void BuildFreeChest(Transform tab)
			{
				_freeChestParent = Ui("FreeChest", tab);
				Transform parent = _freeChestParent.transform;
				// Kept in _freeBoxButton, which the tutorial gets as "_freeChestUnlockButton".
				_freeBoxButton = NewButton("FreeBox", parent);
				SceneParts.Set(_freeChestParent.AddComponent<FreeBoxUI>(),
					"_timeRemainingText", NewText("TimeRemaining", _freeBoxButton.transform, ""),
					"_openText", NewText("Open", _freeBoxButton.transform, "Menu.Label.Open"),
					"_button", _freeBoxButton,
					"_highlight", Ui("Highlight", parent),
					"_activateOnActive", Ui("Active", parent),
					"_deactivateOnActive", Ui("Inactive", parent));
			}

			void BuildDiamondChest(Transform tab)
			{
				_diamondChestParent = Ui("DiamondChest", tab);
				Transform parent = _diamondChestParent.transform;
				// Kept in _powerupBoxButton, which the tutorial gets as
				// "_powerupChestUnlockButton".
				_powerupBoxButton = NewButton("PowerupBox", parent);
				GameObject progress = Ui("Progress", parent);
				SceneParts.Set(_diamondChestParent.AddComponent<PowerupBoxUI>(),
					"_diamondCountText", NewText("DiamondCount", progress.transform, ""),
					"_fill", NewImage("Fill", progress.transform, null),
					"_button", _powerupBoxButton,
					"_CountdownText", NewText("Countdown", parent, ""),
					"_progressParent", progress,
					"_openTextGameobject", NewText("Open", _powerupBoxButton.transform, "Menu.Label.Open").gameObject,
					"_highlight", Ui("Highlight", parent),
					"_activateOnActive", Ui("Active", parent),
					"_deactivateOnActive", Ui("Inactive", parent));
			}

			void BuildFreeLives(Transform tab)
			{
				GameObject holder = Ui("FreeLivesHolder", tab);
				_freeLivesButton = NewButton("FreeLives", holder.transform);
				GameObject active = Ui("Active", holder.transform);
				NewText("Label", active.transform, "Menu.Button.FreeLives");
				GameObject cooldown = Ui("Cooldown", holder.transform);
				// The button gets no listener here; WireScene adds _freeLife.OnButtonClick to it.
				_freeLife = SceneParts.Set(holder.AddComponent<FreeLifeButton>(),
					"_timeRemainingText", NewText("TimeRemaining", cooldown.transform, ""),
					"_button", _freeLivesButton,
					"_activeParent", active,
					"_cooldownParent", cooldown);
			}

			void BuildMapTab()
			{
				Transform tab = _tabs[MapTab].transform;
				// NewScrollView anchors its content to the top; the lines below move it to the
				// bottom instead.
				ScrollRect scroll = NewScrollView("LevelScroll", tab);
				RectTransform content = scroll.content;
				// The map grows upwards from the content's bottom edge.
				content.anchorMin = Vector2.zero;
				content.anchorMax = new Vector2(1f, 0f);
				content.pivot = new Vector2(0.5f, 0f);
				content.sizeDelta = Vector2.zero;
				content.anchoredPosition = Vector2.zero;

				// The loading overlay starts inactive.
				GameObject loadingOverlay = Ui("LoadingOverlay", tab, false);
				NewImage("Background", loadingOverlay.transform, null);

				// No prespawned buttons or footsteps: both arrays are empty, so the menu gets only
				// its two templates.
				SceneParts.Set(content.gameObject.AddComponent<LevelSelectionMenu>(),
					"_buttonPrefab", LevelButtonPrefab(),
					"_footstepsPrefab", FootstepsPrefab(),
					"_loadingOverlay", loadingOverlay,
					"_prespawnedButtons", new Transform[0],
					"_prespawnedFootsteps", new Transform[0]);
			}

			/// <summary>
			/// The template sits under the inactive _prefabsRoot, so its own components do not run.
			/// It is anchored to the bottom centre, like the map content it is placed into.
			/// </summary>
			LevelSelectionButton LevelButtonPrefab()
			{
				Button button = NewButton("LevelButton", _prefabsRoot.transform);
				RectTransform rect = (RectTransform)button.transform;
				rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0f);
				rect.sizeDelta = new Vector2(200f, 200f);
				Transform t = button.transform;

				GameObject starsParent = Ui("Stars", t);
				GameObject[] stars = new GameObject[3];
				for (int i = 0; i < stars.Length; i++)
				{
					stars[i] = NewImage("Star" + i, starsParent.transform, "Art/Sprites/UI/Star").gameObject;
				}

				Button chest = NewButton("Chest", t);
				NewImage("Sprite", chest.transform, null);

				GameObject friends = Ui("Friends", t);
				((RectTransform)friends.transform).anchoredPosition = new Vector2(150f, 0f);
				Image[] friendImages = new Image[3];
				for (int i = 0; i < friendImages.Length; i++)
				{
					friendImages[i] = NewImage("Friend" + i, friends.transform, null);
				}

				LevelSelectionButton levelButton = button.gameObject.AddComponent<LevelSelectionButton>();
				// These two texts are assigned directly, not through SceneParts.Set.
				levelButton._LevelNumberText = NewText("Number", t, "");
				levelButton._LevelLengthText = NewText("Length", t, "");
				return SceneParts.Set(levelButton,
					"_stars", stars,
					"_highlight", Ui("Highlight", t, false),
					"_chest", chest.gameObject,
					"_facebookFriendDisplay", (RectTransform)friends.transform,
					"_facebookFriends", friendImages);
			}

			/// <summary>
			/// A template of three footstep images, bottom-centre anchored like the level button.
			/// </summary>
			RectTransform FootstepsPrefab()
			{
				GameObject footsteps = Ui("Footsteps", _prefabsRoot.transform);
				RectTransform rect = (RectTransform)footsteps.transform;
				rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0f);
				for (int i = 0; i < 3; i++)
				{
					NewImage("Step" + i, footsteps.transform, "Art/Sprites/UI/Footstep");
				}
				return rect;
			}

			void BuildLeaderboardTab()
			{
				Transform tab = _tabs[LeaderboardTab].transform;
				ScrollRect scroll = NewScrollView("LeaderboardScroll", tab);
				// The scroll view's content itself becomes the leaderboard panel: renamed, hidden,
				// and handed to FacebookHandler.
				_leaderboardPanel = scroll.content.gameObject;
				_leaderboardPanel.name = "Leaderboard";
				_leaderboardPanel.SetActive(false);
				Button login = NewButton("FacebookLogin", tab);
				NewText("Label", login.transform, "Menu.Button.SignIn");
				// Only the GameObject is kept; WireScene attaches the login call to its Button.
				_facebookLoginButton = login.gameObject;
			}

			void BuildTopBar()
			{
				GameObject bar = Ui("TopBar", _canvasRoot.transform);
				RectTransform rect = (RectTransform)bar.transform;
				// Full width across the top of the canvas, 150 high.
				rect.anchorMin = new Vector2(0f, 1f);
				rect.anchorMax = Vector2.one;
				rect.pivot = new Vector2(0.5f, 1f);
				rect.sizeDelta = new Vector2(0f, 150f);

				NewImage("LivesIcon", bar.transform, "Art/Sprites/UI/Life");
				// "0" is only the text until LifeDisplay runs.
				NewText("Lives", bar.transform, "0").gameObject.AddComponent<LifeDisplay>();
				_livesPlus = NewButton("LivesPlus", bar.transform).gameObject;
				NewImage("CoinsIcon", bar.transform, "Art/Sprites/UI/Coin");
				_coinsPlus = NewButton("CoinsPlus", bar.transform).gameObject;

				// The inventory tab's badges.
				Transform inventoryToggle = _tabToggles[InventoryTab].transform;
				// Three badges hang on the inventory tab's toggle, each with a count text starting
				// at "0".
				GameObject levelupBadge = Ui("LevelupBadge", inventoryToggle);
				NewText("Count", levelupBadge.transform, "0");
				levelupBadge.AddComponent<LevelupAvailableDisplay>();
				GameObject newBadge = Ui("NewBadge", inventoryToggle);
				SceneParts.Set(newBadge.AddComponent<NewAvailableDisplay>(), "_text", NewText("Count", newBadge.transform, "0"));
				GameObject combinedBadge = Ui("NewOrUpgradeBadge", inventoryToggle);
				SceneParts.Set(combinedBadge.AddComponent<NewUpgradeAvailableCombinedDisplay>(), "_text", NewText("Count", combinedBadge.transform, "0"));
			}

			/// <summary>
			/// The ads of the menu (free lives, the slot machine's free spin): AdManager takes the scene's event system at its Start
			/// and switches it off while an ad shows; its text tells what the ad gives.
			/// </summary>
			void BuildAdManager()
			{
				// The ad popup starts inactive under the canvas, while AdManager itself sits under
				// the managers root.
				GameObject popup = Ui("AdPopup", _canvasRoot.transform, false);
				Text text = NewText("Text", popup.transform, "");
				SceneParts.Set(SceneParts.Object("AdManager", _managersRoot.transform).AddComponent<AdManager>(),
					"_panel", popup,
					"_text", text);
			}

			void BuildHands()
			{
				// Both hands use the same sprite and start inactive.
				_hand = (RectTransform)NewImage("Hand", _canvasRoot.transform, "Art/Sprites/UI/Hand").transform;
				_hand.gameObject.SetActive(false);
				_handBottom = (RectTransform)NewImage("HandBottom", _canvasRoot.transform, "Art/Sprites/UI/Hand").transform;
				_handBottom.gameObject.SetActive(false);
			}

			void BuildTutorialManager()
			{
				// Nearly every value here was stored in a field by an earlier builder, so this
				// must follow them all. The home and inventory tab toggles also stand in as
				// "_mainMenuNavRunButton" and "_animalsButton".
				SceneParts.Set(_tutorialRoot.AddComponent<TutorialManager>(),
					"_slotmachineParent", _slotmachinePanel,
					"_boxesParent", _boxesParent,
					"_leftBox", _leftBox,
					"_startUnlockButton", _unlockButton,
					"_freeLifesButton", _freeLivesButton,
					"_slotmachineButton", _slotmachineButton,
					"_animalsLock", _animalsLock,
					"_animalsButton", _tabToggles[InventoryTab],
					"_animalsButtonsParent", _animalsButtonsParent,
					"_slotmachineBackButton", _slotmachineBackButton,
					"_mainMenuNavRunButton", _tabToggles[HomeTab],
					"_animalInfoPopupRunButton", _animalRunButton,
					"_animalsButtonMask", _animalsButtonMask,
					"_shopLock", _shopLock,
					"_shopButton", _tabToggles[ShopTab],
					"_shopScrollView", _shopScroll,
					"_coinsPlusParent", _coinsPlus,
					"_lifesPlusParent", _livesPlus,
					"_shopBoxesGroup", _shopBoxesGroup,
					"_diamondChestParent", _diamondChestParent,
					"_freeChestParent", _freeChestParent,
					"_freeChestUnlockButton", _freeBoxButton,
					"_powerupChestUnlockButton", _powerupBoxButton,
					"_animalLevelupButton", _animalLevelUpButton,
					"_powerupButtonsParent", _powerupButtonsParent,
					"_powerupLevelupButton", _powerupLevelUpButton,
					"_animalScrollView", _inventoryScroll,
					"_hand", _hand,
					"_handBottom", _handBottom);
			}

			void BuildFacebookHandler()
			{
				// Nine sprites, from "Npc0" to "Npc8".
				Sprite[] npcSprites = new Sprite[9];
				for (int i = 0; i < npcSprites.Length; i++)
				{
					npcSprites[i] = Art("Art/Sprites/Leaderboard/Npc" + i);
				}
				SceneParts.Set(_facebookRoot.AddComponent<FacebookHandler>(),
					"_facebookLoginButtons", new[] { _facebookLoginButton },
					"_leaderboardPanel", _leaderboardPanel,
					"_user", LeaderboardUserPrefab(),
					"_userAvatar", Art("Art/Sprites/Leaderboard/User"),
					"_facebookBenefitsPanel", _facebookBenefitsPanel,
					"_facebookBenefitsLoginButton", _facebookBenefitsLoginButton,
					"_facebookBenefitsBg", _facebookBenefitsBg,
					"_npcSprites", npcSprites);
			}

			GameObject LeaderboardUserPrefab()
			{
				// A template under the inactive _prefabsRoot; the avatar is passed as its
				// Transform.
				GameObject user = Ui("LeaderboardUser", _prefabsRoot.transform);
				Transform t = user.transform;
				SceneParts.Set(user.AddComponent<FBUsers>(),
					"_avatar", NewImage("Avatar", t, null).transform,
					"_score", NewText("Score", t, ""),
					"_name", NewText("Name", t, ""),
					"_placement", NewText("Placement", t, ""));
				return user;
			}

			/// <summary>
			/// The calls the scene's buttons make by themselves (persistent calls in Unity): they come before the ones the game's
			/// code adds, as Unity runs a UnityEvent's persistent calls first.
			/// </summary>
			void WireScene()
			{
				// The button and the FreeLifeButton come from BuildFreeLives.
				_freeLivesButton.onClick.AddListener(_freeLife.OnButtonClick);

				_slotmachineButton.GetComponent<Button>().onClick.AddListener(() => _slotmachinePanel.SetActive(true));
				_slotmachineBackButton.onClick.AddListener(() => _slotmachinePanel.SetActive(false));

				_settingsButton.onClick.AddListener(() => _settingsPanel.SetActive(true));
				// Listeners run in the order they were added, so the panel is shown before
				// MainMenuController's OnOpenSettings.
				_settingsButton.onClick.AddListener(_mainMenu.OnOpenSettings);

				// FacebookHandler.Instance is looked up at click time, not while wiring.
				_facebookLoginButton.GetComponent<Button>().onClick.AddListener(() => FacebookHandler.Instance.Login(false));

				// The top bar's plus buttons lead to the shop's coins and lives.
				_coinsPlus.GetComponent<Button>().onClick.AddListener(() => _tabToggles[ShopTab].isOn = true);
				// Switching to the shop tab comes before the scroll to the coin packs.
				_coinsPlus.GetComponent<Button>().onClick.AddListener(_shopScroller.ScrollToGold);
				_livesPlus.GetComponent<Button>().onClick.AddListener(() => _tabToggles[ShopTab].isOn = true);
				_livesPlus.GetComponent<Button>().onClick.AddListener(_shopScroller.ScrollToLifes);

				// An unlocked animal of the inventory becomes the animal the next level is played with and opens the animal popup
				// (its level-up acts on the selected animal); the popup's run button leads back to the home tab.
				foreach (Toggle animal in _animalsButtonsParent.GetComponentsInChildren<Toggle>(true))
				{
					// Parsed once per toggle into a local, so each listener keeps its own animal.
					// A name that is not an AnimalType would make Enum.Parse throw.
					AnimalType type = (AnimalType)Enum.Parse(typeof(AnimalType), animal.name);
					animal.onValueChanged.AddListener(on =>
					{
						// Only an animal at level 1 or more becomes selected and opens the popup.
						if (PlayerInventory.GetAnimalInfo(type).Level >= 1)
						{
							PlayerInventory.SelectedAnimalType = type;
							AnimalInfoPopup.Instance.Show();
						}
					});
				}
				// The popup's run button switches on the home tab's toggle.
				_animalRunButton.onClick.AddListener(() => _tabToggles[HomeTab].isOn = true);
			}

			// Small builders of UI objects.

			static GameObject Ui(string name, Transform parent, bool active = true)
			{
				return SceneParts.UiObject(name, parent, active);
			}

			/// <summary>
			/// With anchors from 0 to 1, a zero sizeDelta and a zero position, the object fills its
			/// parent exactly.
			/// </summary>
			static void Stretch(GameObject go)
			{
				RectTransform rect = (RectTransform)go.transform;
				rect.anchorMin = Vector2.zero;
				rect.anchorMax = Vector2.one;
				rect.sizeDelta = Vector2.zero;
				rect.anchoredPosition = Vector2.zero;
			}

			/// <summary>
			/// Resources.Load returns null when nothing is at the path, and the image is then left
			/// without a sprite.
			/// </summary>
			static Sprite Art(string path)
			{
				return Resources.Load<Sprite>(path);
			}

			static Text NewText(string name, Transform parent, string text)
			{
				Text label = Ui(name, parent).AddComponent<Text>();
				label.text = text;
				return label;
			}

			/// <summary>
			/// A null sprite path leaves the image with no sprite.
			/// </summary>
			static Image NewImage(string name, Transform parent, string sprite)
			{
				Image image = Ui(name, parent).AddComponent<Image>();
				if (sprite != null)
				{
					image.sprite = Art(sprite);
				}
				return image;
			}

			static Button NewButton(string name, Transform parent)
			{
				// The Image is the graphic that receives the button's pointer events;
				// PopupBackground later turns its raycastTarget off.
				GameObject go = Ui(name, parent);
				go.AddComponent<Image>();
				return go.AddComponent<Button>();
			}

			static Toggle NewToggle(string name, Transform parent, ToggleGroup group, bool isOn)
			{
				GameObject go = Ui(name, parent);
				go.AddComponent<Image>();
				Toggle toggle = go.AddComponent<Toggle>();
				// The group is set before isOn, and both are set before any listener is added, so
				// setting the start value calls no listener.
				toggle.group = group;
				toggle.isOn = isOn;
				return toggle;
			}

			/// <summary>A scroll view: the ScrollRect over the parent, its viewport and the content it moves.</summary>
			static ScrollRect NewScrollView(string name, Transform parent)
			{
				// The content is anchored to the top, full width and 2000 high. BuildMapTab
				// re-anchors its content to the bottom, and BuildLeaderboardTab hides and renames
				// it.
				GameObject go = Ui(name, parent);
				Stretch(go);
				GameObject viewport = Ui("Viewport", go.transform);
				Stretch(viewport);
				GameObject content = Ui("Content", viewport.transform);
				RectTransform rect = (RectTransform)content.transform;
				rect.anchorMin = new Vector2(0f, 1f);
				rect.anchorMax = Vector2.one;
				rect.pivot = new Vector2(0.5f, 1f);
				rect.sizeDelta = new Vector2(0f, 2000f);
				rect.anchoredPosition = Vector2.zero;
				ScrollRect scroll = go.AddComponent<ScrollRect>();
				scroll.content = rect;
				return scroll;
			}
		}
	}
}
