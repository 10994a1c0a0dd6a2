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
	/// The typed commands (tap | swipe left|right|down | wait SECONDS | click NAME | state | quit), what each one
	/// plays on the host, and the state line printed after each.
	/// </summary>
	public static class Commands
	{
		public const string Usage = "commands: tap | swipe left|right|down | wait SECONDS | click NAME | state | quit";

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
					if (direction == null)
					{
						message = "swipe left|right|down";
						break;
					}
					Host.Swipe(direction.Value);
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
					Host.Press(target);
					Settle();
					break;
				case "state":
					break;
				case "quit":
					Close();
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
			foreach (GameObject go in Host.SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy && (go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null))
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
			line.Append(" menus=[").Append(string.Join(",", MenusShown())).Append(']');
			return line.ToString();
		}

		/// <summary>
		/// The menus shown: the game's menus (MenuBase) that are active, the popups whose panel is active and the
		/// windows of the PopupManager.
		/// </summary>
		public static List<string> MenusShown()
		{
			List<string> menus = new List<string>();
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
					else if (!IsMenu(behaviour.GetType()))
					{
						AddIfShown(menus, behaviour, "_panel", behaviour.GetType().Name);
					}
				}
			}
			return menus;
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
