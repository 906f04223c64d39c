using UnityEngine;
using static Host.Make;

namespace Host
{
    /// <summary>
    /// The engine's part: a builder for every scene the scripts load, making only the objects the
    /// scripts look up or hold.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Registers the scenes and resources and opens the first scene.</summary>
        public static void Boot(bool mainLoader)
        {
            Prefabs.Load();
            Engine.Scenes["0_PreLoading"] = PreLoading;
            Engine.Scenes["1_Loading"] = () => Loading(mainLoader);
            Engine.Scenes["2_MainMenu"] = MainMenu;
            Engine.Scenes["3_CarSelection"] = CarSelection;
            Engine.Scenes["SceneModeSelection"] = ModeSelection;
            Engine.Scenes["SceneTimeSelection"] = TimeSelection;
            Engine.Scenes["SceneInputSelection"] = InputSelection;
            Engine.Scenes["SceneOptions"] = () => { GuiCamera(); Prefabs.Options().transform.position = Vector3.zero; };
            Engine.Scenes["SceneStore"] = Store;
            Engine.Scenes["SceneInGame"] = () => InGame(false);
            Engine.Scenes["SceneInGameNight"] = () => InGame(true);
            Engine.LoadScene("0_PreLoading");
        }

        static void PreLoading()
        {
            Obj("PreLoading").AddComponent<PreLoading>();
            Obj("CGAds").AddComponent<CGAds>();
            GameObject leaderBoard = Obj("LeaderBoard");
            leaderBoard.AddComponent<LeaderBoard>();
            GameObject fps = Obj("FPS", leaderBoard);
            Set(fps.AddComponent<FPS>(), "text", fps.AddComponent<TextMesh>());
        }

        static void Loading(bool mainLoader)
        {
            TextMesh number = Label("LoadingTextNumber", null, 0, 0, "0 %");
            GameObject arrow = Obj("ProgressArrow");
            if (mainLoader)
            {
                Main main = Obj("Main").AddComponent<Main>();
                Set(main, "text", number);
                Set(main, "_progressBar", Engine.NewMaterial("ProgressBar"));
                Set(main, "_progressArrow", arrow);
            }
            else
            {
                MainCoRutine loader = Obj("MainCoRutine").AddComponent<MainCoRutine>();
                Set(loader, "loadingTextNumber", number);
                Set(loader, "loadingText", Label("LoadingText", null, 0, -1, "Loading"));
                Set(loader, "_progressArrow", arrow);
            }
        }

        static void InfoAds(string scene)
        {
            Set(Obj("InfoAdsScene").AddComponent<InfoAdsScene>(), "nameScene", scene);
        }

        static void MainMenu()
        {
            GuiCamera();
            InfoAds("2_MainMenu");
            GameObject gui = Gui("GuiMainMenu");
            GuiMainMenu menu = gui.AddComponent<GuiMainMenu>();
            Button("btn_play", gui, 0, 1);
            Button("btn_options", gui, -4, -1);
            Button("btn_leaderboard", gui, 0, -1);
            Set(menu, "_btn_rate", Button("btn_rate", gui, 4, -1));
            Button("btn_share", gui, -4, 3.5f);
            Button("btn_rewardAds", gui, 4, 3.5f);
            Set(menu, "_btn_removeads", Button("btn_removeads", gui, 7, 3.5f));
            Set(menu, "GuiInGameOptionsType", Engine.Asset(Prefabs.Options()));
            Set(menu, "GUIRewards", Prefabs.Rewards());

            // Three cars loop through the end trigger and come back from the start points.
            GameObject anim = Obj("MenuAnimation", null, 0, 0, 60);
            Trigger(anim, new Vector3(30, 10, 2));
            MenuAnimation menuAnimation = anim.AddComponent<MenuAnimation>();
            GameObject[] starts = new GameObject[6];
            for (int i = 0; i < starts.Length; i++) starts[i] = Obj("InitialPos" + i, null, -4 + 4 * (i % 3), 0, -60);
            Set(menuAnimation, "initialPos", starts);
        }

        static void CarSelection()
        {
            GuiCamera();
            InfoAds("3_CarSelection");
            GameObject cam = Obj("Main Camera", null, -0.2000211f, 1.680671f, -7.085715f);
            cam.transform.rotation = Quaternion.Euler(13.73f, 0, 0);
            cam.AddComponent<Camera>();
            DragMouseOrbit orbit = cam.AddComponent<DragMouseOrbit>();
            cam.AddComponent<CameraCarSelection>();
            GameObject initialPos = Obj("InitialPosCam", null, -0.2000211f, 1.680671f, -7.085715f);
            initialPos.transform.rotation = Quaternion.Euler(13.73f, 0, 0);
            GameObject plate = Obj("Matricula", null, 3, 0.6f, 0);
            plate.transform.rotation = Quaternion.Euler(0, -90, 0);
            GameObject pedestal = Obj("Base");
            BoxCollider support = pedestal.AddComponent<BoxCollider>();
            support.center = new Vector3(0, -0.1f, 0);
            support.size = new Vector3(6, 0.2f, 6);
            orbit.target = pedestal.transform;
            for (int i = 0; i < 2; i++)
            {
                GameObject light = Obj("SpotLight" + i, null, -3 + 6 * i, 4, -3);
                light.tag = "Lights";
                light.AddComponent<Light>();
                light.AddComponent<SpotLightLookAt>();
            }

            GameObject gui = Gui("GuiCarSelection");
            GuiCarSelection sel = gui.AddComponent<GuiCarSelection>();
            Set(sel, "Layer", UI);
            Set(sel, "_base", pedestal.transform);
            Set(sel, "LabelMoney", Label("LabelMoney", gui, 5, 4.5f));
            Button("btn_back", gui, -7, 4.5f);
            GameObject right = Button("btn_right", gui, 7, 0), left = Button("btn_left", gui, -7, 0);
            GameObject patente = Button("btn_Patente", gui, -7, -2), store = Button("btn_store", gui, 7, 2.5f);
            GameObject rewards = Button("btn_Rewards", gui, 7, -2);
            Set(sel, "btns_GUI1", new[] { right, left, patente, store, rewards });
            Set(sel, "btn_play", Button("btn_play", gui, 6.5f, -4.3f));
            GameObject obBuy = Obj("Ob_buy", gui, -4, -4.3f);
            Set(sel, "Ob_buy", obBuy);
            Set(sel, "btn_buy", Button("btn_buy", obBuy, 0, 0));
            Set(sel, "LabelCarPrice", Label("LabelCarPrice", obBuy, 0, 0.8f));
            string[] upgrades = { "Engine", "Handling", "Brake" };
            for (int i = 0; i < upgrades.Length; i++)
            {
                GameObject group = Obj("Upgrade" + upgrades[i], gui, -1.5f + 3 * i, -2.8f);
                Set(sel, "btn_" + upgrades[i].ToLower(), group);
                Button("btn_buyupgrade" + upgrades[i], group, 0, 0);
                Set(sel, "LabelUpgrade" + upgrades[i] + "Price", Label("LabelUpgrade" + upgrades[i] + "Price", gui, -1.5f + 3 * i, -2));
                GameObject bar = Obj("Level" + upgrades[i], gui, -1.5f + 3 * i, -3.8f);
                LevelBar level = bar.AddComponent<LevelBar>();
                Set(level, "_nombre", upgrades[i] == "Engine" ? "Speed" : upgrades[i]);
                Set(level, "_minLevel", 0f);
                Set(level, "_maxLevel", upgrades[i] == "Engine" ? 100f : upgrades[i] == "Brake" ? 60f : 40f);
                Set(level, "_imgLevel", Obj("ImgLevel", bar).transform);
                Set(level, "_imgNextLevel", Obj("ImgNextLevel", bar).transform);
                Set(level, "_imgMaxLevel", Obj("ImgMaxLevel", bar).transform);
                Set(level, "_labelNombre", Label("LabelNombre", bar, 0, -0.6f));
                Set(sel, upgrades[i] == "Engine" ? "_levelSpeed" : "_level" + upgrades[i], level);
            }
            Button("btn_PrevRin", gui, -4.5f, -1.7f, 1, 1);
            Button("btn_NextRin", gui, -3, -1.7f, 1, 1);
            Button("area_rotation", gui, -2, 0.5f, 6, 3);
            GameObject confirm = Obj("GuiConfirm");
            Label("LabelConfirm", confirm, 0, 1, "Buy?");
            Button("btn_confirm_yes", confirm, -1.5f, 0).transform.localPosition = new Vector3(-1.5f, 0, -1);
            Button("btn_confirm_no", confirm, 1.5f, 0).transform.localPosition = new Vector3(1.5f, 0, -1);
            Set(sel, "GuiConfirmPrefab", Engine.Asset(confirm));
            Set(sel, "GUIRewards", Prefabs.Rewards());

            // The panels the top bar slides in and out, and the paint and neon sliders.
            GameObject topBar = Obj("TopBar", gui);
            TopBarAnimation topBarAnimation = topBar.AddComponent<TopBarAnimation>();
            Button("ConfigShow", gui, -7, 3.3f, 1, 0.8f);
            Button("ConfigShowInfoBar", gui, -5.5f, 3.3f, 1, 0.8f);
            Button("btn_color", gui, -4, 3.3f, 1, 0.8f);
            Button("btn_Neon", gui, -2.5f, 3.3f, 1, 0.8f);
            Button("DragCollider", gui, -1, 3.3f, 1, 0.8f);
            GameObject paint = Obj("RGBBar", gui), neon = Obj("RGBNeon", gui);
            Set(topBarAnimation, "animTopBar", topBar.AddComponent<Animator>());
            Set(topBarAnimation, "animInfoBar", Obj("InfoBar", gui).AddComponent<Animator>());
            Set(topBarAnimation, "animRGBBar", paint.AddComponent<Animator>());
            Set(topBarAnimation, "animRGBNeon", neon.AddComponent<Animator>());
            Sliders(paint.AddComponent<RGBBar>(), paint, "", 2.5f);
            RGBBarNeon neonBars = neon.AddComponent<RGBBarNeon>();
            Sliders(neonBars, neon, "Neon", -0.3f);
            Set(neonBars, "sprites", new[] { Blank("with neon"), Blank("without neon") });
            Set(neonBars, "spriterenderer", Button("Btn_WithNeon", neon, 5.8f, -1, 1, 1).GetComponent<SpriteRenderer>());
        }

        /// <summary>Red, green and blue tracks, each a selector between two limits over a bar.</summary>
        static void Sliders(MonoBehaviour bars, GameObject panel, string suffix, float top)
        {
            string[] channels = { "Red", "Green", "Blue" };
            for (int i = 0; i < 3; i++)
            {
                float y = top - 0.7f * i;
                string c = channels[i];
                Set(bars, "limitLeft" + c, Obj("LimitLeft" + c + suffix, panel, 1.5f, y));
                Set(bars, "limitRight" + c, Obj("LimitRight" + c + suffix, panel, 5, y));
                Set(bars, "body" + c, Obj("Body" + c + suffix, panel, 1.5f, y));
                Set(bars, "selector" + c, Button("Selector" + c + suffix, panel, 1.5f, y, 0.4f, 0.6f));
            }
        }

        static void ModeSelection()
        {
            GuiCamera();
            GameObject gui = Gui("GuiModeSelection");
            GuiModeSelection sel = gui.AddComponent<GuiModeSelection>();
            Set(sel, "Layer", UI);
            Set(sel, "ImageOneWay", Button("btn_oneway", gui, -5, 0).GetComponent<SpriteRenderer>());
            Set(sel, "ImageTwoWay", Button("btn_twoway", gui, 0, 0).GetComponent<SpriteRenderer>());
            Button("btn_race", gui, 5, 0);
            Button("btn_next", gui, 6, -4);
            Button("btn_back", gui, -6, -4);

            GameObject anim = Obj("Animacion Menu", null, 0, 0, 60);
            Trigger(anim, new Vector3(30, 10, 2));
            ModeSelectionAnimation modeAnimation = anim.AddComponent<ModeSelectionAnimation>();
            string[] cars = { "_autoMedio", "_autoIzq", "_autoDer" };
            for (int i = 0; i < cars.Length; i++)
            {
                GameObject car = Obj("Auto" + i);
                car.tag = "IACar";
                car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
                Set(modeAnimation, cars[i], car);
            }
            GameObject[] starts = new GameObject[9];
            for (int i = 0; i < starts.Length; i++) starts[i] = Obj("InitialPos" + i, null, -4 + 4 * (i % 3), 0, -60);
            Set(modeAnimation, "initialPos", starts);
        }

        static void TimeSelection()
        {
            GuiCamera();
            GameObject gui = Gui("GuiTimeSelection");
            Set(gui.AddComponent<GuiTimeSelection>(), "Layer", UI);
            Button("btn_day", gui, -4, 0);
            Button("btn_night", gui, 4, 0);
            Button("btn_back", gui, -6, -4);

            GameObject panel = Gui("GuiUnlockAll");
            GuiUnlockAll unlock = panel.AddComponent<GuiUnlockAll>();
            Set(unlock, "Layer", UI);
            Set(unlock, "Controls", Obj("Controls", panel));
            Label("LabelUnlockAll", panel, 0, 3.5f, "Unlock all?");
            Button("btn_unlock_yes", panel, -2, 2.5f);
            Button("btn_unlock_no", panel, 2, 2.5f);
        }

        static void InputSelection()
        {
            GuiCamera();
            GameObject gui = Gui("GuiInputSelection");
            GuiInputSelection sel = gui.AddComponent<GuiInputSelection>();
            Set(sel, "Layer", UI);
            Set(sel, "_btn_back", Button("btn_back", gui, -6, -4));
            Set(sel, "_btn_play", Button("btn_play", gui, 6, -4));
            Set(sel, "_btn_input1", Toggle("btn_inputmode1", gui, -4, 0));
            Set(sel, "_btn_input2", Toggle("btn_inputmode2", gui, 0, 0));
            Set(sel, "_btn_input3", Toggle("btn_inputmode3", gui, 4, 0));
        }

        static void Store()
        {
            GuiCamera();
            GameObject gui = Gui("GuiStore");
            GuiStore store = gui.AddComponent<GuiStore>();
            Set(store, "Layer", UI);
            Set(store, "_labelMoney", Label("LabelMoney", gui, 5, 4.5f));
            for (int i = 1; i <= 4; i++) Button("btn_buy" + i, gui, -6 + 3 * (i - 1), 1);
            GameObject removeAds = Button("btn_remove_ads", gui, -4, -2);
            Set(Obj("RemoveAdsBadge", removeAds).AddComponent<RemoveAdsBlink>(), "_sprite", removeAds.GetComponent<SpriteRenderer>());
            Set(store, "_btn_removeads", removeAds);
            Set(store, "_btn_unlockall", Button("btn_unlock_all", gui, 0, -2));
            Set(store, "_btn_restoreTransactions", Button("btn_restoreTransactions", gui, 4, -2));
            Button("btn_back", gui, -6, -4);
        }

        /// <summary>
        /// A race: a road 20 wide with four lanes, traffic spawned ahead of the player, a checkpoint
        /// every 6000, and the HUD, pause and end panels that GUIController swaps.
        /// </summary>
        static void InGame(bool night)
        {
            GameObject guiCamera = GuiCamera();
            GUIController gui = guiCamera.AddComponent<GUIController>();
            Set(gui, "GuiInGameType", Engine.Asset(Prefabs.Hud()));
            Set(gui, "GuiEndGameType", Engine.Asset(Prefabs.EndGame()));
            Set(gui, "GuiInGameOptionsType", Engine.Asset(Prefabs.Options()));

            GameObject cam = Obj("Main Camera");
            cam.AddComponent<Camera>().orthographic = false;
            CameraController follow = cam.AddComponent<CameraController>();
            follow.Camaras = new[]
            {
                new CameraController.Camara { Altura = 4, Inclinacion = 15, DesplazamientoZ = 10, PlayerPos = false },
                new CameraController.Camara { Altura = 2.5f, Inclinacion = 8, DesplazamientoZ = 6, PlayerPos = true }
            };
            Set(follow, "skys", new[] { Engine.NewMaterial(night ? "SkyNight" : "SkyDay") });

            GameObject game = Obj("Game");
            game.AddComponent<AudioSource>();
            Game g = game.AddComponent<Game>();
            g.AnchoRoad = 20;
            g.CantidadCarriles = 4;
            object[] tuning =
            {
                "MaxHealth", 100f, "MinVelocityOverTake", 80, "MinVelocityHighSpeed", 160, "MinVelocityOppositeDistance", 100,
                "ScoreOverTake", 100, "ScoreHighSpeedTime", 20, "ScoreDistance", 1, "ScoreOppositeDistance", 2,
                "ScoreCheckpoint", 1000, "ScoreWinRace", 2000, "MaxIACarPool", 20,
                "InitialTime", 90f, "CheckpointTime", 45f, "RaceDistance", 12000f,
                "CoeficienteMoneyDay", 0.5f, "CoeficienteMoneyNight", 0.75f
            };
            for (int i = 0; i < tuning.Length; i += 2) Set(g, (string)tuning[i], tuning[i + 1]);
            foreach (string clip in new[] { "_hornSound", "_skidSound", "_backfireSound", "IACarHornSound" }) Set(g, clip, Engine.NewClip(clip));
            Set(g, "_crashSounds", new[] { Engine.NewClip("crash1"), Engine.NewClip("crash2") });

            GameObject checkPoint = Obj("CheckPoint");
            Trigger(checkPoint, new Vector3(40, 20, 4));
            checkPoint.AddComponent<CheckPoint>();

            GameObject spawner = Obj("IACarSpawner");
            Trigger(spawner, new Vector3(40, 20, 4));
            IACarSpawner s = spawner.AddComponent<IACarSpawner>();
            Set(s, "m_mask", Cars);
            s.TimeModeOptions = new IACarSpawner.IACarSpawnerOptions { CantidadAutos = 6, LargoRoad = 800 };
            s.RaceModeOptions = new IACarSpawner.IACarSpawnerOptions { CantidadAutos = 4, LargoRoad = 800 };

            GameObject spot = Obj("SpotLight", null, 10, 10, 0);
            spot.AddComponent<Light>();
            spot.AddComponent<SpotLightLookAt>();
            if (night) Obj("RoadLights", null, 0, 0, -10000);
        }
    }
}
