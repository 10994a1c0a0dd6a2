/*
 * Builds the menu scene's shop tab, slot machine panel, settings panel and popups as further
 * builder methods of Parts. Each builder makes GameObjects under the canvas or the prefab root,
 * attaches the game's component and hands it its references through SceneParts.Set. These methods
 * store objects in Parts' fields that MenuScene.cs's Build reads later for the tutorial and the
 * button wiring, so they depend on call order. BuildShopTab needs the tabs from BuildMainMenu, and
 * BuildPopups needs the play button, the navigation and the slot machine built before it. Most
 * popups follow one shape: a full-screen background button and an inactive, animated panel.
 */
using System.Collections.Generic;
using _WildCity.Scripts.UI.ButtonControllers;
using _WildCity.UI;
using SIS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WildCity.Play
{
	public static partial class MenuScene
	{
		sealed partial class Parts
		{
			/// <summary>
			/// Each product id is the item's GameObject name, its productId and the last part of
			/// its icon's sprite path; the array order is the order of the buttons in the row.
			/// </summary>
			static readonly string[] CoinPacks = { "coinpack_small", "coinpack_medium", "coinpack_huge", "coinpack_mega", "coinpack_supermega" };
			static readonly string[] LifePacks = { "smallLifePack", "mediumLifePack", "hugeLifePack" };
			/// <summary>
			/// Boxes are made as IAPItemVirtualCurrency like the life packs, but each also gets
			/// "_isBox" set to true.
			/// </summary>
			static readonly string[] BoxPacks = { "bigRewardBox", "giantRewardBox", "ultraRewardBox" };

			/// <summary>
			/// The shop: a scroll view whose content holds the chests, the coin packs and the life packs, each a holder with a title
			/// and a row of items; an item is named by its product id and buys it when pressed.
			/// </summary>
			void BuildShopTab()
			{
				// _tabs is filled by BuildMainMenu, which Build calls before this method; called
				// earlier, the array entry is null and this line throws.
				Transform tab = _tabs[ShopTab].transform;
				_shopScroll = NewScrollView("ShopScroll", tab);
				Transform content = _shopScroll.content;

				// ShopHolder makes Title first and Items second, so GetChild(1) is the items row;
				// adding another child to a holder before those two would send the items to the
				// wrong object.
				Transform chests = ShopHolder("Chests", content);
				// This CanvasGroup sits on the chests holder and goes to the tutorial as
				// "_shopBoxesGroup".
				_shopBoxesGroup = chests.gameObject.AddComponent<CanvasGroup>();
				foreach (string id in BoxPacks)
				{
					// ShopItem returns the component typed as T, so the box flag can be set on it
					// straight away.
					SceneParts.Set(ShopItem<IAPItemVirtualCurrency>(id, chests.GetChild(1)), "_isBox", true);
				}
				Transform gold = ShopHolder("Gold", content);
				foreach (string id in CoinPacks)
				{
					ShopItem<IAPItem>(id, gold.GetChild(1));
				}
				Transform lifes = ShopHolder("Lifes", content);
				foreach (string id in LifePacks)
				{
					ShopItem<IAPItemVirtualCurrency>(id, lifes.GetChild(1));
				}

				// The lock starts inactive; BuildTutorialManager passes it on as "_shopLock".
				_shopLock = Ui("ShopLock", tab, false);
				// The scroller sits on the tab itself and knows the three holders; WireScene's top
				// bar plus buttons call its ScrollToGold and ScrollToLifes.
				_shopScroller = SceneParts.Set(tab.gameObject.AddComponent<ShopScroller>(),
					"_scrollRect", _shopScroll,
					"_lifesHolder", lifes,
					"_goldHolder", gold,
					"_chestHolder", chests);
			}

			/// <summary>
			/// Gives a holder with a localized title and an empty row; for "Gold" the title text is
			/// the key "Menu.Label.Gold".
			/// </summary>
			static Transform ShopHolder(string name, Transform content)
			{
				GameObject holder = Ui(name, content);
				NewText("Title", holder.transform, "Menu.Label." + name);
				Ui("Items", holder.transform);
				return holder.transform;
			}

			/// <summary>
			/// Builds one buy button named after the product, with an icon from "Art/Sprites/Shop/"
			/// plus the id, empty price and amount texts, the purchase component T and the two
			/// marker objects.
			/// </summary>
			static T ShopItem<T>(string productId, Transform row) where T : IAPItem
			{
				Button button = NewButton(productId, row);
				Transform t = button.transform;
				NewImage("Icon", t, "Art/Sprites/Shop/" + productId);
				NewText("Price", t, "");
				T item = button.gameObject.AddComponent<T>();
				item.productId = productId;
				// The Amount text is made inside this call and handed straight to the
				// ShopButtonAmountDisplay on the same button.
				SceneParts.Set(button.gameObject.AddComponent<ShopButtonAmountDisplay>(), "_amount", NewText("Amount", t, ""));
				// Every item gets both id lists in full, together with its own BestValue and
				// MostWanted objects, which start active.
				SceneParts.Set(button.gameObject.AddComponent<ShopItemMarker>(),
					"_bestValueMarker", Ui("BestValue", t),
					"_bestValueShopId", new List<string> { "coinpack_supermega", "hugeLifePack" },
					"_mostWantedMarker", Ui("MostWanted", t),
					"_mostWantedShopId", new List<string> { "coinpack_medium", "giantRewardBox" });
				// Added at run time, so this is the button's only listener from this code.
				button.onClick.AddListener(item.Purchase);
				return item;
			}

			/// <summary>The slot machine's panel, opened by the home tab's slot machine button: four reels, spin for coins or for an ad.</summary>
			void BuildSlotMachine()
			{
				// The panel starts inactive under the canvas; WireScene opens it from the home
				// tab's button and closes it from the back button.
				_slotmachinePanel = Ui("SlotMachinePanel", _canvasRoot.transform, false);
				Transform panel = _slotmachinePanel.transform;

				GameObject reels = Ui("Reels", panel);
				// Each reel is 200 wide and 600 high; its highlight is made beside it in Reels,
				// not inside it, so the reel's own children are only what SlotMachine puts there.
				RectTransform[] slotParents = new RectTransform[4];
				Image[] highlights = new Image[4];
				for (int i = 0; i < slotParents.Length; i++)
				{
					GameObject reel = Ui("Reel" + i, reels.transform);
					((RectTransform)reel.transform).sizeDelta = new Vector2(200f, 600f);
					slotParents[i] = (RectTransform)reel.transform;
					highlights[i] = NewImage("Highlight" + i, reels.transform, "Art/Sprites/UI/SlotHighlight");
				}
				// Six symbols, loaded from the paths "Symbol0" to "Symbol5" in
				// Art/Sprites/Slotmachine.
				Sprite[] slotSprites = new Sprite[6];
				for (int i = 0; i < slotSprites.Length; i++)
				{
					slotSprites[i] = Art("Art/Sprites/Slotmachine/Symbol" + i);
				}

				// The buttons and texts are plain children of the panel; their behaviour comes
				// only from the SlotMachine fields below.
				Button spin = NewButton("Spin", panel);
				Text spinCost = NewText("Cost", spin.transform, "");
				Button spinAd = NewButton("SpinAd", panel);
				Text spinAdCountdown = NewText("Countdown", spinAd.transform, "");
				_slotmachineBackButton = NewButton("SlotBack", panel);
				Button getPrize = NewButton("GetPrize", panel);

				GameObject win = Ui("Win", panel);
				Text winGold = NewText("WinGold", win.transform, "");
				GameObject winEffects = Ui("WinEffects", panel);

				// The Animator goes on the panel itself, while the particle system and the audio
				// source share the WinEffects object.
				_slotMachine = SceneParts.Set(_slotmachinePanel.AddComponent<SlotMachine>(),
					"_spinButton", spin,
					"_spinButtonAd", spinAd,
					"_spinAdCountdown", spinAdCountdown,
					"_backButton", _slotmachineBackButton,
					"_getPrizeButton", getPrize,
					"_spinCostText", spinCost,
					"_slotParents", slotParents,
					"_highlights", highlights,
					"_slotSprites", slotSprites,
					"_spinSpeed", 2500f,
					"_slotStopSpeed", 0.5f,
					"_imageHolder", SlotImagePrefab(),
					"_winGoldParent", win,
					"_winGoldText", winGold,
					"_winParticleSystem", winEffects.AddComponent<ParticleSystem>(),
					"_winAnimation", _slotmachinePanel.AddComponent<Animator>(),
					"_winAudio", winEffects.AddComponent<AudioSource>());
			}

			/// <summary>
			/// The template lives under _prefabsRoot, which Build never switches on. It is as wide
			/// as a reel and a third of its 600 height.
			/// </summary>
			SlotImage SlotImagePrefab()
			{
				GameObject holder = Ui("SlotImage", _prefabsRoot.transform);
				((RectTransform)holder.transform).sizeDelta = new Vector2(200f, 200f);
				// No sprite is given here; the Symbol image is left empty in the template.
				NewImage("Symbol", holder.transform, null);
				return holder.AddComponent<SlotImage>();
			}

			/// <summary>The settings panel, opened by the home tab's settings button.</summary>
			void BuildSettings()
			{
				// Starts inactive; WireScene opens it from the home tab's Settings button, and the
				// close button below hides it again.
				_settingsPanel = Ui("SettingsPanel", _canvasRoot.transform, false);
				Transform panel = _settingsPanel.transform;

				// The Slider and the VolumeSlider end up on the same GameObject.
				Ui("Volume", panel).AddComponent<Slider>().gameObject.AddComponent<VolumeSlider>();

				Button quality = NewButton("Quality", panel);
				SceneParts.Set(quality.gameObject.AddComponent<QualitySettingsButton>(), "_buttonText", NewText("Label", quality.transform, ""));

				// LanguageSelectionMenu copies its first child once per language.
				GameObject languages = Ui("Languages", panel);
				// The ToggleGroup keeps only one language toggle on at a time.
				ToggleGroup languageGroup = languages.AddComponent<ToggleGroup>();
				// This single toggle is the template, made off. MenuScene.Find later picks out the
				// copies by their label text.
				Toggle language = NewToggle("Language", languages.transform, languageGroup, false);
				NewText("Label", language.transform, "");
				// Added after its template child exists, so the child is already there whenever
				// LanguageSelectionMenu runs.
				languages.AddComponent<LanguageSelectionMenu>();

				// The Facebook toggle has no group and starts off; FacebookSettingsToggle on the
				// same object drives it.
				Toggle facebook = NewToggle("Facebook", panel, null, false);
				NewText("Label", facebook.transform, "");
				facebook.gameObject.AddComponent<FacebookSettingsToggle>();

				// The toggles show the settings as kept.
				Toggle sound = NewToggle("Sound", panel, null, _gameSettings.SFXEnabled);
				// NewToggle sets isOn before this listener is added, so showing the stored value
				// does not write it back. Each later change goes straight into _gameSettings,
				// which must already exist: Build runs BuildManagers before this method.
				sound.onValueChanged.AddListener(on => _gameSettings.SFXEnabled = on);
				Toggle music = NewToggle("Music", panel, null, _gameSettings.MusicEnabled);
				music.onValueChanged.AddListener(on => _gameSettings.MusicEnabled = on);
				Toggle notifications = NewToggle("Notifications", panel, null, _gameSettings.AllowNotifications);
				notifications.onValueChanged.AddListener(on => _gameSettings.AllowNotifications = on);

				Button close = NewButton("SettingsClose", panel);
				// Closing only deactivates the panel; it does not undo the settings changes.
				close.onClick.AddListener(() => _settingsPanel.SetActive(false));
			}

			/// <summary>
			/// Builds every popup under the canvas, then the play button's StartGameButton, which
			/// needs references made by those popups.
			/// </summary>
			void BuildPopups()
			{
				Transform canvas = _canvasRoot.transform;
				BuildRewardBoxPopup(canvas);
				BuildPowerupInfoPopup(canvas);
				BuildAnimalInfoPopup(canvas);
				BuildPlayAnywayPopup(canvas);
				BuildNoFundsPopup(canvas);
				BuildBuyItemPopup(canvas);
				BuildFacebookBenefits(canvas);
				BuildRewardBoxOpenDisplay(canvas);
				BuildNotifications(canvas);
				// The PopupManager comes last, after all the other popups.
				BuildPopupManager(canvas);

				// _playAnywayPanel and _playAnywayText come from BuildPlayAnywayPopup above, and
				// _slotMachine from BuildSlotMachine, which Build calls before BuildPopups.
				// _navigation and _tabs come from BuildMainMenu.
				SceneParts.Set(_playButton.gameObject.AddComponent<StartGameButton>(),
					"_mainMenuTab", _tabs[HomeTab],
					"_MenuNavigation", _navigation,
					"_slotMachine", _slotMachine,
					"_playAnywayPopup", _playAnywayPanel,
					"_playAnywayReasonText", _playAnywayText);
			}

			/// <summary>A popup's background: a full-screen image that catches the touches while the popup shows; pressing it closes the popup.</summary>
			static Image PopupBackground(string closeName, Transform popup)
			{
				// The popup objects themselves stay active, and only their panels start hidden.
				// Turning raycastTarget off keeps this full-screen button from swallowing presses
				// on the menu while nothing is shown. The button's Image is the one NewButton
				// adds.
				Button bg = NewButton(closeName, popup);
				Stretch(bg.gameObject);
				Image image = bg.GetComponent<Image>();
				image.raycastTarget = false;
				return image;
			}

			static GameObject PopupPanel(Transform popup)
			{
				// The panel starts inactive and gets an Animator with no controller set here.
				GameObject panel = Ui("Panel", popup, false);
				panel.AddComponent<Animator>();
				return panel;
			}

			void BuildRewardBoxPopup(Transform canvas)
			{
				GameObject popup = Ui("RewardBoxPopup", canvas);
				Image bg = PopupBackground("CloseBox", popup.transform);
				GameObject panel = PopupPanel(popup.transform);
				Transform p = panel.transform;
				// Kept in _unlockButton so the tutorial can get it as "_startUnlockButton".
				_unlockButton = NewButton("Unlock", p);
				Button buy = NewButton("BuyBox", p);
				GameObject content = Ui("Content", p);
				GameObject timer = Ui("Timer", p);
				GameObject guarantee = Ui("Guarantee", p);
				RewardBoxPopup component = SceneParts.Set(popup.AddComponent<RewardBoxPopup>(),
					"_unlockButton", _unlockButton,
					"_buyButton", buy,
					"_panel", panel,
					"_bgImage", bg,
					"_contentParent", content,
					"_coins", NewText("Coins", content.transform, ""),
					"_lifes", NewText("Lifes", content.transform, ""),
					"_items", NewText("Items", content.transform, ""),
					"_timer", timer,
					"_guarantee", guarantee,
					"_timeToOpen", NewText("TimeToOpen", timer.transform, ""),
					"_title", NewText("Title", p, ""),
					"_contains", NewText("Contains", guarantee.transform, ""));
				// The background button closes the popup through the component's Hide, which is
				// added at run time.
				bg.GetComponent<Button>().onClick.AddListener(component.Hide);
			}

			void BuildPowerupInfoPopup(Transform canvas)
			{
				GameObject popup = Ui("PowerupInfoPopup", canvas);
				Image bg = PopupBackground("ClosePowerup", popup.transform);
				GameObject display = PopupPanel(popup.transform);
				Transform d = display.transform;
				// Kept in _powerupLevelUpButton for the tutorial; its Cost text is made inside it
				// below.
				_powerupLevelUpButton = NewButton("LevelUp", d);
				GameObject nextLevel = Ui("NextLevel", d);
				GameObject effects = Ui("Effects", d);
				PowerupInfoPopup component = SceneParts.Set(popup.AddComponent<PowerupInfoPopup>(),
					"_displayParent", display,
					"_title", NewText("Title", d, ""),
					"_powerupImage", NewImage("Picture", d, null),
					"_level", NewText("Level", d, ""),
					"_rarity", NewText("Rarity", d, ""),
					"_description", NewText("Description", d, ""),
					"_bgImage", bg,
					"_levelUpButton", _powerupLevelUpButton,
					"_levelUpCostText", NewText("Cost", _powerupLevelUpButton.transform, ""),
					"_upgradeSound", effects.AddComponent<AudioSource>(),
					"_upgradeParticles", effects.AddComponent<ParticleSystem>(),
					"_currentLevelInfo", NewText("CurrentLevel", d, ""),
					"_currentSecsInfo", NewText("CurrentValue", d, ""),
					"_nextLevelInfo", NewText("NextLevelLabel", nextLevel.transform, ""),
					"_nextSecsInfo", NewText("NextValue", nextLevel.transform, ""),
					"_nextLevelPanel", nextLevel);
				bg.GetComponent<Button>().onClick.AddListener(component.Hide);
			}

			void BuildAnimalInfoPopup(Transform canvas)
			{
				GameObject popup = Ui("AnimalInfoPopup", canvas);
				Image bg = PopupBackground("CloseAnimal", popup.transform);
				// The display panel is kept in a field, and the popup component gets it as
				// "_displayParent".
				_animalPopupDisplay = PopupPanel(popup.transform);
				Transform d = _animalPopupDisplay.transform;
				// Both buttons are kept in fields. The tutorial uses the level-up button and the
				// run button, and WireScene also uses the run button to go back to the home tab.
				_animalLevelUpButton = NewButton("AnimalLevelUp", d);
				_animalRunButton = NewButton("Run", d);
				GameObject effects = Ui("Effects", d);
				AnimalInfoPopup component = SceneParts.Set(popup.AddComponent<AnimalInfoPopup>(),
					"_displayParent", _animalPopupDisplay,
					"_bgImage", bg,
					"_levelUpButton", _animalLevelUpButton,
					"_upgradeSound", effects.AddComponent<AudioSource>(),
					"_upgradeParticles", effects.AddComponent<ParticleSystem>());
				bg.GetComponent<Button>().onClick.AddListener(component.Hide);
			}

			void BuildPlayAnywayPopup(Transform canvas)
			{
				GameObject popup = Ui("PlayAnywayPopup", canvas);
				Image bg = PopupBackground("PlayAnywayBg", popup.transform);
				_playAnywayPanel = PopupPanel(popup.transform);
				Transform p = _playAnywayPanel.transform;
				// The text is kept in a field as well, because StartGameButton in BuildPopups
				// needs it as "_playAnywayReasonText".
				_playAnywayText = NewText("Text", p, "");
				Button playAnyway = NewButton("PlayAnyway", p);
				Button second = NewButton("PlayAnywayOther", p);
				Text secondText = NewText("Label", second.transform, "");
				// The component gets the holder, not the button inside it, as "_openAllButton".
				GameObject openAll = Ui("OpenAllHolder", p);
				NewButton("PlayAnywayOpenAll", openAll.transform);
				// Pressing the background closes the popup: a call of the scene's own, so it stays when Show clears the button's listeners.
				EventTrigger.Entry close = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
				close.callback.AddListener(data =>
				{
					_playAnywayPanel.SetActive(false);
					bg.raycastTarget = false;
				});
				// The EventTrigger sits on the same object as the background's Button. The click
				// both hides the panel and turns raycastTarget back off, so the background no
				// longer catches touches.
				bg.gameObject.AddComponent<EventTrigger>().triggers.Add(close);
				SceneParts.Set(popup.AddComponent<PlayAnywayPopup>(),
					"_bg", bg,
					"_panel", _playAnywayPanel,
					"_text", _playAnywayText,
					"_bgButton", bg.GetComponent<Button>(),
					"_playAnywayButton", playAnyway,
					"_secondButton", second,
					"_openAllButton", openAll,
					"_secondButtonText", secondText);
			}

			void BuildNoFundsPopup(Transform canvas)
			{
				GameObject popup = Ui("NoFundsPopup", canvas);
				// Same background and panel shape as the other popups; the price text goes inside
				// the buy button.
				Image bg = PopupBackground("CloseNoFunds", popup.transform);
				GameObject panel = PopupPanel(popup.transform);
				Transform p = panel.transform;
				Button buy = NewButton("BuyCoins", p);
				NoFundsPopup component = SceneParts.Set(popup.AddComponent<NoFundsPopup>(),
					"_panel", panel,
					"_buyButton", buy,
					"_bg", bg,
					"_moneyCostText", NewText("Price", buy.transform, ""),
					"_moneyPackImage", NewImage("Pack", p, null),
					"_coinsAmountBuyText", NewText("Coins", p, ""),
					"_itemTitle", NewText("Title", p, ""));
				bg.GetComponent<Button>().onClick.AddListener(component.Hide);
			}

			void BuildBuyItemPopup(Transform canvas)
			{
				GameObject popup = Ui("BuyItemPopup", canvas);
				Image bg = PopupBackground("CloseBuy", popup.transform);
				GameObject panel = PopupPanel(popup.transform);
				Transform p = panel.transform;
				BuyItemPopup component = SceneParts.Set(popup.AddComponent<BuyItemPopup>(),
					"_panel", panel,
					"_bgImage", bg,
					"_buyButton", NewButton("Buy", p),
					"_title", NewText("Title", p, ""),
					"_text", NewText("Text", p, ""));
				bg.GetComponent<Button>().onClick.AddListener(component.Hide);
			}

			void BuildFacebookBenefits(Transform canvas)
			{
				// There is no close button here: a plain Image, stretched over its parent and not
				// catching raycasts, is handed to FacebookHandler as "_facebookBenefitsBg".
				GameObject popup = Ui("FacebookBenefits", canvas);
				Image bg = NewImage("Background", popup.transform, null);
				Stretch(bg.gameObject);
				bg.raycastTarget = false;
				_facebookBenefitsBg = bg;
				_facebookBenefitsPanel = PopupPanel(popup.transform);
				// The text is the key "Menu.Popup.FacebookBenefits", and the login button is kept
				// for FacebookHandler.
				NewText("Text", _facebookBenefitsPanel.transform, "Menu.Popup.FacebookBenefits");
				_facebookBenefitsLoginButton = NewButton("FacebookBenefitsLogin", _facebookBenefitsPanel.transform);
			}

			/// <summary>The opening of a reward box: its 3D model with a camera of its own, then the items one by one, each shown until a tap.</summary>
			void BuildRewardBoxOpenDisplay(Transform canvas)
			{
				GameObject display = Ui("RewardBoxOpenDisplay", canvas);
				// Its first child is switched on in Awake, then the display hides until a box opens.
				GameObject c = Ui("Content", display.transform, false);
				Transform t = c.transform;

				// Every part of the display is a child of Content, so it all stays hidden while
				// Content is off.
				GameObject remaining = Ui("ItemsRemaining", t);
				GameObject goldParent = Ui("Gold", t);
				GameObject lifeParent = Ui("Lifes", t);
				GameObject itemParent = Ui("Item", t);
				GameObject rightSide = Ui("RightSide", t);
				GameObject unlock = Ui("UnlockGroup", t);
				GameObject powerupUnlocked = Ui("PowerupUnlocked", unlock.transform);
				GameObject upgradeAvailable = Ui("UpgradeAvailable", t);
				GameObject images = Ui("Images", t);
				GameObject goldImage = Ui("GoldImage", images.transform);
				GameObject livesImage = Ui("LivesImage", images.transform);
				GameObject animalsImage = Ui("AnimalImage", images.transform);
				GameObject powerupsImage = Ui("PowerupImage", images.transform);
				GameObject upgradeArrow = Ui("UpgradeArrow", itemParent.transform);

				// The 3D parts are made with SceneParts.Object, not the UI helper. The camera and
				// the particles start inactive.
				GameObject boxModelParent = SceneParts.Object("BoxModel", t);
				GameObject boxCamera = SceneParts.Object("BoxCamera", t, false);
				boxCamera.AddComponent<Camera>();
				GameObject boxParticles = SceneParts.Object("BoxParticles", t, false);
				boxParticles.AddComponent<ParticleSystem>();

				// "_unlockText" and "_upgradeAvailableText" get the CanvasGroup added to each
				// label, not the Text. The animator controller and both sounds are loaded from
				// Resources here.
				SceneParts.Set(display.AddComponent<RewardBoxOpenDisplay>(),
					"_itemsRemainingText", NewText("Count", remaining.transform, ""),
					"_nameText", NewText("Name", rightSide.transform, ""),
					"_amountText", NewText("Amount", rightSide.transform, ""),
					"_goldParent", goldParent,
					"_lifeParent", lifeParent,
					"_itemParent", itemParent,
					"_totalGoldText", NewText("TotalGold", goldParent.transform, ""),
					"_totalLifesText", NewText("TotalLifes", lifeParent.transform, ""),
					"_rarityText", NewText("Rarity", rightSide.transform, ""),
					"_itemLevelText", NewText("Level", itemParent.transform, ""),
					"_itemCurrentTotalAmountText", NewText("Cards", itemParent.transform, ""),
					"_itemUpgradeSlider", Ui("CardsSlider", itemParent.transform).AddComponent<Slider>(),
					"_rightSideCanvasGroup", rightSide.AddComponent<CanvasGroup>(),
					"_unlockCanvasGroup", unlock.AddComponent<CanvasGroup>(),
					"_unlockText", NewText("UnlockLabel", t, "Menu.Label.Unlocked").gameObject.AddComponent<CanvasGroup>(),
					"_unlockInfoText", NewText("UnlockInfo", unlock.transform, ""),
					"_powerupUnlockedGameObject", powerupUnlocked,
					"_powerupUnlockedNameText", NewText("Name", powerupUnlocked.transform, ""),
					"_upgradeAvailableText", NewText("UpgradeLabel", t, "Menu.Label.UpgradeAvailable").gameObject.AddComponent<CanvasGroup>(),
					"_upgradeAvailableCanvasGroup", upgradeAvailable.AddComponent<CanvasGroup>(),
					"_upgradeInfoText", NewText("UpgradeInfo", upgradeAvailable.transform, ""),
					"_boxModelParent", boxModelParent.transform,
					"_boxCamera", boxCamera,
					"_boxAnimatorController", Resources.Load<RuntimeAnimatorController>("Art/Animations/RewardBox"),
					"_boxParticles", boxParticles,
					"_itemAppearAnimator", images.AddComponent<Animator>(),
					"_goldImageParent", goldImage,
					"_livesImageParent", livesImage,
					"_animalsImageParent", animalsImage,
					"_powerupsImageParent", powerupsImage,
					"_animalsImage", NewImage("Picture", animalsImage.transform, null),
					"_powerupsImage", NewImage("Picture", powerupsImage.transform, null),
					"_itemImageGroup", images.AddComponent<CanvasGroup>(),
					"_upgradeObjects", new[] { upgradeArrow },
					"_boxOpenSound", Resources.Load<AudioClip>("Audio/BoxOpen"),
					"_boxNextItemSound", Resources.Load<AudioClip>("Audio/BoxNextItem"));
			}

			void BuildNotifications(Transform canvas)
			{
				// The notification template stays active under Notifications, and
				// NotificationsManager gets its Animator.
				GameObject notifications = Ui("Notifications", canvas);
				// The template of a notification, copied for each one shown.
				GameObject text = Ui("Notification", notifications.transform);
				Animator animator = text.AddComponent<Animator>();
				NewText("Text", text.transform, "");
				SceneParts.Set(notifications.AddComponent<NotificationsManager>(), "_textAnimator", animator);
			}

			void BuildPopupManager(Transform canvas)
			{
				// Both windows start inactive, and each gets an Animator: the popup window on its
				// Frame child, the passive window on itself.
				GameObject popups = Ui("PopupManager", canvas);
				GameObject window = Ui("PopupWindow", popups.transform, false);
				Ui("Frame", window.transform).AddComponent<Animator>();
				// Two icon slots, both with no sprite yet.
				Image[] icons = { NewImage("Icon0", window.transform, null), NewImage("Icon1", window.transform, null) };
				GameObject passive = Ui("PassiveWindow", popups.transform, false);
				passive.AddComponent<Animator>();
				SceneParts.Set(popups.AddComponent<PopupManager>(),
					"_popupWindowObject", window,
					"_popupText", NewText("Text", window.transform, ""),
					"_icons", icons,
					"_okButton", NewButton("OK", window.transform),
					"_passiveWindowObject", passive,
					"_passiveWindowText", NewText("Text", passive.transform, ""));
			}
		}
	}
}
