/*
 * Builds the level scene in code. Build creates most top-level objects inactive, fills in their
 * components' private fields through Set (pairs of field name and value, returning the component),
 * and activates all roots at the end in list order. That order is the order in which their Awake
 * methods run, and by then every reference is already in place. The helpers must run in a fixed
 * order because later ones look up what earlier ones made: PauseMenu and ResultsMenu take the
 * HUD's pause button, Ads finds the results menu's DoubleCoins button by path, and Tutorial finds
 * the PowerupUI and its button. The button names and several fields set here (popup windows, the
 * ad panel, the tutorial hands, the next-friend score) are what Commands finds and reads back for
 * its click command and its state line.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using _WildCity;
using _WildCity.Data;
using _WildCity.Map;
using _WildCity.Menu;
using _WildCity.PowerUp;
using _WildCity.Procedual;
using PathologicalGames;
using THUtils;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static WildCity.Play.SceneParts;
using Object = UnityEngine.Object;

namespace WildCity.Play
{
	/// <summary>
	/// The level scene "Ingame": the light and the camera, the player with its animal and markers, the managers of the
	/// level (MapManager builds the level in its Awake, so it wakes last), the canvas with the HUD and the menus, and
	/// the scene's event system and spawn pools.
	/// </summary>
	public static class IngameScene
	{
		/// <summary>The names of the buttons that the menus' handlers hang on.</summary>
		public const string PauseButton = "Pause";
		/// <summary>
		/// Each constant is the GameObject name NewButton gives a button, and so the NAME that
		/// Commands' click matches through FindPressable; renaming one changes what a script has to
		/// type.
		/// </summary>
		public const string ResumeButton = "Resume";
		public const string MenuButton = "Menu";
		public const string ContinueButton = "Continue";
		public const string DeclineButton = "Decline";
		public const string ResultsContinueButton = "ResultsContinue";
		public const string DoubleCoinsButton = "DoubleCoins";
		public const string PowerupButton = "Powerup";
		public const string DismissPowerupButton = "DismissPowerup";
		public const string PopupOkButton = "OK";
		public const string WatchAdButton = "WatchAd";
		public const string CloseAdButton = "CloseAd";

		/// <summary>The spawn pools of the level's objects.</summary>
		public static readonly string[] Pools = { "Graphics", "Objects", "Enemies", "Particles" };

		/// <summary>
		/// The call order below matters. Hud must run before PauseMenu, ResultsMenu and Tutorial,
		/// ResultsMenu before Ads, and PowerupUI before Tutorial. Every root except the bird is
		/// created inactive, so nothing wakes until the loop at the end.
		/// </summary>
		public static void Build()
		{
			// The pools are objects of the scene, before the others: when the scene is unloaded, the pooled enemies
			// leave the map while the map is still there.
			foreach (string pool in Pools)
			{
				// The indexer is read only for its effect; the pool it returns is discarded.
				_ = PoolManager.Pools[pool];
			}

			// The device's reminders, rescheduled when the game is paused: LocalNotificationsManager makes its object in the
			// scene where it is first asked for.
			_ = LocalNotificationsManager.Instance;

			// Only these roots are activated at the end. Objects built beneath them, such as the
			// HUD and the menus under the canvas, wake together with their root.
			List<GameObject> roots = new List<GameObject>();
			roots.Add(EventSystem());
			roots.Add(Light());
			roots.Add(MainCamera());
			GameObject player = Player();
			roots.Add(player);
			// The bird prefab is instantiated with no parent, so it is a root of its own.
			roots.Add(FromPrefab("Prefabs/Powerups/Bird", null));
			roots.Add(Managers());

			Canvas canvas = Canvas();
			roots.Add(canvas.gameObject);
			// The HUD's pause, coins and lives objects come back in HudParts for the builders that
			// wire into them.
			HudParts hud = Hud(canvas.transform);
			PowerupUI(canvas.transform);
			ContinueMenu(canvas.transform);
			PauseMenu(canvas.transform, hud.Pause);
			DeathMenu(canvas.transform);
			EndgameMenu(canvas.transform);
			// The results menu also gets the pause button so that it can refer to it.
			ResultsMenu(canvas.transform, hud.Pause);
			PopupManager(canvas.transform);
			Notifications(canvas.transform);
			// Ads looks up ResultsMenu/DoubleCoins under the canvas, so it only works after
			// ResultsMenu has built that button.
			Ads(canvas.transform);
			// The tutorial is a separate root added after the canvas, so it wakes after the HUD
			// and the menus it points at.
			roots.Add(Tutorial(canvas.transform, hud));

			// the level is built from all the above
			roots.Add(MapManager());

			// List order is wake order. The event system comes first and MapManager last, so the
			// player, the managers, the canvas and the tutorial are awake before MapManager's
			// Awake builds the level.
			foreach (GameObject root in roots)
			{
				root.SetActive(true);
			}
		}

		static GameObject EventSystem()
		{
			// The input module added here is the only one on the scene's event system.
			GameObject eventSystem = SceneParts.Object("EventSystem", null, false);
			eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
			eventSystem.AddComponent<CustomTouchInputModule>();
			return eventSystem;
		}

		static GameObject Light()
		{
			GameObject light = SceneParts.Object("Directional Light", null, false);
			// The light tilts 50 degrees downward and turns -30 degrees about the vertical axis.
			light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
			light.AddComponent<IngameLight>();
			return light;
		}

		static GameObject MainCamera()
		{
			GameObject camera = SceneParts.Object("Main Camera", null, false);
			// The MainCamera tag is what makes this camera Camera.main.
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioListener>();

			// looking down on the start of the level, from behind the player, as the controller will hold it
			const float pitch = 55f;
			const float distance = 21f;
			Quaternion rotation = Quaternion.Euler(pitch, 80f, 0f);
			camera.transform.rotation = rotation;
			// The camera is placed 21 units back along its own view direction, so it looks
			// straight at StartingPosition. At a 55 degree pitch that puts it about 17.2 units
			// above the start and about 12.0 units away horizontally, turned 80 degrees about the
			// vertical axis.
			camera.transform.position = _WildCity.Player.StartingPosition + rotation * (Vector3.back * distance);

			// The mobile and landscape fields each receive their own settings object with equal
			// values, so a change to one at run time does not touch the other.
			Set(camera.AddComponent<CameraController>(),
				"_verticalStartOffset", 1f,
				"_mobileCameraSettings", CameraSettings(distance),
				"_landscapeCameraSettings", CameraSettings(distance));
			return camera;
		}

		// CameraController's settings (a private nested class): rotation between the two street directions, the
		// horizontal follow and the scroll speed by how far the player is ahead of the camera.
		static object CameraSettings(float distance)
		{
			// The private class is found by its name string; if that name does not match, type is
			// null and CreateInstance throws.
			Type type = typeof(CameraController).GetNestedType("CameraControllerSettings", BindingFlags.NonPublic);
			// The field names, including AngelLeftUp and AngelRightUp, must match the nested class
			// exactly. In ScrollSpeedCurve the output is 0 at or below 0, 0.5 at 1, 5 at 4 and 15
			// at 10, so the scrolling speeds up sharply as that value grows.
			return Set(Activator.CreateInstance(type),
				"AngelLeftUp", 10f,
				"AngelRightUp", 80f,
				"RotLerp", 0.8f,
				"RotationEasingCurve", EaseInOut(1f, 1f),
				"HorizontalOffset", 2f,
				"HorizontalScrollWeight", 0.5f,
				"HorizontalScrollSpeedCurve", new AnimationCurve(new Keyframe(0f, 2f), new Keyframe(10f, 6f)),
				"MinimumSpeed", 0.5f,
				"ScrollPositionOffset", 3f,
				"ScrollSpeedCurve", new AnimationCurve(new Keyframe(-5f, 0f), new Keyframe(0f, 0f, 0f, 0.5f), new Keyframe(1f, 0.5f, 0.5f, 1.5f), new Keyframe(4f, 5f, 2f, 2f), new Keyframe(10f, 15f, 1.5f, 0f)),
				"CamDistance", distance);
		}

		static GameObject Player()
		{
			GameObject player = SceneParts.Object("Player", null, false);
			player.transform.position = _WildCity.Player.StartingPosition;
			// The Animator on the root is the one handed to the player as
			// _generalCharacterAnimator.
			Animator character = player.AddComponent<Animator>();

			Transform animalParent = SceneParts.Object("Animal", player.transform).transform;
			Transform powerupModelParent = SceneParts.Object("PowerupModel", player.transform).transform;
			// The powerup model sits 1.5 units above the player's origin.
			powerupModelParent.localPosition = new Vector3(0f, 1.5f, 0f);

			// the markers of the powerups travel with the player
			FromPrefab("Prefabs/Powerups/RescueRingMarker", player.transform);
			FromPrefab("Prefabs/Powerups/ShieldMarker", player.transform);
			FromPrefab("Prefabs/Powerups/DashMarker", player.transform);
			FromPrefab("Prefabs/Powerups/MagnetMarker", player.transform);

			// the helicopter that takes the player away when the camera catches up
			GameObject heli = SceneParts.Object("CamDeathHeli", player.transform, false);
			Animator heliAnimator = heli.AddComponent<Animator>();

			// a hop: forward over the jump time, up and down again
			const float jumpTime = 0.3f;
			const float height = 0.6f;
			// _upCurve is a parabola from 0 up to 0.6 at 0.15 s and back down to 0 at 0.3 s. Its
			// end tangents of plus and minus 4h/T (8 units per second here) are the slopes a
			// parabola has at those points. _forwardCurve runs from 0 to 1 over 0.3 s, starting
			// steep with slope 5 and ending flatter with slope about 1.67.
			Set(player.AddComponent<_WildCity.Player>(),
				"_movementDetectDistance", 0.5f,
				"_ignoreNextTapTime", 0.15f,
				"_restartLevelOnDie", true,
				"_upCurve", new AnimationCurve(new Keyframe(0f, 0f, 0f, 4f * height / jumpTime), new Keyframe(jumpTime / 2f, height, 0f, 0f), new Keyframe(jumpTime, 0f, -4f * height / jumpTime, 0f)),
				"_forwardCurve", new AnimationCurve(new Keyframe(0f, 0f, 0f, 1.5f / jumpTime), new Keyframe(jumpTime, 1f, 0.5f / jumpTime, 0f)),
				"_animalParent", animalParent,
				"_jumpSound", Resources.Load<AudioClip>("Art/Audio/Jump"),
				"_dieSound", Resources.Load<AudioClip>("Art/Audio/Die"),
				"_generalCharacterAnimator", character,
				"_powerupModelParent", powerupModelParent,
				"_camDeathHeli", heliAnimator);
			return player;
		}

		static GameObject Managers()
		{
			// All level managers are children of one inactive root, so they wake only when Build
			// activates LevelManagers.
			GameObject root = SceneParts.Object("LevelManagers", null, false);

			SceneParts.Object("ScoreManager", root.transform).AddComponent<ScoreManager>();

			Set(SceneParts.Object("PowerupManager", root.transform).AddComponent<PowerupManager>(),
				"_blinkCurve", Blink(2f, 4),
				"_powerupMaterial", Resources.Load<Material>("Art/Materials/Powerup"));

			// These particle prefabs play when a box is destroyed and when bananas or coins fly
			// out of it.
			CoinSpawner.BoxSpawningSettings boxSpawning = new CoinSpawner.BoxSpawningSettings
			{
				BoxDestroyParticlePrefab = Resources.Load<ParticleSystem>("Prefabs/Particles/BoxDestroy"),
				BananaFlyParticlePrefab = Resources.Load<ParticleSystem>("Prefabs/Particles/BananaFly"),
				CoinFlyParticlePrefab = Resources.Load<ParticleSystem>("Prefabs/Particles/CoinFly")
			};
			// Easy boxes keep BoxSettings' defaults. Hard boxes get a range of 2 to 5 bananas and
			// 1 to 3 coins.
			Set(SceneParts.Object("CoinSpawner", root.transform).AddComponent<CoinSpawner>(),
				"_coinPrefab", Resources.Load<GameObject>("Prefabs/Objects/Coin"),
				"_coinCollectSound", Resources.Load<AudioClip>("Art/Audio/Coin"),
				"_diamondPrefab", Resources.Load<GameObject>("Prefabs/Objects/Diamond"),
				"_diamondCollectSound", Resources.Load<AudioClip>("Art/Audio/Diamond"),
				"_boxPrefab", Resources.Load<GameObject>("Prefabs/Objects/Box"),
				"_boxCollectSound", Resources.Load<AudioClip>("Art/Audio/Box"),
				"_bananaPrefab", Resources.Load<GameObject>("Prefabs/Blockers/Banana"),
				"_easyBoxSettings", new CoinSpawner.BoxSettings(),
				"_hardBoxSettings", new CoinSpawner.BoxSettings { BananaAmount = new AdvancedInspector.RangeInt(2, 5), CoinAmount = new AdvancedInspector.RangeInt(1, 3) },
				"_boxSpawnSettings", boxSpawning);

			Set(SceneParts.Object("FriendScoreSpawner", root.transform).AddComponent<FriendScoreSpawner>(),
				"_friendScoreDisplayPrefab", Resources.Load<GameObject>("Prefabs/Objects/FriendScoreDisplay"),
				"_debugFriendPositions", new List<int>());

			Set(SceneParts.Object("GraphicsManager", root.transform).AddComponent<GraphicsManager>(),
				"_meshHolderPrefab", Resources.Load<GameObject>("Prefabs/Graphics/MeshHolder"),
				"_batchBlockHolderPrefab", Resources.Load<GraphicsBatchHolder>("Prefabs/Graphics/BatchBlockHolder"));

			GameObject particles = SceneParts.Object("IngameParticleManager", root.transform);
			GameObject diamondParticles = SceneParts.Object("DiamondCollect", particles.transform);
			// The diamond particle system is created on a child object, not loaded from a prefab.
			Set(particles.AddComponent<IngameParticleManager>(), "_diamondCollectParticle", diamondParticles.AddComponent<ParticleSystem>());
			return root;
		}

		static GameObject MapManager()
		{
			// MapManager is created inactive and added last to the roots, because it builds the
			// level in its Awake.
			GameObject map = SceneParts.Object("MapManager", null, false);
			map.AddComponent<MapManager>();
			return map;
		}

		static Canvas Canvas()
		{
			// The canvas starts inactive, so every HUD element and menu built under it wakes only
			// when Build activates it.
			GameObject canvas = UiObject("Canvas", null, false);
			return canvas.AddComponent<Canvas>();
		}

		/// <summary>
		/// This class carries the HUD objects that other builders need from Hud to PauseMenu,
		/// ResultsMenu and Tutorial.
		/// </summary>
		class HudParts
		{
			public GameObject Pause;
			public GameObject Coins;
			public GameObject Lifes;
		}

		static HudParts Hud(Transform canvas)
		{
			GameObject hud = UiObject("HUD", canvas);
			HudParts result = new HudParts();

			// the pause button opens the pause menu
			result.Pause = NewButton(PauseButton, hud.transform).gameObject;

			GameObject progress = UiObject("ProgressBar", hud.transform);
			// The progress bar gets ten indicators, Distance1 to Distance10, all created inactive.
			GameObject[] indicators = new GameObject[10];
			for (int i = 0; i < indicators.Length; i++)
			{
				indicators[i] = UiObject("Distance" + (i + 1), progress.transform, false);
				indicators[i].AddComponent<Image>();
			}
			Set(progress.AddComponent<ProgressBar>(), "_distanceIndicators", indicators, "_soundEffect", Resources.Load<AudioClip>("Art/Audio/Progress"));

			result.Coins = UiObject("Coins", hud.transform);
			UiObject("CoinsText", result.Coins.transform).AddComponent<Text>();
			result.Lifes = UiObject("Lifes", hud.transform);
			// LifeDisplay sits on the same object as the lives Text.
			UiObject("LifesText", result.Lifes.transform).AddComponent<Text>().gameObject.AddComponent<LifeDisplay>();

			GameObject friend = UiObject("NextFriend", hud.transform);
			// Commands.State reads the _score Text given here to print the next friend's missing
			// score.
			Set(friend.AddComponent<ShowNextFriend>(),
				"_avatar", UiObject("Avatar", friend.transform).AddComponent<Image>(),
				"_score", UiObject("Score", friend.transform).AddComponent<Text>());
			return result;
		}

		static void PowerupUI(Transform canvas)
		{
			GameObject ui = UiObject("PowerupUI", canvas);

			// the powerup button: pressed down it launches the powerup (an EventTrigger entry added by PowerupUI)
			GameObject button = UiObject(PowerupButton, ui.transform);
			THButton thButton = button.AddComponent<THButton>();
			button.AddComponent<EventTrigger>();
			button.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Art/Audio/PowerupUse");
			GameObject level = UiObject("Level", button.transform);
			// PowerupButton gets its icon, countdown image, level text and the THButton built just
			// above.
			Set(button.AddComponent<global::PowerupButton>(),
				"_icon", UiObject("Icon", button.transform).AddComponent<Image>(),
				"_countdownImage", UiObject("Countdown", button.transform).AddComponent<Image>(),
				"_button", thButton,
				"_levelText", UiObject("LevelText", level.transform).AddComponent<Text>(),
				"_levelParent", level);

			Button dismiss = NewButton(DismissPowerupButton, ui.transform);
			// The dismiss button exists from the start but is hidden.
			dismiss.gameObject.SetActive(false);
			GameObject dismissImage = UiObject("DismissImage", dismiss.transform);
			dismissImage.AddComponent<Image>();

			// The disabled overlay also starts inactive.
			GameObject disabled = UiObject("PowerupsDisabled", ui.transform, false);
			disabled.AddComponent<Image>();

			// PowerupUI gets the button, the time and step displays, the dismiss button and its
			// image, the disabled overlay, two scale animations and two assets. The start
			// animation overshoots to 1.1 at 0.6 s before settling at 1.
			Set(ui.AddComponent<_WildCity.Menu.PowerupUI>(),
				"_button", button.GetComponent<global::PowerupButton>(),
				"_timeLeftSlider", UiObject("TimeLeft", ui.transform).AddComponent<Image>(),
				"_timeLeftText", UiObject("TimeLeftText", ui.transform).AddComponent<Text>(),
				"_stepsToNextPowerupText", UiObject("StepsToNextPowerup", ui.transform).AddComponent<Text>(),
				"_dismissPowerupButton", dismiss,
				"_dismissPowerupButtonImage", dismissImage.GetComponent<RectTransform>(),
				"_powerupsDisabled", disabled,
				"_powerupButtonScaleAnim", EaseInOut(1f, 1f),
				"_startEnableScaleAnim", new AnimationCurve(new Keyframe(0f, 0f, 0f, 3f), new Keyframe(0.6f, 1.1f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f)),
				"_questionmarkSprite", Resources.Load<Sprite>("Art/UI/Questionmark"),
				"_powerupAvailable", Resources.Load<AudioClip>("Art/Audio/PowerupAvailable"));
		}

		// A menu: active in the scene so that it wakes (MenuBase hides it then), with a CanvasGroup.
		static GameObject Menu(string name, Transform canvas)
		{
			GameObject menu = UiObject(name, canvas);
			menu.AddComponent<CanvasGroup>();
			return menu;
		}

		static void ContinueMenu(Transform canvas)
		{
			GameObject menu = Menu("ContinueMenu", canvas);
			ContinueMenu continueMenu = menu.AddComponent<ContinueMenu>();
			// The menu's click handlers are added as listeners on the two buttons.
			NewButton(ContinueButton, menu.transform).onClick.AddListener(continueMenu.OnContinueClick);
			NewButton(DeclineButton, menu.transform).onClick.AddListener(continueMenu.OnDeclineClick);
		}

		static void PauseMenu(Transform canvas, GameObject pauseButton)
		{
			GameObject menu = Menu("PauseMenu", canvas);
			Button menuButton = NewButton(MenuButton, menu.transform);
			MenuLoadScene loadScene = menuButton.gameObject.AddComponent<MenuLoadScene>();
			// The Menu button loads the scene named "Menu" through a MenuLoadScene on the same
			// object.
			menuButton.onClick.AddListener(() => loadScene.LoadScene("Menu"));
			PauseMenu pauseMenu = Set(menu.AddComponent<PauseMenu>(), "_menuButton", menuButton.gameObject);
			NewButton(ResumeButton, menu.transform).onClick.AddListener(pauseMenu.Hide);
			// The HUD pause button opens this menu and Resume closes it.
			pauseButton.GetComponent<Button>().onClick.AddListener(pauseMenu.Show);
		}

		static void DeathMenu(Transform canvas)
		{
			GameObject menu = Menu("DeathMenu", canvas);
			menu.AddComponent<DeathMenu>();
			GameObject hint = UiObject("Hint", menu.transform);
			// The hint's Text is on the same object as ShowHints.
			Set(hint.AddComponent<ShowHints>(), "_text", hint.AddComponent<Text>());
		}

		static void EndgameMenu(Transform canvas)
		{
			GameObject menu = Menu("EndgameMenu", canvas);
			menu.AddComponent<EndgameMenu>();
		}

		static void ResultsMenu(Transform canvas, GameObject pauseButton)
		{
			GameObject menu = Menu("ResultsMenu", canvas);
			Transform t = menu.transform;

			GameObject starsHolder = UiObject("Stars", t);
			// The menu gets three star images, Star1 to Star3, under one holder.
			GameObject[] stars = new GameObject[3];
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i] = UiObject("Star" + (i + 1), starsHolder.transform);
				stars[i].AddComponent<Image>();
			}

			GameObject timeParent = UiObject("Time", t);
			GameObject coinsParent = UiObject("Coins", t);
			GameObject wonTextHolder = UiObject("Won", t);
			GameObject lostTextHolder = UiObject("Lost", t);
			GameObject tiredTextHolder = UiObject("AnimalTired", t);
			GameObject tiredInfoBox = UiObject("AnimalTiredInfo", t);
			GameObject hintBox = UiObject("HintBox", t);

			// the box the level gave (if any)
			GameObject rewardBoxParent = UiObject("RewardBox", t);
			rewardBoxParent.AddComponent<CanvasGroup>();

			// the way on: the continue button shows the box won (if any) and leads to the menu
			Button continueButton = NewButton(ResultsContinueButton, t);
			// The continue button's own Image serves as the reward box image.
			Image rewardBoxImage = continueButton.GetComponent<Image>();

			// double coins for an ad (wired to the ad manager's popup)
			Button doubleCoins = NewButton(DoubleCoinsButton, t);
			// The DoubleCoins button gets its click listener later, in Ads.
			doubleCoins.gameObject.AddComponent<CanvasGroup>();

			GameObject progress = UiObject("Progress", t);
			GameObject stepsText = UiObject("StepsText", progress.transform);
			stepsText.AddComponent<Text>();
			GameObject newHighscoreText = UiObject("NewHighscore", progress.transform);
			newHighscoreText.AddComponent<Text>();
			// The background is placed under the canvas, not inside the menu, and starts inactive.
			GameObject background = UiObject("ResultsBackground", canvas, false);
			background.AddComponent<Image>();

			Set(menu.AddComponent<global::ResultsMenu>(),
				"_starsHolder", starsHolder,
				"_stars", stars,
				"_timeText", UiObject("TimeText", timeParent.transform).AddComponent<Text>(),
				"_timeParent", timeParent,
				"_coinsText", UiObject("CoinsText", coinsParent.transform).AddComponent<Text>(),
				"_coinsParent", coinsParent,
				"_wonTextHolder", wonTextHolder,
				"_wonText", UiObject("WonText", wonTextHolder.transform).AddComponent<Text>(),
				"_lostTextHolder", lostTextHolder,
				"_animalTiredTextHolder", tiredTextHolder,
				"_animalTiredInfoBox", tiredInfoBox,
				"_hintBox", hintBox,
				"_rewardBoxParent", rewardBoxParent,
				"_rewardBoxImage", rewardBoxImage,
				"_rewardBoxNameText", UiObject("RewardBoxName", rewardBoxParent.transform).AddComponent<Text>(),
				"_pauseButton", pauseButton,
				"_showAdButton", doubleCoins.gameObject,
				"_scoreText", UiObject("ScoreText", progress.transform).AddComponent<Text>(),
				"_scoreBarSteps", UiObject("ScoreBarSteps", progress.transform).AddComponent<Image>(),
				"_scoreBarHighscore", UiObject("ScoreBarHighscore", progress.transform).AddComponent<Image>(),
				"_stepsText", stepsText,
				"_newHighscoreText", newHighscoreText,
				"_resultsBG", background,
				"_continueButtonText", UiObject("ContinueText", continueButton.transform).AddComponent<Text>(),
				"_levelText", UiObject("LevelText", t).AddComponent<Text>(),
				"_animalImage", UiObject("AnimalImage", t).AddComponent<Image>(),
				"_levelWonSound", Resources.Load<AudioClip>("Art/Audio/LevelWon"));
		}

		static void PopupManager(Transform canvas)
		{
			GameObject popups = UiObject("PopupManager", canvas);

			// The popup window starts inactive. Commands.MenusShown lists "Popup" while
			// _popupWindowObject is active and "PassivePopup" while _passiveWindowObject is
			// active.
			GameObject window = UiObject("PopupWindow", popups.transform, false);
			window.AddComponent<Animator>();
			// The popup gets two icon slots.
			Image[] icons = { UiObject("Icon1", window.transform).AddComponent<Image>(), UiObject("Icon2", window.transform).AddComponent<Image>() };

			GameObject passive = UiObject("PassiveWindow", popups.transform, false);
			passive.AddComponent<Animator>();

			Set(popups.AddComponent<_WildCity.UI.PopupManager>(),
				"_popupWindowObject", window,
				"_popupText", UiObject("PopupText", window.transform).AddComponent<Text>(),
				"_icons", icons,
				"_okButton", NewButton(PopupOkButton, window.transform),
				"_passiveWindowObject", passive,
				"_passiveWindowText", UiObject("PassiveText", passive.transform).AddComponent<Text>());
		}

		static void Notifications(Transform canvas)
		{
			GameObject notifications = UiObject("NotificationsManager", canvas);
			GameObject text = UiObject("Notification", notifications.transform);
			UiObject("NotificationText", text.transform).AddComponent<Text>();
			// The notification's Animator and its Text child are the ones Commands reads for the
			// "Notification(...)" entry.
			Set(notifications.AddComponent<NotificationsManager>(), "_textAnimator", text.AddComponent<Animator>());
		}

		// The ad manager and its popup: the text tells what the ad gives, watching it shows the ad.
		static void Ads(Transform canvas)
		{
			GameObject ads = UiObject("AdManager", canvas);
			GameObject popup = UiObject("AdPopup", ads.transform, false);
			// Because the popup is stored in _panel, Commands.MenusShown lists "AdManager" while
			// the popup is active.
			AdManager adManager = Set(ads.AddComponent<AdManager>(),
				"_panel", popup,
				"_text", UiObject("AdText", popup.transform).AddComponent<Text>());
			Button watch = NewButton(WatchAdButton, popup.transform);
			watch.onClick.AddListener(adManager.ShowAd);
			// Listeners run in the order they were added, so the ad is requested before the popup
			// hides.
			watch.onClick.AddListener(() => popup.SetActive(false));
			NewButton(CloseAdButton, popup.transform).onClick.AddListener(() => popup.SetActive(false));

			// Transform.Find also reaches inactive children, so this lookup works while the canvas
			// is still inactive.
			canvas.Find("ResultsMenu/" + DoubleCoinsButton).GetComponent<Button>().onClick.AddListener(adManager.ShowAdPopup);
		}

		// TutorialManager in its in-game mode: the tap and swipe hints, the powerup tutorials and their sections.
		static GameObject Tutorial(Transform canvas, HudParts hud)
		{
			GameObject tutorial = SceneParts.Object("TutorialManager", null, false);

			// The true argument includes inactive objects, which matters because the canvas is not
			// active yet.
			PowerupUI powerupUI = canvas.GetComponentInChildren<PowerupUI>(true);
			Transform powerupButton = powerupUI.transform.Find(PowerupButton);
			// The mask is created inactive under the PowerupUI.
			GameObject mask = UiObject("PowerupButtonMask", powerupUI.transform, false);
			mask.AddComponent<Image>();
			// Both hands start inactive under the canvas. Commands.TutorialShown lists each active
			// one as Hand: followed by its parent's name.
			RectTransform hand = UiObject("TutorialHand", canvas, false).GetComponent<RectTransform>();
			RectTransform handBottom = UiObject("TutorialHandBottom", canvas, false).GetComponent<RectTransform>();

			Section traffic = Resources.Load<Section>("Tutorial/TrafficTutorial");
			// _mode is a private nested enum, so the value "Ingame" is parsed from its name.
			TutorialManager manager = Set(tutorial.AddComponent<TutorialManager>(),
				"_mode", Enum.Parse(typeof(TutorialManager).GetNestedType("TutorialManagerMode", BindingFlags.NonPublic), "Ingame"),
				"_blockerTutorialSection", Resources.Load<Section>("Tutorial/BlockerTutorial"),
				"_powerupButton", powerupButton.GetComponent<THButton>(),
				"_powerupButtonMask", mask,
				"_rescueRingTapPrefab", Resources.Load<GameObject>("Prefabs/UI/RescueRingTap"),
				"_tapTutorialInLevel", 1,
				"_tapTutorialPrefab", Resources.Load<GameObject>("Prefabs/UI/TapTutorial"),
				"_showTapReminderAfterSeconds", 5,
				"_swipeTutorialInLevel", 2,
				"_swipeTutorialPrefab", Resources.Load<GameObject>("Prefabs/UI/SwipeTutorial"),
				"_pauseMenuButton", new[] { hud.Pause },
				"_coinsParent", hud.Coins,
				"_coinSprite", Resources.Load<Sprite>("Art/UI/Coin"),
				"_lifesParent", hud.Lifes,
				"_lifesSprite", Resources.Load<Sprite>("Art/UI/Life"),
				"_doubleCoinTextKey", "Ad.DoubleCoins",
				"_normalSnapshot", Resources.Load<AudioMixerSnapshot>("Art/Audio/Mixer/Normal"),
				"_durnigTutorialSnapshot", Resources.Load<AudioMixerSnapshot>("Art/Audio/Mixer/Tutorial"),
				"_hand", hand,
				"_handBottom", handBottom,
				"_pauseButton", hud.Pause);

			// the section that teaches each powerup: the dash goes through blockers, the ones against traffic meet traffic
			object mapping = Get(manager, "_powerupSectionMapping");
			// The mapping is only known as object here, so its Add method is found and invoked by
			// reflection, one call per powerup type.
			MethodInfo add = mapping.GetType().GetMethod("Add");
			// Dash uses the same blocker section as _blockerTutorialSection.
			add.Invoke(mapping, new object[] { PowerupType.Dash, Resources.Load<Section>("Tutorial/BlockerTutorial") });
			add.Invoke(mapping, new object[] { PowerupType.BirdCall, Resources.Load<Section>("Tutorial/BirdCallTutorial") });
			add.Invoke(mapping, new object[] { PowerupType.CoinMagnet, Resources.Load<Section>("Tutorial/CoinMagnetTutorial") });
			add.Invoke(mapping, new object[] { PowerupType.RescueRing, Resources.Load<Section>("Tutorial/RescueRingTutorial") });
			// These five types share the one traffic section loaded above.
			foreach (PowerupType type in new[] { PowerupType.Shield, PowerupType.Invincibility, PowerupType.PowerShot, PowerupType.SlowMotion, PowerupType.HordeCall })
			{
				add.Invoke(mapping, new object[] { type, traffic });
			}

			return tutorial;
		}

		static GameObject FromPrefab(string path, Transform parent)
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			// With a parent, worldPositionStays is false, so the prefab's local position and
			// rotation are kept relative to that parent.
			GameObject instance = parent == null ? Object.Instantiate(prefab) : Object.Instantiate(prefab, parent, false);
			// The "(Clone)" suffix is dropped, so these objects keep the prefab's plain name.
			instance.name = prefab.name;
			return instance;
		}

		static Button NewButton(string name, Transform parent)
		{
			GameObject button = UiObject(name, parent);
			// Each button gets an Image so that it has a graphic.
			button.AddComponent<Image>();
			return button.AddComponent<Button>();
		}

		// 0 to 1 over the duration, slow at both ends.
		static AnimationCurve EaseInOut(float duration, float value)
		{
			// With zero tangents at both keys, the curve is flat at each end. Blink and EaseInOut
			// are the two curve helpers used in this file.
			return new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(duration, value, 0f, 0f));
		}

		// Between 0 and 1 the given number of times over the duration, ending at 1.
		static AnimationCurve Blink(float duration, int blinks)
		{
			List<Keyframe> keys = new List<Keyframe>();
			// For Blink(2, 4), used for the powerup blink, the step is 2 / 8 = 0.25.
			float step = duration / (blinks * 2);
			for (int i = 0; i <= blinks * 2; i++)
			{
				// Values alternate 0 and 1 at 0, 0.25, ..., 1.75, and the last key at 2 is forced
				// to 1. So the curve ends at 1, and the keys at 1.75 and 2 are both 1.
				keys.Add(new Keyframe(i * step, i % 2 == 1 || i == blinks * 2 ? 1f : 0f));
			}
			return new AnimationCurve(keys.ToArray());
		}
	}
}
