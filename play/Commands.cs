using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using _WildCity;
using _WildCity.Map;
using _WildCity.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace WildCity.Play
{
	/// <summary>
	/// The typed commands (tap | swipe left|right|up|down [NAME] | wait SECONDS | click NAME | slide NAME VALUE | state | quit), what each one
	/// plays on the host, and the state line printed after each.
	/// </summary>
	public static class Commands
	{
		public const string Usage = "commands: tap | swipe left|right|up|down [NAME] | wait SECONDS | click NAME | slide NAME VALUE | state | quit";

		/// <summary>
		/// A tap, a swipe or a click runs the frames of its gesture (Host: four frames for a tap or a press, six for a
		/// swipe), then the game runs on for this long (unscaled seconds), so that a hop lands and its tile counts
		/// before the state is read.
		/// </summary>
		public const float SettleSeconds = 0.5f;

		/// <summary>At start-up: the cloud save loads and the first scene it leads to is built and started.</summary>
		public const float StartSeconds = 0.5f;

		static Player _player;
		static string _playerState;

		/// <summary>Runs one command line; false when it was "quit".</summary>
		public static bool Run(string line, out string message)
		{
			message = null;
			Watch();
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			string command = words.Length > 0 ? words[0].ToLowerInvariant() : string.Empty;
			string argument = words.Length > 1 ? words[1] : null;
			switch (command)
			{
				case "tap":
					Host.Tap();
					Settle();
					break;
				case "swipe":
					Vector2? direction = Direction(argument);
					GameObject from = words.Length > 2 ? Find(words[2], go => go.transform is RectTransform) : null;
					if (direction == null || (words.Length > 2 && from == null))
					{
						message = direction == null ? "swipe left|right|up|down [NAME]" : "no active UI object named " + words[2];
						break;
					}
					Host.Swipe(direction.Value, from);
					Settle();
					break;
				case "wait":
					float seconds;
					if (argument == null || !float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
					{
						message = "wait SECONDS";
						break;
					}
					Host.Wait(seconds);
					break;
				case "click":
					string name = argument == null ? null : line.Trim().Substring(words[0].Length).Trim();
					GameObject target = name == null ? null : FindPressable(name);
					if (target == null)
					{
						message = name == null ? "click NAME" : "no active button or toggle named " + name;
						break;
					}
					if (!target.GetComponent<Selectable>().IsInteractable())
					{
						message = name + " can't be pressed now";
					}
					Host.Press(target);
					Settle();
					break;
				case "slide":
					// as a finger moves the slider's handle: its value changes
					GameObject slider = argument == null ? null : Find(argument, go => go.GetComponent<Slider>() != null);
					float value;
					if (slider == null || words.Length < 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					{
						message = slider == null && argument != null ? "no active slider named " + argument : "slide NAME VALUE";
						break;
					}
					slider.GetComponent<Slider>().value = value;
					Settle();
					break;
				case "state":
					break;
				case "quit":
					Close();
					// the last state line: what the paused and closed game has kept and scheduled
					message = State();
					return false;
				default:
					message = Usage;
					break;
			}
			Watch();
			return true;
		}

		/// <summary>The player closes the app: it goes to the background (paused), then quits.</summary>
		public static void Close()
		{
			Host.Pause(true);
			Host.Quit();
		}

		static void Settle()
		{
			Host.Wait(SettleSeconds);
		}

		static Vector2? Direction(string name)
		{
			switch (name == null ? null : name.ToLowerInvariant())
			{
				case "left":
					return Vector2.left;
				case "right":
					return Vector2.right;
				case "up":
					return Vector2.up;
				case "down":
					return Vector2.down;
			}
			return null;
		}

		/// <summary>
		/// The active button or toggle whose GameObject has this name; else one that the menu's code made at run time
		/// (the level map's buttons, the language toggles: <see cref="MenuScene.Find"/>).
		/// </summary>
		public static GameObject FindPressable(string name)
		{
			return Find(name, go => go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null);
		}

		/// <summary>The active GameObject of this name and kind, as <see cref="FindPressable"/> finds it.</summary>
		static GameObject Find(string name, Func<GameObject, bool> kind)
		{
			foreach (GameObject go in Host.SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy && kind(go))
				{
					return go;
				}
			}
			return MenuScene.Find(name);
		}

		// Follows the level's player: alive, dead once the game reports the death, alive again when revived, won.
		static void Watch()
		{
			Player player = Player.Instance;
			if (player == null || ReferenceEquals(player, _player))
			{
				return;
			}
			_player = player;
			_playerState = "alive";
			player.Died += () => _playerState = "dead";
			player.Revived += teleported => _playerState = "alive";
			player.WonLevel += () => _playerState = "won";
		}

		/// <summary>
		/// scene, the player's tile, the level's score, coins and diamonds (outside a level: the wallet's coins),
		/// the lives, the player's state and the menus shown.
		/// </summary>
		public static string State()
		{
			Watch();
			StringBuilder line = new StringBuilder();
			line.Append("scene=").Append(SceneManager.GetActiveScene().name);

			Player player = Player.Instance;
			if (player != null)
			{
				Point tile = MapManager.GetMapPos(player.transform);
				line.Append(" tile=(").Append(tile.X).Append(',').Append(tile.Y).Append(')');
			}
			else
			{
				line.Append(" tile=-");
			}

			ScoreManager score = ScoreManager.Instance;
			if (score != null)
			{
				line.Append(" score=").Append(score.ScoreLevel);
				line.Append(" coins=").Append(score.CoinCount);
				line.Append(" diamonds=").Append(score.DiamondCount);
			}
			else
			{
				line.Append(" score=- coins=").Append(PlayerInventory.Coins).Append(" diamonds=-");
			}
			line.Append(" lives=").Append(PlayerInventory.Lifes);
			line.Append(" player=").Append(player != null ? _playerState : "-");
			if (_WildCity.PowerUp.PowerupManager.Instance != null)
			{
				line.Append(" powerup=").Append(Powerup(_WildCity.PowerUp.PowerupManager.Instance));
			}
			line.Append(" menus=[").Append(string.Join(",", MenusShown())).Append(']');
			line.Append(" tutorial=[").Append(string.Join(",", TutorialShown())).Append(']');
			if (LevelSelectionMenu.Instance != null)
			{
				line.Append(" level=").Append(LevelSelectionMenu.LevelNumber + 1);
			}
			if (PlayerInventory.HasLoaded)
			{
				line.Append(' ').Append(Inventory());
			}
			if (UnityEngine.Object.FindObjectOfType<_WildCity.Rewards.RewardBoxButton>() != null)
			{
				line.Append(' ').Append(Boxes());
			}
			SettingsFriendsAndReminders(line);
			return line.ToString();
		}

		/// <summary>
		/// While the settings panel shows: the settings as kept and applied (quality, sound effects, music, master volume,
		/// language, notifications, shadows); on the leaderboard tab: the leaderboard in its order; in a level: the next
		/// friend to beat with the score still missing, and the friends' marks shown on the street; the reminders scheduled
		/// on the device (id:minutes from now).
		/// </summary>
		static void SettingsFriendsAndReminders(StringBuilder line)
		{
			GameSettings settings = GameSettings.Instance;
			if (settings != null && UnityEngine.Object.FindObjectOfType<_WildCity.Scripts.UI.ButtonControllers.QualitySettingsButton>() != null)
			{
				line.Append(" settings=[quality:").Append(QualityManager.CurrentQualityLevel)
					.Append(",sound:").Append(OnOff(settings.SFXEnabled))
					.Append(",music:").Append(OnOff(settings.MusicEnabled))
					.Append(",volume:").Append(AudioListener.volume.ToString("0.##", CultureInfo.InvariantCulture))
					.Append(",language:").Append(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
					.Append(",notifications:").Append(OnOff(settings.AllowNotifications))
					.Append(",shadows:").Append(OnOff(settings.ShadowEnabled)).Append(']');
			}
			// the leaderboard is the main menu's fifth tab
			MainMenuController menu = MainMenuController.Instance;
			if (menu != null && menu.CurrentTabIndex == 4 && FacebookHandler.Instance != null && FacebookHandler.Instance.Friends != null)
			{
				List<string> board = new List<string>();
				foreach (KeyValuePair<Friend, uint> friend in FacebookHandler.Instance.Friends)
				{
					board.Add(friend.Key.Name + ":" + friend.Value);
				}
				line.Append(" leaderboard=[").Append(string.Join(",", board)).Append(']');
			}
			ShowNextFriend next = UnityEngine.Object.FindObjectOfType<ShowNextFriend>();
			Friend nextFriend = next == null ? null : SceneParts.Get(next, "_nextFriend") as Friend;
			if (nextFriend != null)
			{
				line.Append(" next=").Append(nextFriend.Name).Append(':').Append(((Text)SceneParts.Get(next, "_score")).text);
			}
			List<string> marks = new List<string>();
			foreach (FriendScoreDisplayIngame mark in UnityEngine.Object.FindObjectsOfType<FriendScoreDisplayIngame>())
			{
				marks.Add(((Text)SceneParts.Get(mark, "_score")).text);
			}
			if (marks.Count > 0)
			{
				line.Append(" marks=[").Append(string.Join(",", marks)).Append(']');
			}
			UTNotifications.Manager device = UnityEngine.Object.FindObjectOfType<UTNotifications.Manager>();
			if (device != null && device.Scheduled.Count > 0)
			{
				List<string> reminders = new List<string>();
				foreach (UTNotifications.ScheduledNotification reminder in device.Scheduled)
				{
					reminders.Add(reminder.Id + ":" + (int)Math.Round((reminder.Time - DateTime.Now).TotalMinutes));
				}
				line.Append(" reminders=[").Append(string.Join(",", reminders)).Append(']');
			}
		}

		static string OnOff(bool on)
		{
			return on ? "on" : "off";
		}

		/// <summary>
		/// In the menu: the reward box slots (the box's type and how far it is unlocked: locked, the seconds left, ready; "-" for
		/// an empty slot), the box that opens by itself, and while a box opens, the item its display shows (name, amount and, for
		/// cards, the cards held against those the next level needs).
		/// </summary>
		static string Boxes()
		{
			_WildCity.Rewards.RewardBoxesInventory inventory = _WildCity.Rewards.RewardBoxesInventory.Instance;
			List<string> slots = new List<string>();
			foreach (_WildCity.Rewards.RewardBox box in inventory.RewardBoxes)
			{
				float left = box.TimeRemaining;
				slots.Add(box.IsEmptyBox ? "-" : box.BoxType + ":" + (left <= 0f ? "ready" : box.IsUnlocking ? Math.Ceiling(left) + "s" : "locked"));
			}
			string boxes = "boxes=[" + string.Join(",", slots) + "]";
			if (inventory.AutoOpenRewardBoxInMenu != null && !inventory.AutoOpenRewardBoxInMenu.IsEmptyBox)
			{
				boxes += " autobox=" + inventory.AutoOpenRewardBoxInMenu.BoxType;
			}
			RewardBoxOpenDisplay display = THUtils.Singleton<RewardBoxOpenDisplay>.Instance;
			if (display != null && display.gameObject.activeInHierarchy)
			{
				string shown = ((Text)SceneParts.Get(display, "_nameText")).text + " " + ((Text)SceneParts.Get(display, "_amountText")).text;
				GameObject cards = ((Text)SceneParts.Get(display, "_itemCurrentTotalAmountText")).gameObject;
				boxes += " opening=[" + shown + (cards.activeInHierarchy ? " cards " + cards.GetComponent<Text>().text : "") + "]";
			}
			return boxes;
		}

		/// <summary>
		/// The selected animal with its stamina ("asleep" while it cools down) and the level of each unlocked animal and powerup.
		/// </summary>
		static string Inventory()
		{
			PlayerInventory.AnimalLevelInfo selected = PlayerInventory.SelectedAnimalInfo;
			List<string> items = new List<string>();
			foreach (_WildCity.Data.AnimalType animal in PlayerInventory.AllAnimalTypes)
			{
				if (PlayerInventory.GetAnimalInfo(animal).Level > 0)
				{
					items.Add(animal + ":" + PlayerInventory.GetAnimalInfo(animal).Level);
				}
			}
			foreach (_WildCity.Data.PowerupType powerup in PlayerInventory.AllPowerupTypes)
			{
				if (PlayerInventory.GetPowerupInfo(powerup).Level > 0)
				{
					items.Add(powerup + ":" + PlayerInventory.GetPowerupInfo(powerup).Level);
				}
			}
			return "animal=" + PlayerInventory.SelectedAnimalType + " stamina=" + selected.Stamina
				+ (selected.StaminaCooldownFinishTime > DateTime.Now ? "(asleep)" : "")
				+ " items=[" + string.Join(",", items) + "]";
		}

		/// <summary>
		/// In a level: the powerup running with its seconds left (as its button shows them), else the next one once it is
		/// charged, the steps it still needs, or off while the selected animal rests; and the time scale when it is not 1
		/// (slow motion, a pause).
		/// </summary>
		static string Powerup(_WildCity.PowerUp.PowerupManager powerups)
		{
			string state;
			if (powerups.ActivePowerup != null)
			{
				float timeLeft = powerups.ActivePowerup.TimeLeft;
				state = powerups.ActivePowerup.Type + ":active"
					+ (timeLeft > 0f ? "(" + timeLeft.ToString("0.0", CultureInfo.InvariantCulture) + "s)" : string.Empty);
			}
			else if (!powerups.PowerupsEnabled)
			{
				state = "off";
			}
			else if (powerups.StepsToNextPowerup > 0)
			{
				state = "charging(" + powerups.StepsToNextPowerup + ")";
			}
			else
			{
				state = powerups.NextPowerup + ":ready";
			}
			if (Time.timeScale != 1f)
			{
				state += " timescale=" + Time.timeScale.ToString("0.00", CultureInfo.InvariantCulture);
			}
			return state;
		}

		/// <summary>
		/// The menus shown: the main menu's current tab, the game's menus (MenuBase) that are active, the popups whose panel
		/// is active (the play-anyway popup with its text), the windows of the PopupManager and the notification shown.
		/// </summary>
		public static List<string> MenusShown()
		{
			List<string> menus = new List<string>();
			if (MainMenuController.Instance != null)
			{
				menus.Add(MainMenuController.Instance.GetTab(MainMenuController.Instance.CurrentTabIndex).name);
			}
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				{
					if (IsMenu(behaviour.GetType()))
					{
						menus.Add(behaviour.GetType().Name);
					}
				}
			}
			foreach (GameObject go in Host.SceneObjects())
			{
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				{
					if (behaviour is PopupManager)
					{
						AddIfShown(menus, behaviour, "_popupWindowObject", "Popup");
						AddIfShown(menus, behaviour, "_passiveWindowObject", "PassivePopup");
					}
					else if (behaviour is PlayAnywayPopup)
					{
						// with the reminder it gives
						AddIfShown(menus, behaviour, "_panel", "PlayAnywayPopup(" + ((Text)SceneParts.Get(behaviour, "_text")).text + ")");
					}
					else if (behaviour is NotificationsManager)
					{
						Animator notification = (Animator)SceneParts.Get(behaviour, "_activeAnimator");
						if (notification != null)
						{
							menus.Add("Notification(" + notification.GetComponentInChildren<Text>().text + ")");
						}
					}
					else if (!IsMenu(behaviour.GetType()))
					{
						AddIfShown(menus, behaviour, "_panel", behaviour.GetType().Name);
						AddIfShown(menus, behaviour, "_displayParent", behaviour.GetType().Name);
					}
				}
			}
			return menus;
		}

		/// <summary>
		/// The tutorial shown: the hints that wait for the player's move (TapTutorial, SwipeTutorial, RescueRingTap), the
		/// powerup overlay with its powerup and the pointer hand with the button it points at.
		/// </summary>
		public static List<string> TutorialShown()
		{
			List<string> shown = new List<string>();
			TutorialManager tutorial = TutorialManager.Instance;
			if (tutorial == null)
			{
				return shown;
			}
			foreach (string field in new[] { "_tapTutorialPrefab", "_swipeTutorialPrefab", "_rescueRingTapPrefab" })
			{
				GameObject prefab = SceneParts.Get(tutorial, field) as GameObject;
				foreach (GameObject go in Host.SceneObjects())
				{
					if (prefab != null && go.activeInHierarchy && go.name == prefab.name + "(Clone)")
					{
						shown.Add(prefab.name);
					}
				}
			}
			if (tutorial.ShowingPowerupTutorial)
			{
				shown.Add("PowerupOverlay:" + tutorial.PowerupTutorialActive);
			}
			foreach (string field in new[] { "_hand", "_handBottom" })
			{
				RectTransform hand = SceneParts.Get(tutorial, field) as RectTransform;
				if (hand != null && hand.gameObject.activeInHierarchy)
				{
					shown.Add("Hand:" + (hand.parent != null ? hand.parent.name : "-"));
				}
			}
			return shown;
		}

		static bool IsMenu(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(_WildCity.Menu.MenuBase<>))
				{
					return true;
				}
			}
			return false;
		}

		static void AddIfShown(List<string> menus, MonoBehaviour behaviour, string field, string name)
		{
			System.Reflection.FieldInfo info = null;
			for (Type t = behaviour.GetType(); t != null && info == null; t = t.BaseType)
			{
				info = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
			}
			GameObject panel = info == null ? null : info.GetValue(behaviour) as GameObject;
			if (panel != null && panel.activeInHierarchy)
			{
				menus.Add(name);
			}
		}
	}
}
