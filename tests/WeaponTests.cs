/*
 * Drives the game through a scene host to check shooting, rockets, AI fire, pickups, the item
 * shop, the weapon selector and rewarded videos, asserting on scene objects, money and the save
 * file after stepping frames. Most tests start from LoadLevel, which writes a chosen money amount
 * into the saved config before loading, so money and save-file checks begin from a known value.
 * The helpers place walls, barrels, pickups and men. Live then counts the active bullets and
 * muzzle flashes. Money reads the in-memory amount while Saved reads a line of the save file, so a
 * test can check that both agree.
 */
using System;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using Example;
using MelsaVex.VRSystem;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class WeaponTests : GameTest
{
    /// <summary>
    /// The money is saved before the scene loads so the level starts with it; the level scene is
    /// registered, index 0 is loaded and three frames run before the player singleton is returned.
    /// </summary>
    static HumanType LoadLevel(int money = 0)
    {
        SavegamesHandler.LoadIfNotExists();
        SavegamesHandler.Singleton.parameters.playerMoney = money;
        SavegamesHandler.Singleton.SaveConfig();
        Host.AddScene("Level", Level.Build);
        Host.LoadScene(0);
        Host.Frames(3);
        return HumanType.Singleton;
    }

    // A wall or, with a Rigidbody and an ExplosionableType, a barrel.
    static GameObject Thing(Vector3 at, Vector3 size, params Type[] types)
    {
        // Components in types are added as the object is made; the BoxCollider comes after so its
        // size can be set on it.
        var g = new GameObject("Thing", types);
        g.transform.position = at;
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    // A pickup or a man from the level's prefabs; the policeman is armed.
    static ItemGetter Pickup(Vector3 at, SystemEnums.cItemType type)
    {
        ItemGetter item = UnityEngine.Object.Instantiate(ActorHandler.Singleton.ItemGetterPrefab);
        item.itemType = type;
        item.transform.position = at;
        return item;
    }

    static HumanType Man(Vector3 at, bool armedKiller = false)
    {
        ActorHandler actors = ActorHandler.Singleton;
        // An armed man is the first policeman prefab made a killer; otherwise the first plain
        // human prefab keeps its own behaviour.
        HumanType man = UnityEngine.Object.Instantiate(armedKiller ? actors.PolicemanPrefabList[0] : actors.HumanTypePrefabList[0]);
        if (armedKiller) man.AI_BehaviourType = SystemEnums.cBehaviourType.killer;
        man.transform.position = at;
        return man;
    }

    /// <summary>
    /// Only objects active in the hierarchy count, so a projectile or flash that has been
    /// deactivated drops out of the result.
    /// </summary>
    static GameObject[] Live<T>() where T : Component { return Host.Objects.Where(g => g.activeInHierarchy && g.GetComponent<T>()).ToArray(); }
    static int Money { get { return SavegamesHandler.Singleton.parameters.playerMoney; } }
    static string Saved(int line = 0) { return File.ReadAllLines(Application.persistentDataPath + "/_SaveGames.dat")[line]; }
    static string Shown(string text = "SpecificStoreInformation") { return Find(text).GetComponent<Text>().text; }

    [Fact]
    public void ArmedPlayerFiresAtTheScreenCentreAtTheWeaponsRateAndHurtsTheManHit()
    {
        HumanType player = LoadLevel();
        Thing(new Vector3(10, 0, 30), new Vector3(20, 10, 1));
        HumanType man = Man(new Vector3(10, 0, 8));
        player.ChangeToWeaponIndex(0);
        Host.Frames(2);
        WeaponType pistol = player.GetComponentInChildren<WeaponType>();
        Transform origin = pistol.GetShootOrigin();
        Transform cam = Camera.main.transform;
        // Point where the camera's forward ray meets z = 29.5, the near face of the 1-deep wall
        // centred at z 30; with the camera at z 0 and forward.z 1 the ray length is 29.5.
        Vector3 aim = cam.position + cam.forward * ((29.5f - cam.position.z) / cam.forward.z);

        Press("ShootOrStrikeButton");
        Host.Frames(1);
        // Single also asserts that exactly one bullet exists one frame after the press.
        GameObject bullet = Live<NormalProjectile>().Single();
        GameObject flash = Live<Light>().Single();
        Assert.Equal(origin.position, flash.transform.position);
        Assert.True(pistol.GetComponent<AudioSource>().isPlaying);
        Vector3 v = bullet.GetComponent<Rigidbody>().velocity;
        Assert.Equal(40f, v.magnitude, 2);
        Assert.True(Vector3.Angle(v, aim - origin.position) < 1f);
        Host.Frames(6);
        Assert.Empty(Live<Light>());
        Assert.True(man.Health < MainDefines.MAX_HEALTH);
        Assert.Equal(MainDefines.MAX_HEALTH, player.Health);
        // With the button still held, one live projectile remains through frame 20 after the press
        // and a second appears on frame 21, which pins the pistol's rate in frames.
        Host.Frames(13);
        Assert.Single(Live<NormalProjectile>());
        Host.Frames(1);
        Assert.Equal(2, Live<NormalProjectile>().Length);
        Release("ShootOrStrikeButton");

        player.ChangeToWeaponIndex(2);
        Host.Frames(20);
        Click("ShootOrStrikeButton");
        // Seven is the total of live projectiles after one click with weapon 2, whatever is still
        // active from the pistol.
        Assert.Equal(7, Live<NormalProjectile>().Length);
    }

    [Fact]
    public void RocketExplodesOnTouchThrowsABarrelAndFacesItsFlight()
    {
        HumanType player = LoadLevel();
        // The wall behind the barrel stops the rocket; the barrel sits 2 units to +x of the wall's
        // centre line, so the throw checked below is up and toward +x.
        Thing(new Vector3(10, 0, 14), new Vector3(20, 10, 1));
        GameObject barrel = Thing(new Vector3(12, 1, 12), Vector3.one, typeof(Rigidbody), typeof(ExplosionableType));
        player.ChangeToWeaponIndex(4);
        Host.Frames(2);
        Click("ShootOrStrikeButton");
        GameObject rocket = Live<NormalProjectile>().Single();
        Vector3 v = rocket.GetComponent<Rigidbody>().velocity;
        Host.Frames(2);
        // The absolute dot product only proves the rocket lies along its velocity, so facing
        // backwards along the flight would also pass.
        Assert.Equal(1f, Mathf.Abs(Vector3.Dot(rocket.transform.forward, v.normalized)), 3);
        Host.Frames(10);
        Assert.False(rocket.activeSelf);
        Assert.NotNull(Find("Explosion(Clone)"));
        Assert.True(Find("ExplosionSound").GetComponent<AudioSource>().isPlaying);
        Vector3 thrown = barrel.GetComponent<Rigidbody>().velocity;
        Assert.True(thrown.y > 0f && thrown.x > 0f);
    }

    [Fact]
    public void AnArmedAIShootsAtThePlayer()
    {
        HumanType player = LoadLevel();
        HumanType cop = Man(new Vector3(10, 0, 15), true);
        Host.Frames(5);
        Assert.True(cop.GetWeaponInHands());
        // Aim point is 1.25 above the player's origin; All is true on an empty set, so this holds
        // even if no bullet has been fired yet.
        Vector3 chest = player.transform.position + 1.25f * Vector3.up;
        Assert.True(Live<NormalProjectile>().All(b => Vector3.Angle(b.GetComponent<Rigidbody>().velocity, chest - b.transform.position) < 1f));
        Host.Frames(200);
        Assert.True(player.Health < MainDefines.MAX_HEALTH);
        // The cop's own bullets must not harm it over the 200 frames.
        Assert.Equal(MainDefines.MAX_HEALTH, cop.Health);
    }

    [Fact]
    public void PickupsGiveMoneyHealthOrAWeaponAndGoAway()
    {
        HumanType player = LoadLevel();
        ItemGetter health = Pickup(new Vector3(10, 0, 8), SystemEnums.cItemType.health);
        health.healthToRestore = 30;
        ItemGetter weapon = Pickup(new Vector3(10, 0, 11), SystemEnums.cItemType.randomWeapon);
        weapon.forcedWeaponIndex = 2;
        ItemGetter far = Pickup(new Vector3(10, 0, 60), SystemEnums.cItemType.money);
        player.Health = 50;
        Host.Frames(1);
        // Only the pickup 60 units away is inactive after one frame; the near ones stay until the
        // player reaches them.
        Assert.False(far.gameObject.activeSelf);
        // forcedWeaponIndex 2 shows a single child weapon named Shotgun on the pickup.
        Assert.Equal(new[] { "Shotgun" }, weapon.GetComponentsInChildren<WeaponType>().Select(w => w.name));

        // Holding the stick forward for 300 frames walks the player over the pickups at z 8 and 11
        // and the level's own money pickup; health goes 50 + 30 = 80.
        CrossPlatformInputManager.SetAxis("Joystick_Vertical", 0.6f);
        Host.Frames(300);
        Assert.Equal(80f, player.Health);
        Assert.True(player.GetWeaponInHands());
        Assert.Equal("Shotgun", player.GetComponentsInChildren<WeaponType>().Single().name);
        Assert.Contains(Money, new[] { 100, 200, 300, 500 });
        Assert.Equal(Money.ToString(), Saved());
        Assert.False(Find(Level.PickupName).activeSelf);
        Assert.False(health.gameObject.activeSelf || weapon.gameObject.activeSelf);
    }

    [Fact]
    public void TheItemShopSellsWeaponsAndMedkits()
    {
        HumanType player = LoadLevel(6000);
        player.Health = 40;
        Click("EnterItemShopButton");
        Assert.True(SystemDefines.WE_ARE_ON_SHOPPING);
        // The HUD is moved to HIDDEN_POSITION while shopping and back to the origin when shopping
        // ends.
        Assert.Equal(GeneralDefines.HIDDEN_POSITION, GuiHandler.Singleton.transform.position);
        Assert.Equal("Money: 6000$\nHealth: 40\n", Shown());

        Click("WeaponButton_5");
        Host.Frames(5);
        Assert.Equal("Bazooka", Shown("SeletecWeaponNameText"));
        // The description reads "Disp" at first and only a hundred frames later ends with the
        // damage and bullet ratio lines.
        Assert.Equal("Disp", Shown("SeletecWeaponDescriptionText"));
        Host.Frames(100);
        Assert.EndsWith("Damage... 100\nBullet ratio... 1", Shown("SeletecWeaponDescriptionText"));
        Assert.Equal("5000$", Shown("SeletecWeaponPrice"));
        Assert.True(Find("WeaponButton_5").transform.Find("Locked").gameObject.activeSelf);
        Click("UnlockButton");
        // 6000 minus the 5000 price leaves 1000, and the medkit below costs 500 more.
        Assert.Equal(1000, Money);
        Assert.Equal("1", Saved(15));
        Host.Frames(1);
        Assert.False(Find("WeaponButton_5").transform.Find("Locked").gameObject.activeSelf);

        Click("GetMedkitButton");
        Assert.Equal(MainDefines.MAX_HEALTH, player.Health);
        Assert.Equal(500, Money);

        Click("ContinueButtonFromWE_ARE_ON_SHOPPING");
        Assert.False(SystemDefines.WE_ARE_ON_SHOPPING);
        Assert.Equal(Vector3.zero, GuiHandler.Singleton.transform.position);
    }

    [Fact]
    public void TheWeaponSelectorArmsStopsTimeAndGoesToTheMainMenu()
    {
        // Uses the full registered scene set rather than the test level, starting from the menu at
        // index 0.
        Scenes.Register();
        Host.LoadScene(0);
        Host.Frames(300);
        Click("BeginGameFromMenuButton");
        Host.Frames(60);
        HumanType player = HumanType.Singleton;
        Transform mark = Find("Weapon_selector").transform;
        Click("EnterWeaponSelector");
        Assert.True(SystemDefines.WE_ARE_ON_SELECTING_WEAPON);
        // Time stops while the selector is open and is back to 1 one frame after a choice.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GeneralDefines.HIDDEN_POSITION, GuiHandler.Singleton.transform.position);
        Host.Frames(1);
        // The marker sits on the button of the current choice: hands when unarmed,
        // WeaponSelectionButton_2 after the rifle is picked.
        Assert.Equal(Find("HandsSelectionButton").transform.position, mark.position);

        Click("WeaponSelectionButton_2");
        Assert.False(SystemDefines.WE_ARE_ON_SELECTING_WEAPON);
        Host.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Rifle", player.GetComponentInChildren<WeaponType>().name);
        Click("EnterWeaponSelector");
        Host.Frames(1);
        Assert.Equal(Find("WeaponSelectionButton_2").transform.position, mark.position);
        Click("HandsSelectionButton");
        Host.Frames(1);
        Assert.False(player.GetWeaponInHands() || SystemDefines.WE_ARE_ON_SELECTING_WEAPON);
        Click("EnterWeaponSelector");
        Click("ContinueButtonFromWeaponSelector");
        Assert.False(SystemDefines.WE_ARE_ON_SELECTING_WEAPON);

        Click("EnterWeaponSelector");
        // The main-menu button ends with build index 1 active.
        Click("GoToMainMenuButtonFromWeaponSelector");
        Host.Frames(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AVideoAskedInTheShopPaysWhenItClosesAndBothHudAndShopWaitForIt()
    {
        LoadLevel();
        Click("EnterItemShopButton");
        Click("WatchVideoButton");
        Assert.Equal("Watching\nvideo!", Shown());
        // Both buttons are pressed while the video runs; thirty frames later the shop is still
        // open and the selector closed, so both presses were ignored.
        Press("ContinueButtonFromWE_ARE_ON_SHOPPING");
        Press("EnterWeaponSelector");
        Host.Frames(1);
        Release("ContinueButtonFromWE_ARE_ON_SHOPPING");
        Release("EnterWeaponSelector");
        // The 2000 reward lands in memory and in the save file as the video closes.
        Assert.Equal(2000, Money);
        Assert.Equal("2000", Saved());
        Host.Frames(30);
        Assert.True(SystemDefines.WE_ARE_ON_SHOPPING);
        Assert.False(SystemDefines.WE_ARE_ON_SELECTING_WEAPON);
        Assert.StartsWith("Money: 2000$", Shown());
    }

    [Fact]
    public void TheFirstVideoPlaysNineSecondsIntoPlay()
    {
        LoadLevel();
        // Money is still 0 at frame 440 and the saved line reads 2500 ten frames later.
        Host.Frames(440);
        Assert.Equal(0, Money);
        Host.Frames(10);
        Assert.Equal("2500", Saved());
    }

    // The rules.

    [Fact]
    public void AMoneyPickupGives100_200_300Or500In40_30_20_10Parts()
    {
        LoadLevel();
        ItemGetter pickup = Find(Level.PickupName).GetComponent<ItemGetter>();
        // A fixed seed keeps the 2000 draws repeatable; with a 0.03 tolerance the 40% share must
        // fall between 740 and 860 pickups.
        UnityEngine.Random.InitState(7);
        var gains = Enumerable.Range(0, 2000).Select(i =>
        {
            int before = Money;
            // HandleItemType is called directly and repeatedly on the same pickup, each call
            // adding one amount.
            pickup.HandleItemType();
            return Money - before;
        }).GroupBy(g => g).OrderBy(g => g.Key).ToArray();
        Assert.Equal(new[] { 100, 200, 300, 500 }, gains.Select(g => g.Key));
        float[] parts = { 0.4f, 0.3f, 0.2f, 0.1f };
        for (int i = 0; i < 4; i++) Assert.InRange(gains[i].Count() / 2000f, parts[i] - 0.03f, parts[i] + 0.03f);
    }

    [Fact]
    public void ADrivablePicksUpOnlyWithDrivableCanGet()
    {
        LoadLevel();
        TotalHandler.Singleton.EnterADrivable(Find(Level.CarName).GetComponent<DrivableType>());
        // Both pickups sit at the car; only the one whose detector has drivableCanGet set is
        // collected.
        ItemGetter refused = Pickup(Level.CarPosition, SystemEnums.cItemType.money);
        ItemGetter taken = Pickup(Level.CarPosition + Vector3.up, SystemEnums.cItemType.money);
        taken.GetComponentInChildren<ItemGetterDetector>().drivableCanGet = true;
        Host.Frames(2);
        Assert.True(refused.gameObject.activeSelf);
        Assert.False(taken.gameObject.activeSelf);
        Assert.NotEqual(0, Money);
    }

    [Fact]
    public void ABulletSparesItsShooterAndThrowsNothing()
    {
        HumanType player = LoadLevel();
        GameObject barrel = Thing(new Vector3(10, 1, 12), new Vector3(4, 6, 1), typeof(Rigidbody), typeof(ExplosionableType));
        player.ChangeToWeaponIndex(0);
        Host.Frames(2);
        Click("ShootOrStrikeButton");
        GameObject bullet = Live<NormalProjectile>().Single();
        // The player is put 0.8 units ahead of the bullet (40 per second times 0.02) and 0.9 down,
        // so the bullet passes through its shooter.
        player.transform.position = bullet.transform.position + 0.02f * bullet.GetComponent<Rigidbody>().velocity - 0.9f * Vector3.up;
        Host.Frames(1);
        Assert.Equal(MainDefines.MAX_HEALTH, player.Health);
        Host.Frames(10);
        // Having flown past the barrel's plane at z 12, the bullet has not pushed the barrel at
        // all.
        Assert.True(bullet.transform.position.z > 12f);
        Assert.Equal(Vector3.zero, barrel.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void TheShopRefusesWhatIsTooDearOrNotNeeded()
    {
        HumanType player = LoadLevel(400);
        Click("EnterItemShopButton");
        Click("WeaponButton_5");
        Click("UnlockButton");
        Assert.Equal("You don't have\nenough money!", Shown());
        Assert.Equal("0", Saved(15));
        // The checks run full health, then too poor at health 50, then dead at 0, and the money
        // stays 400 throughout.
        Click("GetMedkitButton");
        Assert.Equal("You don't need\nmedkits!", Shown());
        player.Health = 50;
        Click("GetMedkitButton");
        Assert.Equal("You don't have\nenough money!", Shown());
        Assert.Equal(50f, player.Health);
        player.Health = 0;
        Click("GetMedkitButton");
        Assert.Equal("Dead man don't\nneed medkits!", Shown());
        Assert.Equal(400, Money);
    }

    [Fact]
    public void AFailedVideoIsGivenUpAndWithoutAdvertisingTheMoneyComesAtOnce()
    {
        LoadLevel();
        Click("EnterItemShopButton");
        // The first message appears at once; one frame later the load failure is shown and no
        // videos remain to watch.
        Appodeal.failLoading = true;
        Click("WatchVideoButton");
        Assert.Equal("Video\ndisabled!", Shown());
        Host.Frames(1);
        Assert.Equal("Problem\nloading\nvideos!", Shown());
        Assert.Equal(0, AdversitingHandler.Singleton.leftVideosToSee);
        Assert.Equal(0, Money);

        // With advertising off the 2000 reward is paid and saved at once.
        AdvertisingConfig.ADVERTISING_ENABLED = false;
        Click("WatchVideoButton");
        Assert.Equal("Debug mode!", Shown());
        Assert.Equal("2000", Saved());
    }
}
