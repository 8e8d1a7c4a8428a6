// Stand-in for the Unity player: instead of scene files, builders that create only the objects the
// scripts look up by name, with the components they read from them. No level design, no art:
// every mesh, sound and texture is a blank placeholder.
using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using SparkleGame;
using UnityEngine;

namespace UnityPlayer
{
	public static class Scenes
	{
		public static void Register()
		{
			EngineHost.RegisterScene("01_gameInit", GameInit);
			EngineHost.RegisterScene("02_slotMenu", SlotMenu);
			EngineHost.RegisterScene("03_playerInit", () => { FollowPlayer(BuildPlayer()); MainCamera(); });
			EngineHost.RegisterScene("04_gameMenu", GameMenu);
			EngineHost.RegisterScene("00_gallery", Gallery);
			EngineHost.RegisterScene("00_gameReset", () => Obj("Reset").AddComponent<SparkleResetGame>());
			// Every level name builds the same skeleton scene, unlike Unity, where each level is
			// its own scene file with its own content.
			foreach (levelInfo level in GameData.Get<Database>("database").levels)
				EngineHost.RegisterScene(level.sceneName, Level);

			// Each load here runs the builder again and returns a new object, unlike Unity's
			// Resources.Load, which returns the same loaded asset for the same path.
			EngineHost.RegisterResource("Prefabs/PLAYER", (p, t) => BuildPlayer());
			EngineHost.RegisterResource("ChainPawns/newBorn/newBorn_segment", (p, t) => NewBornSegment());
			// The clip carries only a name taken from the path, for example "Music/theme" gives
			// "theme", and holds no samples, unlike a loaded Unity clip.
			EngineHost.RegisterResource("Music/", (p, t) => new AudioClip { name = p.Substring(6) });
			EngineHost.RegisterResource("Sounds/", (p, t) => new AudioClip { name = p.Substring(7) });
			EngineHost.RegisterResource("Textures/", (p, t) => new Texture2D(2, 2) { name = p.Substring(9) });
		}

		// ---------------------------------------------------------------- helpers
		static GameObject Obj(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			return go;
		}
		static T Add<T>(string name, Transform parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }
		static UIPanel Panel(string name, Transform parent, bool register = true, bool scale = false)
		{
			UIPanel p = Add<UIPanel>(name, parent);
			p.alpha = 0;
			if (register) p.gameObject.AddComponent<AddUIPanel>().useScale = scale;
			return p;
		}
		static UILabel Label(string name, Transform parent, string text = "")
		{
			UILabel l = Add<UILabel>(name, parent);
			l.text = text;
			return l;
		}
		static UISprite Sprite(string name, Transform parent) { return Add<UISprite>(name, parent); }
		static GameObject Button(string name, Transform parent)
		{
			GameObject b = Obj(name, parent);
			b.AddComponent<UISprite>();
			b.AddComponent<UIButton>();
			b.AddComponent<BoxCollider>();
			b.transform.position = new Vector3(0, -10000, 0); // the interface stands apart from the level, as a UI root does
			return b;
		}
		/// <summary>The button's NGUI click wiring: OnClick calls that method on the target.</summary>
		static GameObject Wire(GameObject button, GameObject target, string method, int param = 0)
		{
			UI_IntParamButton p = button.AddComponent<UI_IntParamButton>();
			p.target = target;
			p.functionName = method;
			p.param = param;
			return button;
		}
		static GameObject Mesh(string name, Transform parent)
		{
			GameObject go = Obj(name, parent);
			go.AddComponent<MeshFilter>().mesh = new Mesh();
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
			return go;
		}

		// ---------------------------------------------------------------- 01_gameInit
		static void GameInit()
		{
			PersistentDataManager.ApplySaveData(null); // a fresh GAME's dialogue database starts from its initial state
			GameObject game = Obj("GAME");
			game.AddComponent<SparkleData>().data = GameData.Get<Database>("database");
			game.AddComponent<SparkleSettingsManager>().defaultSettings = GameData.Get<gameSettings>("gameSettings");
			game.AddComponent<soundPlayer>().defaultSettings = GameData.Get<audioSettings>("audioSettings");
			game.AddComponent<screenFader>();
			game.AddComponent<SparkleCommunityManager>();
			game.AddComponent<SparkleMobileInput>();

			Add<SparkleQuestManager>("SparkleQuestManager", game.transform);
			Add<SZero_galleryManager>("SZero_galleryManager", game.transform).playerPrefab = (GameObject)Resources.Load("Prefabs/PLAYER", typeof(GameObject));
			InputManager input = Add<InputManager>("InputManager", game.transform);
			input._inputs = GameData.Get<List<inputDefinition>>("inputs");
			input._presets = GameData.Get<List<inputPreset>>("presets");

			SparkleRadar radar = Add<SparkleRadar>("Radar", game.transform);
			radar.redRadar = Obj("RadarRed", radar.transform).transform;
			radar.greenRadar = Obj("RadarGreen", radar.transform).transform;
			radar.blueRadar = Obj("RadarBlue", radar.transform).transform;

			GameObject uiCamera = Obj("UI Camera", game.transform);
			uiCamera.AddComponent<Camera>();
			uiCamera.AddComponent<UICamera>();
			Add<ContinueButton>("Continue Button", game.transform);
			game.AddComponent<updateQuestLogOnDialogEnd>(); // beside the dialogue: redraws the quest HUD when a conversation ends
			GameObject social = Button("Button - Social", game.transform);
			social.AddComponent<SocialButton>();

			game.AddComponent<SparkleGameManager>();
		}

		// ---------------------------------------------------------------- 02_slotMenu
		static void SlotMenu()
		{
			Transform menu = Obj("SlotMenu").transform;
			GameObject game = GameObject.Find("GAME");
			UIPanel main = Panel("Panel - Main", menu, false);
			Transform buttons = Obj("SlotButtonsRoot", main.transform).transform;
			for (int i = 0; i < 10; i++)
			{
				GameObject b = Button("SlotButton_" + i, buttons);
				UI_IntParamButton p = b.AddComponent<UI_IntParamButton>();
				p.target = game;
				p.functionName = "pickSlot";
				p.param = i;
				b.AddComponent<UIKeyNavigation>();
				Label("Label", b.transform, "Create");
			}
			Button("Button - Create", main.transform);
			UIPanel confirm = Panel("Panel - ConfirmLoad", menu, false);
			Label("LabelLoad", confirm.transform);
			UIPanel create = Panel("Panel - CreateSlot", menu, false);
			foreach (string[] field in new[] { new[] { "TextInput_Name", "Your Name" }, new[] { "TextInput_Sparkle", "Sparkle Name" } })
			{
				GameObject input = Obj(field[0], create.transform);
				input.AddComponent<UIInput>().label = Label("Label", input.transform, field[1]);
				input.GetComponent<UIInput>().value = field[1];
			}
		}

		// ---------------------------------------------------------------- 03_playerInit and the player prefab
		static GameObject BuildPlayer()
		{
			GameObject player = Obj("PLAYER");
			player.AddComponent<SZero_rcsMaster>();
			GameObject head = Obj("Head", player.transform);
			head.tag = "Player";
			Transform look = Obj("LookTarget", player.transform).transform;
			look.position = new Vector3(0, 0, 5);
			Transform tail = Mesh("Tail", player.transform).transform;
			tail.position = new Vector3(0, 0, -1);
			Obj("Pawn", head.transform);

			Rigidbody body = head.AddComponent<Rigidbody>();
			body.useGravity = false;
			SphereCollider pickup = head.AddComponent<SphereCollider>();
			pickup.isTrigger = true;
			head.AddComponent<SphereCollider>().radius = 0.5f;
			// The controller comes first: its Start sets currentPlayer, which SparklePlayer's Start
			// uses for a loaded game (its RequireComponent adds the SparklePlayer after it).
			SparkleController controller = head.AddComponent<SparkleController>();
			controller.lookTarget = look;
			SparklePlayer sparkle = head.GetComponent<SparklePlayer>();
			sparkle.playerInstance = true;
			SparkleTail chain = head.AddComponent<SparkleTail>();
			chain._player = sparkle;
			chain.head = head.transform;
			chain.playerRoot = player.transform;
			chain.chains = new List<Transform> { tail };
			head.AddComponent<elementSwallow>().owner = sparkle;
			head.AddComponent<speedBurst>().owner = sparkle;
			head.AddComponent<immuneToAll>().owner = sparkle;
			return player;
		}
		/// <summary>The radar goes with the player: its arrows point from the player's head.</summary>
		static void FollowPlayer(GameObject player)
		{
			Transform radar = GameObject.Find("GAME/Radar").transform;
			radar.parent = player.transform.Find("Head");
			radar.localPosition = Vector3.zero;
		}
		static void MainCamera()
		{
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.transform.rotation = Quaternion.Euler(90, 0, 0);
			SparkleCamera follow = cam.AddComponent<SparkleCamera>();
			follow.target = GameObject.Find("PLAYER/Head").transform;
			follow.camOffset = new Vector3(0, 30, 0);
			follow.forwardOffset = 0;
			follow.isInstance = true;
		}
		static GameObject NewBornSegment()
		{
			GameObject segment = Mesh("newBorn_segment", null);
			SZero_randomChainSegment random = segment.AddComponent<SZero_randomChainSegment>();
			for (int i = 0; i < 26; i++)
				random.rndElements.Add(new randomChainElementDefinition { o = Mesh("newBorn_deco_" + i, null), isWing = i % 4 == 3, rndScale = true });
			return segment;
		}

		// ---------------------------------------------------------------- 04_gameMenu
		static void GameMenu()
		{
			Transform menu = Obj("GameMenu").transform;
			GameObject game = GameObject.Find("GAME");
			UIPanel main = Panel("Panel - Main", menu);
			Button("Button - World_n", main.transform);
			Button("Button - Options_n", main.transform);

			UIPanel hud = Panel("Panel - GUI", menu);
			GameObject quest = Obj("Window_quest_", hud.transform);
			quest.AddComponent<UIAnchor>();
			Label("Quest_label", quest.transform);
			Label("Quest_progress", quest.transform);
			Sprite("questSeparator", quest.transform);
			Add<ParticleSystem>("skillParticles", Sprite("skillIndicator", hud.transform).transform);
			Sprite("UISlicedSprite_AutoSwim", hud.transform);
			Button("Button - GeneLab", hud.transform);

			UIPanel world = Panel("Panel - World", menu);
			for (int i = 0; i < 10; i++)
			{
				GameObject b = Button("Button - Level_" + i, world.transform);
				updateWorldLevelButtonIcon icon = b.AddComponent<updateWorldLevelButtonIcon>();
				icon.levelToCheckID = i;
				icon.lockedSpriteName = "level_locked";
				icon.lockedSpriteColor = Color.gray;
				icon.unlockedSpriteName = "level_unlocked";
				icon.unlockedSpriteColor = Color.white;
				icon.optionalCollider = b.GetComponent<BoxCollider>();
				icon.uib = b.GetComponent<UIButton>();
				icon.ukn = b.AddComponent<UIKeyNavigation>();
			}

			UIPanel confirmLevel = Panel("Panel - confirmLevel", menu);
			Label("Label_confirmLevel", confirmLevel.transform);
			Wire(Button("Button - LoadLevelYes_n", confirmLevel.transform), game, "confirmLevel");
			UIPanel confirmChange = Panel("Panel - confirmChangeLevel", menu);
			Label("Label_confirmChangeLevel", confirmChange.transform);
			Wire(Button("Button - ConfirmYes_n", confirmChange.transform), game, "confirmChangeLevel", 1);
			UIPanel passed = Panel("Panel - PassedLevel", menu);
			GameObject ok = Button("PassedLevelOKButton", passed.transform);
			ok.AddComponent<UI_tutorialFinishedOKButton>();
			Wire(ok, ok, "okey");

			UIPanel options = Panel("Panel - Options", menu);
			Sprite("HOVER", Button("Button - ApplyOptions", options.transform).transform);

			UIPanel achievements = Panel("Panel - Achivements", menu);
			GameObject page = Obj("Window_achivement", Obj("Achivements_scrollView", achievements.transform).transform);
			page.AddComponent<UIAnchor>();
			Label("Achivement_label", page.transform);
			Label("Achivement_description", page.transform);
			Sprite("achivementSprite", page.transform);

			UIPanel questLog = Panel("Panel - QuestLog", menu);
			GameObject entry = Obj("Window_questLog", Obj("QuestLog_scrollView", questLog.transform).transform);
			Label("Quest_label", entry.transform);
			Label("Quest_state", entry.transform);
			Sprite("successSprite", entry.transform);
			Sprite("separator", entry.transform);

			UIPanel geneLab = Panel("Panel - GeneLab", menu);
			Button("Button - GeneLab_n ", geneLab.transform);
			UIPanel mixerPanel = Panel("Panel - GeneMixer", menu, true, true);
			geneMixer mixer = Add<geneMixer>("GeneMixer", mixerPanel.transform);
			mixer.myPanel = mixerPanel;
			mixer.genLabPanel = geneLab;
			mixer.newGeneColorSprite = Sprite("newGeneColor", mixer.transform);
			mixer.geneColorParticles = Add<ParticleSystem>("geneParticles", mixer.transform);
			mixer.neededPointsLabel = Label("neededPoints", mixer.transform);
			foreach (string colour in new[] { "green", "red", "blue" })
				foreach (string kind in new[] { "Available", "Selected" })
					typeof(geneMixer).GetField(colour + kind).SetValue(mixer, Label(colour + kind, mixer.transform));
			foreach (string stat in new[] { "Attack", "Defence", "Speed", "Throtle", "Agility", "Streamlining", "AbsorptionRange", "AbsorptionFrequency" })
			{
				typeof(geneMixer).GetField("stat" + stat).SetValue(mixer, Label("stat" + stat, mixer.transform));
				typeof(geneMixer).GetField("stat" + stat + "Signature").SetValue(mixer, Sprite("stat" + stat + "Signature", mixer.transform));
			}

			GameObject controls = Obj("ControllerInputs", menu);
			universalControllerInputs controllerInputs = controls.AddComponent<universalControllerInputs>();
			controllerInputs.tracker = controls.AddComponent<menuDITracker>();
			controllerInputs.defaultPanel = main;
			controllerInputs.panelsToHide = new List<UIPanel> { world, options, achievements, questLog };
			controllerInputs.selectOnHide = GameObject.Find("Button - World_n");
		}

		// ---------------------------------------------------------------- the levels
		static void Level()
		{
			Transform scene = Obj("SCENE").transform;
			Obj("LIGHT", scene).AddComponent<Light>();
			Mesh("BGPlane", scene);
			GameObject plane = Obj("worldPlane", scene);
			plane.layer = 8;
			BoxCollider planeCollider = plane.AddComponent<BoxCollider>();
			planeCollider.size = new Vector3(1000, 0.1f, 1000);
			planeCollider.isTrigger = true;
			GameObject logic = Obj("Game", scene);
			SZero_optimisation layers = logic.AddComponent<SZero_optimisation>();
			for (int i = 0; i < 10; i++) layers.layers.Add(Obj(i.ToString(), logic.transform).transform);
			GameObject end = Obj("EndEntity", scene);
			GameObject outro = Obj("Outro", end.transform);
			SZero_endMoviePlayback movie = outro.AddComponent<SZero_endMoviePlayback>();
			movie.endTXT1_mat = Add<SpriteRenderer>("EndText1", outro.transform);
			movie.endTXT2_mat = Add<SpriteRenderer>("EndText2", outro.transform);
			end.SetActive(false);
			logic.AddComponent<SZero_Game>().endGameEntity = end;
			logic.AddComponent<unpauseOnEnable>();
		}

		// ---------------------------------------------------------------- 00_gallery
		static void Gallery()
		{
			Transform ui = Obj("GalleryMenu").transform;
			UIPanel gallery = Panel("Panel - Gallery", ui, false);
			gallery.alpha = 1;
			Label("setName", gallery.transform);
			Label("setDate", gallery.transform);
			GameObject manager = GameObject.Find("SZero_galleryManager");
			Wire(Button("Button - next", gallery.transform), manager, "nextSet");
			Wire(Button("Button - previous", gallery.transform), manager, "previousSet");
			Wire(Button("Button - viewMode_n", gallery.transform), manager, "enterViewMode");
			Panel("Panel - Back", ui, false).alpha = 1;
			Transform pivot = Obj("GalleryPivot").transform;
			GameObject cam = Obj("Gallery Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<MouseOrbitImproved>().target = pivot;
		}
	}
}
