using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the scene in code as the game's Unity scene would hold it: one object for each
	/// singleton controller, view and popup, the prefabs, and a blank placeholder for every
	/// reference that the scene would set. Every field is wired while all objects are inactive;
	/// then the objects that start active are switched on in start-up order, which runs their Awakes.
	/// </summary>
	public class SceneBuilder
	{
		// Start-up order: controllers first (RewardsController's Start sets Instance before MainMenu's
		// Start reads it), then views, popups and the screen lock. Views and popups start inactive.
		static readonly string[] Controllers =
		{
			"BuildTypeSettings", "ConsoleUtils", "ApplicationController", "ServerConfig", "Localization",
			"AudioController", "PlayerProgressManager", "LevelSerialization", "EnergyController", "DailyGoal",
			"RewardsController", "NotificationController", "InAppController", "ShopManager", "OffersController",
			"AdsController", "PlayGamesController", "SyncController", "AnalyticsController", "ObjectsPool",
			"ViewManager",
		};
		static readonly string[] Views =
		{
			"MainMenu", "PacksMenuView", "LevelsMenuView", "GameView", "ShopView", "SettingsMenuView", "TestWindowView",
		};
		static readonly string[] Popups =
		{
			"PolicyPopup", "TransferHintsPopup", "RewardsPopup", "PopUp", "StartLevelPopup", "TutorialPopup",
			"LevelTimePopup", "LevelRewardPopup", "DailyGoalPopup", "EnergyStorePopup", "OfferPopup", "PaidPackPopup",
		};
		static readonly string[] Overlays = { "ScreenLock" };

		// How many elements the code indexes in an array or list field ("Type.field").
		static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
		{
			{ "AudioController.sounds", Enum.GetValues(typeof(SoundType)).Length },
			{ "MainMenu.shineImgs", 3 },
			{ "PackView.goldDustColors", 10 },
			{ "PackView.shineImgs", 3 },
			{ "PackView.crowns", 3 },
			{ "PackStyler.crystallSprites", 10 },
			{ "LoyaltyScale.doneImages", 4 },
			{ "LoyaltyScale.coinContainers", 3 },
			{ "LoyaltyScale.coinsTo", 3 },
			{ "LoyaltyScale.bonusTexts", 3 },
			{ "TutorialPopup.tutorialImages", 6 },
			{ "RewardsPopup.rewards", 5 },
			{ "RewardsPopup.rewardSprites", 5 },
			{ "DailyGoalPopup.crowns", 3 },
			{ "DailyGoalPopup.flashes", 3 },
		};

		// A placeholder that sits under another part of its owner rather than under the owner itself
		// ("Type.field" -> the owner's field holding the parent).
		static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
		{
			{ "StartLevelPopup.energyNoTimeText", "frogNoTime" },
			{ "StartLevelPopup.energyTimeText", "frogTime" },
			{ "FinishPanel.headerText", "textContainer" },
			{ "FinishPanel.NextGameBtn", "buttonsContainer" },
			{ "FinishPanel.MenuBtn", "buttonsContainer" },
			{ "FinishPanel.goalProgressText", "goalContainer" },
			{ "FinishPanel.goalTimerText", "goalContainer" },
			{ "TopPanelFacade.hintPriceTextNormal", "hintBtnsContainerNormal" },
			{ "TopPanelFacade.hintPriceTextPad", "hintBtnsContainerPad" },
			{ "TopPanelFacade.hintBtnAnimNormal", "hintBtnsContainerNormal" },
			{ "TopPanelFacade.hintBtnAnimPad", "hintBtnsContainerPad" },
			{ "SettingsMenuView.notificationsText", "notificationBlock" },
			{ "SettingsMenuView.gamesText", "playGamesBlock" },
		};

		const int MaxDepth = 5;

		public static readonly Assembly GameAssembly = typeof(ApplicationController).Assembly;

		readonly Dictionary<Type, Component> singletons = new Dictionary<Type, Component>();
		readonly HashSet<Component> filled = new HashSet<Component>();
		readonly List<GameObject> startActive = new List<GameObject>();
		GameObject prefabs;
		Sprite blankSprite;
		Font blankFont;

		public GameObject Prefabs { get { return prefabs; } }

		/// <summary>Builds and wires the whole scene; nothing is active yet.</summary>
		public void Build()
		{
			blankSprite = Blank.NewSprite("blank");
			blankFont = Blank.NewFont("blank");

			// The scene's camera.
			NewObject("Main Camera", null).AddComponent<Camera>();

			var all = new List<Type>();
			foreach (var name in Controllers.Concat(Views).Concat(Popups).Concat(Overlays))
			{
				all.Add(GameType(name));
			}
			// Any other class that the code finds as a singleton gets its object too.
			foreach (var t in GameAssembly.GetTypes().Where(IsSceneSingleton).OrderBy(t => t.Name))
			{
				if (!all.Contains(t))
				{
					all.Insert(Controllers.Length, t);
				}
			}

			foreach (var t in all)
			{
				var go = NewObject(t.Name, null);
				// A camera canvas: the camera (orthographic size 5) sees 10 world units over the screen's
				// height, which BoardHex's hint swap times by.
				go.transform.localScale = Vector3.one * (10f / Screen.height);
				go.SetActive(false);
				var c = go.AddComponent(t);
				singletons[t] = c;
				if (!typeof(IView).IsAssignableFrom(t) && !typeof(IPopup).IsAssignableFrom(t))
				{
					startActive.Add(go);
				}
			}

			prefabs = NewObject("Prefabs", null);
			prefabs.SetActive(false);

			foreach (var t in all)
			{
				Fill(singletons[t], 0);
			}
			BuildPrefabs();
			WireScene();
		}

		/// <summary>Switches on, in start-up order, the objects that start active (their Awakes run).</summary>
		public void Activate(Action afterFirst = null)
		{
			for (int i = 0; i < startActive.Count; i++)
			{
				startActive[i].SetActive(true);
				if (i == 0 && afterFirst != null)
				{
					afterFirst();
				}
			}
		}

		public Component Singleton(Type t)
		{
			Component c;
			return singletons.TryGetValue(t, out c) ? c : null;
		}

		public static Type GameType(string name)
		{
			var t = GameAssembly.GetTypes().FirstOrDefault(x => x.Name == name);
			if (t == null)
			{
				throw new InvalidOperationException("no class " + name + " in the game");
			}
			return t;
		}

		public static bool IsSingletonType(Type t)
		{
			for (var b = t; b != null; b = b.BaseType)
			{
				if (b.IsGenericType && b.GetGenericTypeDefinition().Name == "Singleton`1")
				{
					return true;
				}
			}
			return false;
		}

		// A singleton class, or a behaviour that keeps itself in a static Instance of its own type.
		static bool IsSceneSingleton(Type t)
		{
			if (t.IsAbstract || t.IsGenericTypeDefinition || !typeof(MonoBehaviour).IsAssignableFrom(t))
			{
				return false;
			}
			if (IsSingletonType(t))
			{
				return true;
			}
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			var f = t.GetField("Instance", flags);
			var p = t.GetProperty("Instance", flags);
			return (f != null && f.FieldType == t) || (p != null && p.PropertyType == t);
		}

		// ---- objects ----

		public static GameObject NewObject(string name, Transform parent)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			var rt = (RectTransform)go.transform;
			rt.sizeDelta = new Vector2(100, 100);
			return go;
		}

		Image AddImage(GameObject go)
		{
			var img = go.GetComponent<Image>() ?? go.AddComponent<Image>();
			if (img.sprite == null)
			{
				img.sprite = blankSprite;
			}
			return img;
		}

		// A UI element: its transform and an image.
		GameObject NewElement(string name, Transform parent)
		{
			var go = NewObject(name, parent);
			AddImage(go);
			return go;
		}

		// A component on a new child object, with the parts that its code finds beside it.
		Component NewComponent(Type t, string name, Transform parent, int depth)
		{
			var go = NewObject(name, parent);
			if (t == typeof(RectTransform) || t == typeof(Transform))
			{
				AddImage(go);
				return go.transform;
			}
			if (t == typeof(Image))
			{
				return AddImage(go);
			}
			if (t == typeof(Text))
			{
				var text = go.AddComponent<Text>();
				text.font = blankFont;
				return text;
			}
			if (typeof(Selectable).IsAssignableFrom(t) || t == typeof(ScrollRect) || t == typeof(CanvasGroup))
			{
				AddImage(go);
			}
			if (typeof(ToggleButton).IsAssignableFrom(t))
			{
				AddImage(go);
			}
			var c = go.AddComponent(t);
			if (typeof(IPopup).IsAssignableFrom(t))
			{
				// Popups inside a view (pause, finish) start hidden, as their code shows them.
				go.SetActive(false);
			}
			if (t.Assembly == GameAssembly)
			{
				Fill(c, depth + 1);
			}
			return c;
		}

		// ---- generic wiring ----

		static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			var chain = new List<Type>();
			for (var b = t; b != null && b.Assembly == GameAssembly; b = b.BaseType)
			{
				chain.Insert(0, b);
			}
			foreach (var b in chain)
			{
				foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
					{
						yield return f;
					}
				}
			}
		}

		// Null, or an engine object that was destroyed.
		public static bool IsNull(object v)
		{
			var o = v as UnityEngine.Object;
			return v == null || (o is UnityEngine.Object && o == null);
		}

		void Fill(Component c, int depth)
		{
			if (depth > MaxDepth || !filled.Add(c))
			{
				return;
			}
			foreach (var f in SerializedFields(c.GetType()))
			{
				FillField(c, f, depth);
			}
		}

		void FillField(Component owner, FieldInfo f, int depth)
		{
			if (!IsNull(f.GetValue(owner)))
			{
				return;
			}
			var ft = f.FieldType;
			Transform parent = ParentFor(owner, f, depth);
			object value = null;
			if (ft.IsArray && ft.GetArrayRank() == 1)
			{
				var et = ft.GetElementType();
				if (!IsPlaceable(et))
				{
					return;
				}
				int n = CountFor(owner, f);
				var arr = Array.CreateInstance(et, n);
				for (int i = 0; i < n; i++)
				{
					arr.SetValue(Placeholder(et, f.Name + "[" + i + "]", parent, depth), i);
				}
				value = arr;
			}
			else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = ft.GetGenericArguments()[0];
				if (!IsPlaceable(et))
				{
					return;
				}
				int n = CountFor(owner, f);
				var list = (IList)Activator.CreateInstance(ft);
				for (int i = 0; i < n; i++)
				{
					list.Add(Placeholder(et, f.Name + "[" + i + "]", parent, depth));
				}
				value = list;
			}
			else if (IsPlaceable(ft) && !ft.IsValueType)
			{
				value = Placeholder(ft, f.Name, parent, depth);
			}
			if (value != null)
			{
				f.SetValue(owner, value);
			}
		}

		static bool IsPlaceable(Type t)
		{
			return t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Font)
				|| (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) || t.IsValueType;
		}

		object Placeholder(Type t, string name, Transform parent, int depth)
		{
			if (t.IsValueType)
			{
				return Activator.CreateInstance(t);
			}
			if (t == typeof(GameObject))
			{
				return NewElement(name, parent);
			}
			if (t == typeof(Sprite))
			{
				return Blank.NewSprite(name);
			}
			if (t == typeof(AudioClip))
			{
				return Blank.NewClip(name);
			}
			if (t == typeof(Font))
			{
				return blankFont;
			}
			Component s;
			if (singletons.TryGetValue(t, out s))
			{
				return s;
			}
			return NewComponent(t, name, parent, depth);
		}

		int CountFor(Component owner, FieldInfo f)
		{
			int n;
			if (Counts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out n))
			{
				return n;
			}
			return 3;
		}

		// Where a placeholder goes: under its owner, unless its name ties it to another part of the
		// owner: "xxxText" under "xxxButton"/"xxxBtn"/"xxxBlock", "yyyNormal"/"yyyPad" under the
		// owner's first game object of that variant (a top panel's normal and pad halves).
		Transform ParentFor(Component owner, FieldInfo f, int depth)
		{
			var fields = SerializedFields(owner.GetType()).ToList();
			FieldInfo p = null;
			string key = f.DeclaringType.Name + "." + f.Name;
			if (Parents.ContainsKey(key))
			{
				p = fields.FirstOrDefault(x => x.Name == Parents[key]);
			}
			if (p == null && f.Name.EndsWith("Text", StringComparison.Ordinal) && f.Name.Length > 4)
			{
				string stem = f.Name.Substring(0, f.Name.Length - 4);
				p = fields.FirstOrDefault(x => x != f && IsObjectField(x) && (
					string.Equals(x.Name, stem + "Button", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(x.Name, stem + "Btn", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(x.Name, stem + "Block", StringComparison.OrdinalIgnoreCase)));
			}
			if (p == null)
			{
				foreach (var suffix in new[] { "Normal", "Pad" })
				{
					if (f.Name.EndsWith(suffix, StringComparison.Ordinal))
					{
						var holder = fields.FirstOrDefault(x => x.FieldType == typeof(GameObject) && x.Name.EndsWith(suffix, StringComparison.Ordinal));
						if (holder != null && holder != f)
						{
							p = holder;
						}
					}
				}
			}
			if (p != null && p != f)
			{
				FillField(owner, p, depth);
				var v = p.GetValue(owner);
				var go = v as GameObject;
				if (go != null)
				{
					return go.transform;
				}
				var comp = v as Component;
				if (comp != null)
				{
					return comp.transform;
				}
			}
			return owner.transform;
		}

		static bool IsObjectField(FieldInfo f)
		{
			return f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType);
		}

		// ---- prefabs and what the generic wiring cannot know ----

		void BuildPrefabs()
		{
			var board = (GameBoard)singletons[typeof(GameBoard)];
			var game = (GameView)singletons[typeof(GameView)];

			// Board cell: its background image beside it, and the hex as its child with the hex's own
			// background image and canvas group.
			var cellGo = NewObject("BoardCell", prefabs.transform);
			var cellImage = AddImage(cellGo);
			var cell = cellGo.AddComponent<BoardCell>();
			cell.background = cellImage;
			var hexGo = NewObject("BoardHex", cellGo.transform);
			var hexImage = AddImage(hexGo);
			hexGo.AddComponent<CanvasGroup>();
			var hex = hexGo.AddComponent<BoardHex>();
			hex.background = hexImage;
			cell.boardHex = hex;
			Fill(hex, 1);
			Fill(cell, 1);
			board.CellSocketPrefab = cellGo;

			// Pack view: the packs list instantiates one a pack.
			var packGo = NewObject("PackView", prefabs.transform);
			((RectTransform)packGo.transform).sizeDelta = new Vector2(900, 400);
			AddImage(packGo);
			var pack = packGo.AddComponent<PackView>();
			Fill(pack, 1);
			// The crowns start hidden; the pack view switches on as many as the pack has earned.
			foreach (var crown in pack.crowns)
			{
				crown.SetActive(false);
			}
			((PacksMenuView)singletons[typeof(PacksMenuView)]).packViewPrefab = packGo;

			// Level view: the button and background beside it; pooled under the name "Levels".
			var levelGo = NewObject("LevelView", prefabs.transform);
			((RectTransform)levelGo.transform).sizeDelta = new Vector2(200, 200);
			var levelImage = AddImage(levelGo);
			levelGo.AddComponent<Button>();
			var level = levelGo.AddComponent<LevelView>();
			level.background = levelImage;
			Fill(level, 1);
			((ObjectsPool)singletons[typeof(ObjectsPool)]).pools.Add(new ObjectsPool.Pool { name = "Levels", prefab = levelGo });

			// Effects with their particle systems.
			game.trailPrefab = NewObject("Trail", prefabs.transform);
			game.trailPrefab.AddComponent<ParticleSystem>();
			game.explosionPrefab = NewObject("Explosion", prefabs.transform);
			game.explosionPrefab.AddComponent<ParticleSystem>();
		}

		void WireScene()
		{
			var board = (GameBoard)singletons[typeof(GameBoard)];
			var game = (GameView)singletons[typeof(GameView)];
			// The board lives in the game view.
			board.transform.SetParent(game.transform, false);
			startActive.Remove(board.gameObject);
			board.gameObject.SetActive(true);
			((RectTransform)board.background.transform).sizeDelta = new Vector2(1000, 1000);
			game.board = board;

			// The policy's continue button appears when its countdown ends.
			var policy = (PolicyPopup)singletons[typeof(PolicyPopup)];
			policy.okButton.SetActive(false);

			// The shop's five coin packs, under its content, and its bonus scale reading the shop's top panel.
			var shop = (ShopView)singletons[typeof(ShopView)];
			for (int i = 0; i < 5; i++)
			{
				var item = (ShopItemView)NewComponent(typeof(ShopItemView), "ShopItem" + (i + 1), shop.contentGO.transform, 0);
				item.Item = (InAppController.InAppItem)Enum.Parse(typeof(InAppController.InAppItem), "CoinsPack" + (i + 1));
			}
			shop.loyaltyScale.topPanel = shop.topPanel;
			// The bonus scale starts empty with its marks hidden; it switches on as many as the purchases have earned.
			shop.loyaltyScale.fillLine.fillAmount = 0;
			foreach (var mark in shop.loyaltyScale.doneImages)
			{
				mark.gameObject.SetActive(false);
			}

			// The settings' four toggles, each in its block.
			var settings = (SettingsMenuView)singletons[typeof(SettingsMenuView)];
			NewComponent(typeof(SoundButton), "SoundButton", settings.holder, 0);
			NewComponent(typeof(MusicButton), "MusicButton", settings.holder, 0);
			NewComponent(typeof(NotificationsButton), "NotificationsButton", settings.notificationBlock.transform, 0);
			NewComponent(typeof(PlayGamesButton), "PlayGamesButton", settings.playGamesBlock.transform, 0);
			foreach (var block in new[] { settings.syncBlock, settings.notificationBlock, settings.playGamesBlock, settings.restoreBlock })
			{
				block.transform.SetParent(settings.holder, false);
			}

			// The packs' content keeps a child at index 0, before which no pack is put.
			NewElement("background", ((PacksMenuView)singletons[typeof(PacksMenuView)]).contentHolder);

			// The energy button in the top panels of the packs, levels and game screens.
			foreach (var panel in new[] { ((PacksMenuView)singletons[typeof(PacksMenuView)]).topPanel,
				((LevelsMenuView)singletons[typeof(LevelsMenuView)]).topPanel, game.topPanel })
			{
				NewComponent(typeof(EnergyButton), "EnergyButton", panel.topPanelNormal.transform, 0);
				NewComponent(typeof(EnergyButton), "EnergyButton", panel.topPanelPad.transform, 0);
			}

			// Each sound is named after the SoundType that indexes it.
			var audio = (AudioController)singletons[typeof(AudioController)];
			for (int i = 0; i < audio.sounds.Length; i++)
			{
				audio.sounds[i].name = ((SoundType)i).ToString();
			}
			audio.music.name = "music";

			// Analytics sends through its tracker.
			var analytics = (AnalyticsController)singletons[typeof(AnalyticsController)];
			if (analytics.gaTracker == null)
			{
				analytics.gaTracker = analytics.gameObject.AddComponent<GoogleAnalyticsV4>();
			}
		}
	}
}
