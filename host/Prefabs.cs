using System;
using UnityEngine;
using static Host.Make;

namespace Host
{
    /// <summary>
    /// The prefabs and resources the scripts load or hold, made once as assets. The tuning numbers
    /// are plain values chosen so that a run plays as the scripts mean it to.
    /// </summary>
    public static class Prefabs
    {
        public static GameObject PrefabsList, SkidMark, Spark, CarFlames;
        public static GameObject[] PlayerCars, IACars, Rims;

        /// <summary>Makes every asset and registers the resources the loaders ask for.</summary>
        public static void Load()
        {
            Engine.Build(() =>
            {
                SkidMark = Engine.Asset(Obj("SkidMark"));
                SkidMark.SetActive(false);
                Spark = Effect("Spark");
                CarFlames = Effect("CarFlames");
                Rims = new GameObject[3];
                for (int i = 0; i < Rims.Length; i++)
                {
                    Rims[i] = Engine.Asset(Obj("Rim" + (i + 1)));
                    Rims[i].tag = "PlayerCarRin";
                }
                PlayerCars = new GameObject[(int)ePlayerCarType.MaxCars];
                for (int i = 0; i < PlayerCars.Length; i++) PlayerCars[i] = Engine.Asset(PlayerCar((ePlayerCarType)i));
                IACars = new GameObject[3];
                for (int i = 0; i < IACars.Length; i++) IACars[i] = Engine.Asset(IACar("IACar" + (i + 1)));

                PrefabsList = Obj("PrefabsList");
                PrefabsList.tag = "PrefabsList";
                PrefabsList list = PrefabsList.AddComponent<PrefabsList>();
                foreach (eRoadType road in Enum.GetValues(typeof(eRoadType)))
                {
                    GameObject prefab = Obj(road.ToString());
                    prefab.tag = "Road";
                    prefab.AddComponent<MeshRenderer>();
                    string field = road.ToString().Replace("Road", "Roads");
                    Set(list, field, new[] { Engine.Asset(prefab) });
                }
                Set(list, "PlayerCars", PlayerCars);
                Set(list, "IACars", IACars);
                Set(list, "SkidMark", SkidMark);
                Set(list, "Spark", Spark);
                Set(list, "CarFlames", CarFlames);
                Engine.AddResource("PrefabsList", Engine.Asset(PrefabsList));

                GameObject music = Obj("MusicSource");
                music.AddComponent<AudioSource>();
                MusicController mc = music.AddComponent<MusicController>();
                AudioClip[] tracks = new AudioClip[4];
                for (int i = 0; i < tracks.Length; i++)
                {
                    tracks[i] = Engine.NewClip("tr" + (i + 1));
                    Engine.AddResource("Music/tr" + (i + 1), tracks[i]);
                }
                Set(mc, "MenuMusic", Engine.NewClip("menu"));
                Set(mc, "IngameMusic", tracks);
                Engine.AddResource("MusicSource", Engine.Asset(music));

                foreach (string name in new[] { "PrefabsObjects", "PrefabsPlayerCars", "PrefabsIAcars", "PrefabsRoads" })
                    Engine.AddResource(name, Engine.Asset(Obj(name)));
            });
        }

        static GameObject Effect(string name)
        {
            GameObject fx = Obj(name);
            fx.AddComponent<ParticleSystem>();
            fx.AddComponent<ParticleDestroyer>();
            return Engine.Asset(fx);
        }

        /// <summary>
        /// A player car: rear-wheel torque pushes its Rigidbody; at top engine speed in the last gear
        /// it runs near 100 m/s (200 KPH on the car's own speedometer), 15% more at engine level 3.
        /// </summary>
        static GameObject PlayerCar(ePlayerCarType type)
        {
            int index = (int)type;
            float maxRPM = 7000 + 1000 * index;
            GameObject car = Obj(type.ToString());
            car.tag = "PlayerCar";
            car.layer = PlayerCarLayer;
            CarController cc = car.AddComponent<CarController>();
            car.AddComponent<Rigidbody>().mass = 1000;
            BoxCollider box = car.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.4f, 0);
            box.size = new Vector3(2, 1, 4.4f);
            car.AddComponent<AudioSource>().clip = Engine.NewClip("engine");
            car.AddComponent<AudioListener>();

            GameObject body = Obj("PlayerCarBody", car, 0, 0.4f, 0);
            body.AddComponent<MeshRenderer>().sharedMaterials = new[] { Engine.NewMaterial("Body") };
            Set(cc, "_carType", type);
            Set(cc, "_body", body);
            Set(cc, "_playerCarBody", body.transform);
            Set(cc, "_exhaust1", Obj("Exhaust1", car, -0.4f, 0.2f, -2.2f).transform);
            Set(cc, "_exhaust2", Obj("Exhaust2", car, 0.4f, 0.2f, -2.2f).transform);

            cc.wheelFL = Wheel(car, "FL", -0.8f, 1.4f);
            cc.wheelFR = Wheel(car, "FR", 0.8f, 1.4f);
            cc.wheelRL = Wheel(car, "RL", -0.8f, -1.4f);
            cc.wheelRR = Wheel(car, "RR", 0.8f, -1.4f);

            ConfigurationCar config = new ConfigurationCar();
            config.velocityInfo = new float[4];
            for (int level = 0; level <= 3; level++) config.velocityInfo[level] = maxRPM * (1 + 0.05f * level) * 0.01f;
            config.rimsFront = new[] { new ConfigurationCar.RimsCar { carType = type, radius = new[] { 1f, 1.1f, 0.9f } } };
            cc.engine = new CarController.Engine();
            cc.engine.gearRatios = new[] { 10f, 6.5f, 4.5f, 3.3f, 2.6f };
            cc.engine.minRPM = 2500;
            Set(cc.engine, "_force", 4000 + 800 * index);
            Set(cc.engine, "_maxRPM", maxRPM);
            Set(cc.engine, "configCar", config);
            cc.breakSystem = Set(new CarController.BreakSystem(), "_breakForce", 30 + 5 * index);
            cc.handling = Set(new CarController.Handling(), "_handlingForce", 20 + 2 * index);
            Set(cc, "configCar", config);
            Set(cc, "rimsPrefabs", Rims);

            cc.rearLights = new[] { Obj("RearLightL", car, -0.7f, 0.5f, -2.2f).AddComponent<Light>(), Obj("RearLightR", car, 0.7f, 0.5f, -2.2f).AddComponent<Light>() };
            cc.frontLights = new[] { Obj("FrontLightL", car, -0.7f, 0.5f, 2.2f).AddComponent<Light>(), Obj("FrontLightR", car, 0.7f, 0.5f, 2.2f).AddComponent<Light>() };
            GameObject neonL = Obj("NeonL", car, -1f, 0.1f, 0), neonR = Obj("NeonR", car, 1f, 0.1f, 0);
            neonL.AddComponent<VolumetricLines.VolumetricLineBehavior>();
            neonR.AddComponent<VolumetricLines.VolumetricLineBehavior>();
            Set(cc, "neonLights", new[] { neonL, neonR });

            // Traffic left 30 behind this car goes back to the pool.
            GameObject delete = Obj("IACarDelete", car, 0, 0, -30);
            Trigger(delete, new Vector3(60, 10, 4));
            delete.AddComponent<IACarDelete>();
            return car;
        }

        static CarController.Wheel Wheel(GameObject car, string name, float x, float z)
        {
            WheelCollider collider = Obj("Collider" + name, car, x, 0, z).AddComponent<WheelCollider>();
            collider.radius = 0.35f;
            collider.suspensionDistance = 0.2f;
            CarController.Wheel wheel = new CarController.Wheel();
            wheel.transform = Obj("Wheel" + name, car, x, 0, z).transform;
            wheel.collider = collider;
            wheel.isFront = z > 0;
            wheel.isLeft = x < 0;
            return wheel;
        }

        static GameObject IACar(string name)
        {
            GameObject car = Obj(name);
            car.tag = "IACar";
            car.layer = IACarLayer;
            IACarController ia = car.AddComponent<IACarController>();
            BoxCollider box = car.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.75f, 0);
            box.size = new Vector3(2, 1.5f, 4.5f);
            car.AddComponent<AudioSource>().maxDistance = 60;
            Set(ia, "m_mask", Cars);
            ia._lights = new IACarController.IACarLight
            {
                TurnLeft = Obj("TurnLeft", car, -0.8f, 0.6f, -2.2f),
                TurnRight = Obj("TurnRight", car, 0.8f, 0.6f, -2.2f),
                BrakeLeft = Obj("BrakeLeft", car, -0.6f, 0.6f, -2.2f),
                BrakeRight = Obj("BrakeRight", car, 0.6f, 0.6f, -2.2f)
            };
            return car;
        }

        /// <summary>The race HUD: labels, gauges, the countdown and the three control layouts.</summary>
        public static GameObject Hud()
        {
            GameObject root = Obj("GuiInGame");
            GameObject panel = Obj("Panel", root, 0, 1000, 0);
            HUD hud = root.AddComponent<HUD>();
            LabelsHud labels = root.AddComponent<LabelsHud>();
            Set(hud, "Layer", UI);
            Set(labels, "LabelSpeed", Label("LabelSpeed", panel, -7, 2.5f));
            Set(labels, "LabelScore", Label("LabelScore", panel, -7, 4.5f));
            Set(labels, "LabelDistance", Label("LabelDistance", panel, -7, 3.5f));
            GameObject timer = Obj("Timer", panel, -3, 4.5f);
            Set(labels, "LabelTimer", Label("LabelTimer", timer, 0, 0, "Time"));
            Set(labels, "levelHealth", Set(Obj("HealthBar", panel, -1, 4.5f).AddComponent<LevelBarHealth>(), "_healthBar", Engine.NewMaterial("HealthBar")));
            string[] bars = { "HighSpeedTime", "OppositeDistance", "OverTakes" };
            for (int i = 0; i < bars.Length; i++)
            {
                GameObject bar = Obj(bars[i] + "Bar", panel, -6, 1 - i);
                bar.AddComponent<ShowBar>();
                Set(labels, bars[i] + "Bar", bar.GetComponent<ShowBar>());
                Set(labels, "Label" + bars[i], Label("Label" + bars[i], bar, 0, 0, "0"));
            }
            SpriteRenderer needle = Image("AgujaTacometro", panel, 0, -4);
            needle.gameObject.AddComponent<Tachometer>();
            Set(labels, "agujaTacometro", needle);
            Set(labels, "agujaOil", Image("AgujaOil", panel, 1.5f, -4).gameObject);
            Set(labels, "carDamage", Image("CarDamage", panel, -1.5f, -4));

            CountDown countDown = Obj("CountDown", panel, 0, 1).AddComponent<CountDown>();
            Set(countDown, "_count_3", Label("Count3", countDown.gameObject, 0, 0, "3").gameObject);
            Set(countDown, "_count_2", Label("Count2", countDown.gameObject, 0, 0, "2").gameObject);
            Set(countDown, "_count_1", Label("Count1", countDown.gameObject, 0, 0, "1").gameObject);
            Set(countDown, "_count_go", Label("CountGo", countDown.gameObject, 0, 0, "GO").gameObject);

            GameObject input1 = Obj("Input1", panel), input2 = Obj("Input2", panel), input3 = Obj("Input3", panel);
            Button("area_accelerate", input1, 4, -1.5f, 8, 7);
            Button("area_brake", input1, -4, -1.5f, 8, 7);
            Button("btn_left", input2, -6, -3.5f);
            Button("btn_right", input2, -3.5f, -3.5f);
            Button("btn_brake", input2, 3.5f, -3.5f);
            Button("btn_accelerate", input2, 6, -3.5f);
            Button("area_turn_left", input3, -4, -1.5f, 8, 7);
            Button("area_turn_right", input3, 4, -1.5f, 8, 7);
            Button("btn_brake", input3, 0, 3);
            Set(hud, "Input1", input1);
            Set(hud, "Input2", input2);
            Set(hud, "Input3", input3);
            Button("btn_horn", panel, 3, 4);
            Button("btn_camara", panel, 5, 4);
            Button("btn_pause", panel, 7, 4);
            return root;
        }

        /// <summary>End of a run: the summary labels and restart, main menu and remove ads.</summary>
        public static GameObject EndGame()
        {
            GameObject root = Obj("GuiEndGame");
            GameObject panel = Obj("Panel", root, 0, 1000, 0);
            GuiEndGame gui = root.AddComponent<GuiEndGame>();
            LabelsGuiEndGame labels = root.AddComponent<LabelsGuiEndGame>();
            Set(gui, "Layer", UI);
            Set(gui, "_btn_removeads", Button("btn_removeads", panel, 4, -3.5f));
            Button("btn_restart", panel, -4, -3.5f);
            Button("btn_mainmenu", panel, 0, -3.5f);
            Set(labels, "LabelMoney", Label("LabelMoney", panel, 0, 4));
            Set(labels, "LabelScore", Label("LabelScore", panel, 0, 3));
            string[] rows = { "Distance", "HighSpeedTime", "OverTakes", "OppositeDistance", "Checkpoints" };
            for (int i = 0; i < rows.Length; i++)
            {
                Set(labels, "InfoLabel" + rows[i], Label("InfoLabel" + rows[i], panel, -2, 2 - i));
                Set(labels, "MoneyLabel" + rows[i], Label("MoneyLabel" + rows[i], panel, 2, 2 - i));
            }
            return root;
        }

        /// <summary>The options screen, which is also the pause panel of a race.</summary>
        public static GameObject Options()
        {
            GameObject root = Obj("GuiInGameOptions");
            GameObject panel = Obj("Panel", root, 0, 1000, 0);
            GuiInGameOptions gui = root.AddComponent<GuiInGameOptions>();
            Set(gui, "Layer", UI);
            Set(gui, "_btn_back", Button("btn_back", panel, -6, -4));
            Set(gui, "_btn_mainmenu", Button("btn_mainmenu", panel, -6, -4));
            Set(gui, "_btn_resume", Button("btn_resume", panel, 0, -4));
            Set(gui, "_btn_restart", Button("btn_restart", panel, 6, -4));
            Button("btn_cruz", panel, 7, 2.5f);
            Set(gui, "_btn_input1", Toggle("btn_inputmode1", panel, -4, 0));
            Set(gui, "_btn_input2", Toggle("btn_inputmode2", panel, 0, 0));
            Set(gui, "_btn_input3", Toggle("btn_inputmode3", panel, 4, 0));
            Set(gui, "_btn_sound", Toggle("btn_sound", panel, -4, 2.5f));
            Set(gui, "_btn_music", Toggle("btn_music", panel, 0, 2.5f));
            Set(gui, "_btn_vibrate", Toggle("btn_vibrate", panel, 4, 2.5f));
            return root;
        }

        /// <summary>The reward popup; accepting it (or the back key) gives the coins.</summary>
        public static GameObject Rewards()
        {
            GameObject root = Obj("GUIRewards", null, 0, 1000, -1);
            root.tag = "GUIRewards";
            root.AddComponent<GUIRewards>();
            Label("LabelRewards", root, 0, 0, "+1500");
            Button("btn_accept", root, 0, -2);
            return Engine.Asset(root);
        }
    }
}
