/*
 * Builds the level scene in code, in three stages that Build runs in order. First it makes the
 * prefab objects through Host.Prefab. Then it makes the handler objects, giving them references to
 * those prefabs together with their sounds and sprites. Last come the world objects: the HUD, the
 * camera, the starting point, the player, the money pickup and the car. Human, Weapon, Car, Hud
 * and the smaller helpers assemble named child hierarchies with Scenes.Node and Scenes.UI, and the
 * components that search for their parts depend on those names. Car and the name and position
 * constants are the only public entry points besides Build.
 */
using System;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Example
{
    // One small level as a Unity scene would hold it: the game's handlers, the HUD, a camera, the player
    // who starts at a starting point, a money pickup and a car, and the prefabs the handlers copy.
    public static class Level
    {
        /// <summary>
        /// Build and the helpers pass these same strings to Scenes.Node and Scenes.UI, so changing
        /// one renames that object in the scene.
        /// </summary>
        public const string PlayerName = "Player", CarName = "Car", PickupName = "MoneyPickup", HudName = "HUD";
        public const string StartName = "StartingPoint", CameraName = "MainCamera";
        /// <summary>
        /// The three positions share y 0. The pickup sits 10 units along z from the start, at z 15
        /// against z 5, and the car sits 6 units along x, at x 16 against x 10.
        /// </summary>
        public static readonly Vector3 StartPosition = new Vector3(10, 0, 5);
        public static readonly Vector3 PickupPosition = new Vector3(10, 0, 15);
        public static readonly Vector3 CarPosition = new Vector3(16, 0, 5);

        /// <summary>
        /// Registered in Scenes.Register as the scene named "Level". It is the scene the main
        /// menu's SceneChanger names.
        /// </summary>
        public static void Build()
        {
            // Prefabs: assets outside the scene that the handlers copy.
            GameObject weapons = Host.Prefab(WeaponContainer);
            // Bullet and rocket are built by the same Projectile helper and differ only in their
            // name.
            GameObject bullet = Host.Prefab(() => Projectile("Bullet"));
            GameObject rocket = Host.Prefab(() => Projectile("Rocket"));
            // The flash and the explosion are each a bare node carrying only a Light.
            GameObject flash = Host.Prefab(() => Scenes.Node("WeaponFlash", null, typeof(Light)));
            GameObject explosion = Host.Prefab(() => Scenes.Node("Explosion", null, typeof(Light)));
            GameObject wave = Host.Prefab(ExpansiveWave);
            // This is built at the origin and named MoneyGetter, so it is a separate object from
            // the scene's MoneyPickup. ActorHandler keeps its ItemGetter component.
            GameObject money = Host.Prefab(() => MoneyPickup("MoneyGetter", Vector3.zero));
            GameObject blood = Host.Prefab(() => Scenes.Node("Blood", null, typeof(Renderer), typeof(SimulatedBlood)));
            GameObject human = Host.Prefab(() => Human("Human", SystemEnums.cHumanType.AI));
            GameObject policeman = Host.Prefab(Policeman);

            // Handlers, before the HUD: GuiHandler asks ActorHandler at its Start whether there is police.
            // A CursorHandler of its own, or TotalHandler would add one to itself and so outlive the level.
            Scenes.Node("TotalHandler", null, typeof(TotalHandler));
            Scenes.Node("Cursor", null, typeof(CursorHandler));
            // ActorHandler receives components taken from the prefab objects, not the GameObjects
            // themselves, unlike WeaponHandler below.
            var actors = Scenes.Node("ActorHandler", null, typeof(ActorHandler)).GetComponent<ActorHandler>();
            actors.ItemGetterPrefab = money.GetComponent<ItemGetter>();
            actors.simulatedBloodPrefab = blood.GetComponent<SimulatedBlood>();
            // Each list gets exactly one entry: one AI human and one policeman.
            actors.HumanTypePrefabList.Add(human.GetComponent<HumanType>());
            actors.PolicemanPrefabList.Add(policeman.GetComponent<HumanType>());
            Scenes.Node("VehicleHandler", null, typeof(VehicleHandler));
            Scenes.Node("VRInputHandler", null, typeof(VRInputHandler));
            var weaponHandler = Scenes.Node("WeaponHandler", null, typeof(WeaponHandler)).GetComponent<WeaponHandler>();
            // WeaponHandler's fields take the prefab GameObjects directly.
            weaponHandler.weaponContainerPrefab = weapons;
            weaponHandler.bulletPrefab = bullet;
            weaponHandler.rocketPrefab = rocket;
            weaponHandler.weaponFlashPrefab = flash;
            weaponHandler.ExplosionPrefab = explosion;
            weaponHandler.ExpansiveWavePrefab = wave;
            var sounds = Scenes.Node("SoundHandler", null, typeof(SoundHandler)).GetComponent<SoundHandler>();
            // Makes four children under SoundHandler, each named after its own clip. Of these,
            // only PoliceSiren is set to loop.
            foreach (string name in new[] { "MoneyIncreaseSound", "ExplosionSound", "StrikeSound", "PoliceSiren" })
                Sound(Scenes.Node(name, sounds.transform), name).loop = name == "PoliceSiren";
            // Each scream list holds a single clip.
            sounds.maleScreamAudioList.Add(Clip("MaleScream"));
            sounds.femaleScreamAudioList.Add(Clip("FemaleScream"));
            var textures = Scenes.Node("TextureHandler", null, typeof(TextureHandler)).GetComponent<TextureHandler>();
            // These sprites carry nothing but their names.
            textures.strikeButtonTexture = new Sprite { name = "StrikeButton" };
            textures.shootWeaponButtonTexture = new Sprite { name = "ShootButton" };
            textures.invissibleTexture = new Sprite { name = "Invisible" };

            // The world.
            Hud();
            // The camera sits 2 units up and 5 units back from the origin. It also carries blur,
            // camera handling and a VRDisabler.
            GameObject camera = Scenes.Node(CameraName, null, new Vector3(0, 2, -5), typeof(Camera), typeof(BlurOptimized), typeof(CameraHandler), typeof(VRDisabler));
            // Unity's Camera.main looks a camera up by this tag.
            camera.tag = "MainCamera";
            // The starting point is placed at StartPosition and is made visible through its
            // Renderer.
            Scenes.Node(StartName, null, StartPosition, typeof(Renderer), typeof(StartingPoint));
            // The player is the only human built with the manual type. Every other human in the
            // scene comes from the AI prefabs.
            Human(PlayerName, SystemEnums.cHumanType.manual);
            // Uses PickupName and a world position, unlike the MoneyGetter prefab, which stays at
            // the origin.
            MoneyPickup(PickupName, PickupPosition);
            Car(CarPosition);
        }

        /// <summary>
        /// 4410 samples at 44100 Hz on one channel gives a clip of 0.1 seconds. The final false
        /// asks for a clip that is not streamed.
        /// </summary>
        static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }

        /// <summary>
        /// Adds an AudioSource with a fresh clip under the given name. It returns the source so
        /// that callers can set further options, such as loop for the siren.
        /// </summary>
        static AudioSource Sound(GameObject g, string clip)
        {
            var source = g.AddComponent<AudioSource>();
            source.clip = Clip(clip);
            source.playOnAwake = false;
            return source;
        }

        /// <summary>
        /// The center and size are in the object's local space. Leaving trigger at its default of
        /// false gives a solid collider.
        /// </summary>
        static void Box(GameObject g, Vector3 center, Vector3 size, bool trigger = false)
        {
            var box = g.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = trigger;
        }

        /// <summary>
        /// Always makes a trigger. The callers use a radius of 0.5 for projectiles, 4 for the
        /// expansive wave and 1 for the pickup detector.
        /// </summary>
        static void Sphere(GameObject g, float radius)
        {
            var sphere = g.AddComponent<SphereCollider>();
            sphere.radius = radius;
            sphere.isTrigger = true;
        }

        //------------------------------------------------------------------------------------------
        // A human with what HumanType looks up: a Model with its Animator, spine and hands (the hands get
        // their strikers), the Weapons holder, the camera focus points, and its body, agent and voice.
        // The Animator holds the rest pose, so the hands rest where a strike lands: killers strike from 1.5 away.
        static GameObject Human(string name, SystemEnums.cHumanType type)
        {
            // The physics body, the navigation agent and the view controller are all on the root
            // object.
            GameObject g = Scenes.Node(name, null, typeof(Rigidbody), typeof(NavMeshAgent), typeof(ViewController));
            // With its centre at 0.9 and a height of 1.8, the box spans from the root's origin up
            // to 1.8, so it stands on the ground at y 0.
            Box(g, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
            // The footstep source is named "Steps" and, like every Sound, does not play on awake.
            Sound(g, "Steps");
            Transform model = Scenes.Node("Model", g.transform, typeof(Animator)).transform;
            Scenes.Node("f01", model, typeof(Renderer));
            // Hips sit 1 up inside Model and Spine1 sits 0.3 above them, which puts the spine 1.3
            // above the model's origin.
            Transform spine = Scenes.Node("mixamorig:Spine1", Scenes.Node("mixamorig:Hips", model, new Vector3(0, 1, 0)).transform, new Vector3(0, 0.3f, 0)).transform;
            // Both hands sit 0.3 to either side of the spine, 0.2 above it and 1 ahead of it.
            Scenes.Node("mixamorig:LeftHand", spine, new Vector3(-0.3f, 0.2f, 1f));
            // The weapons holder hangs from the right hand.
            Scenes.Node("Weapons", Scenes.Node("mixamorig:RightHand", spine, new Vector3(0.3f, 0.2f, 1f)).transform);
            // mainFocus and mainFocusNormal share a height of 1.5. The shooting focus is the same
            // point moved 0.4 to the right.
            Scenes.Node("mainFocus", g.transform, new Vector3(0, 1.5f, 0));
            Scenes.Node("mainFocusNormal", g.transform, new Vector3(0, 1.5f, 0));
            Scenes.Node("mainFocusShooting", g.transform, new Vector3(0.4f, 1.5f, 0));
            // HumanType is added after the whole hierarchy above, so every part it looks for
            // already exists when it is attached. Every human built here is male.
            var human = g.AddComponent<HumanType>();
            human.humanType = type;
            human.visualType = SystemEnums.cGender.male;
            return g;
        }

        /// <summary>
        /// A policeman is an AI human flagged as police and allowed weapons. Its MapMarker adds it
        /// to the markers that MapCanvasController draws while that marker's isActive is on.
        /// </summary>
        static GameObject Policeman()
        {
            GameObject g = Human("Policeman", SystemEnums.cHumanType.AI);
            g.GetComponent<HumanType>().policeman = true;
            g.GetComponent<HumanType>().AI_WeaponsAllowed = true;
            g.AddComponent<MapMarker>();
            return g;
        }

        //------------------------------------------------------------------------------------------
        // The weapons, as children of one container; the shop and the selector know them by index.
        static GameObject WeaponContainer()
        {
            // The root is named "Weapons", the same name as the holder under each human's right
            // hand.
            GameObject g = Scenes.Node("Weapons", null);
            // The arguments are the seconds between shots, the projectiles per shot and the price.
            // The pistol is free, and the prices rise with the index up to 5000 for the bazooka.
            Weapon(g, "Pistol", SystemEnums.cWeaponStyle.pistol, 0.4f, 1, 0);
            Weapon(g, "Rifle", SystemEnums.cWeaponStyle.rifle, 0.1f, 1, 1000);
            Weapon(g, "Shotgun", SystemEnums.cWeaponStyle.rifle, 0.8f, 5, 2000);
            Weapon(g, "Sniper", SystemEnums.cWeaponStyle.rifle, 1.0f, 1, 3000);
            Weapon(g, "Bazooka", SystemEnums.cWeaponStyle.bazooka, 1.5f, 1, 5000);
            return g;
        }

        /// <summary>
        /// Each call adds one child to the container, so the order of the calls in WeaponContainer
        /// sets each weapon's index.
        /// </summary>
        static void Weapon(GameObject container, string name, SystemEnums.cWeaponStyle style, float timeBetweenShoots, int projectiles, int price)
        {
            GameObject g = Scenes.Node(name, container.transform, typeof(Renderer));
            // The shot sound is named after the weapon, for example "PistolShot".
            Sound(g, name + "Shot");
            // ShootOrigin is 0.5 ahead of the weapon and turned 90 degrees about x, which points
            // its local up axis along the weapon's forward.
            Scenes.Node("ShootOrigin", g.transform, new Vector3(0, 0, 0.5f)).transform.localRotation = Quaternion.Euler(90, 0, 0);
            var weapon = g.AddComponent<WeaponType>();
            weapon.weaponStyle = style;
            weapon.timeBetweenShoots = timeBetweenShoots;
            weapon.numberOfProjectilesPerShoot = projectiles;
            // Only weapons that fire several projectiles spread them. Here only the shotgun
            // qualifies, with 5 projectiles and a spread of 0.2.
            weapon.dispersionFactor = projectiles > 1 ? 0.2f : 0f;
            // The bazooka deals 100 per projectile and every other weapon deals 10, so a full
            // shotgun volley deals 5 × 10 = 50.
            weapon.projectileDamage = style == SystemEnums.cWeaponStyle.bazooka ? 100 : 10;
            weapon.buyPrice = price;
        }

        /// <summary>
        /// Rigidbody, DirectionalObject, the striker and the projectile logic all sit on one object
        /// with a 0.5 trigger sphere.
        /// </summary>
        static GameObject Projectile(string name)
        {
            GameObject g = Scenes.Node(name, null, typeof(Renderer), typeof(Rigidbody), typeof(DirectionalObject), typeof(ActorStrikerType), typeof(NormalProjectile));
            Sphere(g, 0.5f);
            return g;
        }

        /// <summary>
        /// The blast is a trigger sphere of radius 4. Its striker deals 100 damage at speed 20 and,
        /// with allowDrivableStrikes on, can also hit vehicles.
        /// </summary>
        static GameObject ExpansiveWave()
        {
            GameObject g = Scenes.Node("ExpansiveWave", null);
            Sphere(g, 4f);
            var striker = g.AddComponent<ActorStrikerType>();
            striker.speed = 20;
            striker.damage = 100;
            striker.allowDrivableStrikes = true;
            return g;
        }

        /// <summary>
        /// The trigger sphere sits on a separate ItemGetterDetector child with a radius of 1, while
        /// the ItemGetter itself stays on the root.
        /// </summary>
        static GameObject MoneyPickup(string name, Vector3 at)
        {
            GameObject g = Scenes.Node(name, null, at, typeof(Renderer), typeof(ItemGetter));
            Sphere(Scenes.Node("ItemGetterDetector", g.transform, typeof(ItemGetterDetector)), 1f);
            return g;
        }

        //------------------------------------------------------------------------------------------
        // A car with its vehicle physics, the parts CarType switches (Important, MainBody, FakeBody), the
        // striker that hits what it drives over, a trigger that finds the player beside it, and the steering wheel.
        public static GameObject Car(Vector3 at)
        {
            GameObject g = Scenes.Node(CarName, null, at, typeof(Rigidbody), typeof(VehicleParent), typeof(VehicleAssist), typeof(VehicleInputCatcher), typeof(FlipControl), typeof(MobileInputGet));
            // This trigger spans x ±2.5 and z ±3.5 against the body's ±1 and ±2.2, so it reaches
            // 1.5 beyond each side and 1.3 beyond each end, which is where the player standing
            // beside the car is found.
            Box(g, new Vector3(0, 1, 0), new Vector3(5, 3, 7), true);
            Transform important = Scenes.Node("Important", g.transform).transform;
            // The two suspensions under Important sit 0.8 to either side and 1.3 forward.
            Scenes.Node("suspensionFR", important, new Vector3(0.8f, 0.4f, 1.3f), typeof(Suspension));
            Scenes.Node("suspensionFL", important, new Vector3(-0.8f, 0.4f, 1.3f), typeof(Suspension));
            // MainBody and FakeBody get identical solid boxes, 2 by 1.5 by 4.4 with the bottom at
            // y 0. Only FakeBody has a Renderer.
            Box(Scenes.Node("MainBody", g.transform), new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4.4f));
            Box(Scenes.Node("FakeBody", g.transform, typeof(Renderer)), new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4.4f));
            // The striker's trigger box is 0.1 wider on each side and 0.1 longer at each end than
            // the body, so it touches whatever the body runs into.
            Box(Scenes.Node("ActorStrikerType", g.transform, typeof(ActorStrikerType)), new Vector3(0, 0.75f, 0), new Vector3(2.2f, 1.5f, 4.6f), true);
            Scenes.Node("mainFocus", g.transform, new Vector3(0, 1, 0));
            // The wheel sits 0.4 to the left of centre, 1.1 up and 0.5 forward.
            Scenes.Node("SteeringWheel", g.transform, new Vector3(-0.4f, 1.1f, 0.5f), typeof(SteeringWheelWithArms));
            // CarType is added last, after all the parts it switches exist, and marks the car as
            // drivable on land.
            g.AddComponent<CarType>().controllableType = SystemEnums.cControllableType.landDrivable;
            return g;
        }

        //------------------------------------------------------------------------------------------
        // The HUD canvas: GuiHandler's layers, buttons, scores and backgrounds, the information texts, the
        // item shop and the weapon selector.
        static void Uis(Transform parent, Type[] types, params string[] names)
        {
            // Makes one UI node per name under the same parent, all carrying the same component
            // types.
            foreach (string name in names) Scenes.UI(name, parent, types);
        }

        /// <summary>
        /// These arrays are shared by every Uis call. Scenes.UI builds a new array with Prepend, so
        /// the shared ones are never changed.
        /// </summary>
        static readonly Type[] Images = { typeof(Image) }, Texts = { typeof(Text) };
        static readonly Type[] FadingImages = { typeof(Image), typeof(GuiImage) }, FadingTexts = { typeof(Text), typeof(GuiScore) };

        static void Hud()
        {
            // The HUD root is the Canvas. GuiHandler, the information panel, the shop, the
            // selector and the VR eye frame all hang from it.
            Transform hud = Scenes.UI(HudName, null, typeof(Canvas)).transform;
            Transform gui = Scenes.UI("GuiHandler", hud, typeof(GuiHandler)).transform;
            // DownLayer holds the input buttons, and UpLayer holds the crosshair, money, life bar
            // and police stars.
            Transform down = Scenes.UI("DownLayer", gui).transform, up = Scenes.UI("UpLayer", gui).transform;
            Transform buttons = Scenes.UI("InputButtons", down).transform;
            // The cast works because Scenes.UI always gives the node a RectTransform. The 200 by
            // 200 joystick is placed 150 units along each axis.
            var joystick = (RectTransform)Scenes.UI("Joystick", buttons, typeof(Image), typeof(NewJoystick)).transform;
            joystick.localPosition = new Vector3(150, 150, 0);
            joystick.sizeDelta = new Vector2(200, 200);
            Uis(Scenes.UI("ActorControlButtons", buttons).transform, Images, "ShootOrStrikeButton", "ActionButton", "RunButton");
            Uis(Scenes.UI("CarVehicleButtons", buttons).transform, Images, "AccelerationButton", "BrakeButton", "LeftButton", "RightButton");
            Uis(buttons, Images, "EnterOrExitVehicleButton", "EnterItemShopButton", "EnterWeaponSelector");
            Uis(up, Images, "Crosshair");
            Uis(up, Texts, "MoneyScore");
            Uis(Scenes.UI("LifeBar", up, typeof(LifeBarHandle)).transform, Images, "LifeBarFull");
            // There are five star images, numbered from 0 to 4.
            Uis(Scenes.UI("PoliceStars", up).transform, new[] { typeof(RawImage) }, "Stars_0", "Stars_1", "Stars_2", "Stars_3", "Stars_4");
            // These fading backgrounds sit directly under GuiHandler rather than under either
            // layer.
            Uis(gui, FadingImages, "HitReceiveBackGround", "DeadBackGround");
            // VR: the menu (VRGui) with its hold-to-press button, the loading bar, the crosshair, the cursor
            // that the gravity moves (its left-eye part is what presses), and a VR-only eye frame copied for the right eye.
            Transform vr = Scenes.UI("VRGui", gui).transform;
            var resume = (RectTransform)Scenes.UI("ContinueButtonFromVR", vr, typeof(Image), typeof(VRButton)).transform;
            resume.localPosition = new Vector3(966, 1000, 0); // above the cursor's rest point (966, 600)
            // Each loading text exists twice, once for the left eye and once for the right.
            Uis(Scenes.UI("VR_Loading", gui).transform, Texts, "VR_LoadingBarPercentajeLeft", "VR_LoadingBarPercentajeRight", "VR_LoadingBarTextLeft", "VR_LoadingBarTextRight");
            Uis(gui, Images, "VR_Crosshair");
            Uis(Scenes.UI("VR_Cursor", gui, typeof(Image)).transform, Images, "VR_Cursor_Left");
            // The eye frame hangs from the HUD root rather than from GuiHandler.
            Scenes.UI("VREyeFrame", hud, typeof(Image), typeof(VRDisabler), typeof(VRGUICloner));

            Transform info = Scenes.UI("NormalInformation", hud, typeof(NormalInformationHandler)).transform;
            Uis(info, FadingImages, "BasicInformationBackGround", "SpecialInformationBackGround", "StartMissionButton");
            Uis(info, FadingTexts, "BasicInformationText", "SpecialInformationText");

            Transform items = Scenes.UI("ItemsToBuy", Scenes.UI("ItemShop", hud, typeof(ItemShopHandler)).transform).transform;
            // The shop buttons are numbered from 1 to 5, and each one carries its own "Locked"
            // image.
            for (int i = 1; i <= 5; i++) Uis(Scenes.UI("WeaponButton_" + i, items, typeof(Image)).transform, Images, "Locked");
            Uis(items, FadingImages, "SelectedObject");
            Uis(items, Images, "UnlockButton", "GetAmmoButton", "GetMedkitButton", "WatchVideoButton", "ContinueButtonFromWE_ARE_ON_SHOPPING");
            Uis(items, Texts, "SeletecWeaponNameText", "SeletecWeaponDescriptionText", "SeletecWeaponPrice", "SpecificStoreInformation");

            // The selector's buttons live under SelectableWeapons, and the five weapon buttons are
            // grouped in its "Weapons" child.
            Transform selectable = Scenes.UI("SelectableWeapons", Scenes.UI("WeaponSelector", hud, typeof(WeaponSelectorHandler)).transform).transform;
            Uis(selectable, Images, "HandsSelectionButton", "Weapon_selector", "ContinueButtonFromWeaponSelector", "GoToMainMenuButtonFromWeaponSelector");
            Uis(Scenes.UI("Weapons", selectable).transform, Images, "WeaponSelectionButton_1", "WeaponSelectionButton_2", "WeaponSelectionButton_3", "WeaponSelectionButton_4", "WeaponSelectionButton_5");
            // The selector's buttons in a row, hands first, so that its mark shows which one is chosen.
            selectable.Find("HandsSelectionButton").localPosition = new Vector3(-300, 0, 0);
            // Child i goes to x = -200 + 100i, which gives -200, -100, 0, 100 and 200. With the
            // hands button at -300, this makes one row with a step of 100.
            for (int i = 0; i < 5; i++) selectable.Find("Weapons").GetChild(i).localPosition = new Vector3(-200 + 100 * i, 0, 0);
        }
    }
}
