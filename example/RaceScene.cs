// The race scene's objects and the race parts of the prefabs (what Game, the spawners and the race HUD look up).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static GameHost;

/// <summary>
/// Builds the race scene's root objects, the race parts of shared prefabs and the list of shipped
/// ghost runs. Build runs inside Host.Build and works in a fixed order. It adds a fade object under
/// the existing Canvas, then Game, then each root in Objects, then the checkpoint lines and the
/// camera. Last it finds the checkpoint and spawners by name and hands them to Game, so those names
/// must match the Objects table. SetPrefabs, BikeParts and DriverParts attach components, colliders
/// and reflected helper objects to prefabs, and SetGhostFiles reads and sorts the ghost headers.
/// Many values go to private fields and nested types by name, so those names must match the game's
/// scripts.
/// </summary>
public static class RaceScene
{
    /// <summary>SceneInGame roots: name -> components (race-scene.md).</summary>
    static readonly (string name, string[] types)[] Objects =
    {
        ("Checkpoint", new[] { "Checkpoint" }), ("BikeSpawner", new[] { "BikeSpawner" }),
        ("IACarSpawner", new[] { "IACarVelocities", "IACarSpawner" }), ("RoadSpawner", new[] { "RoadSpawner" }),
        ("BikeRaceInfoController", new[] { "BikeRaceInfoController" }), ("CurvyVariation", new[] { "CurveMaterialList", "CurvyVariationOverTime" }),
        ("WeatherController", new[] { "WeatherController" }),
        ("EnviromentSound", new[] { "UnityEngine.AudioSource", "EnviromentSoundController" }), ("BikeSound", new[] { "UnityEngine.AudioSource", "BikeSoundController" }),
        ("QuestManager", new[] { "QuestManager" }), ("AchievementsManager", new[] { "AchievementsManager" }),
    };
    /// <summary>
    /// The car types that SetPrefabs turns into IACars prefabs, in this order. The drunk driver is
    /// built separately and reuses civic.
    /// </summary>
    static readonly eIAcar[] Traffic = { eIAcar.civic, eIAcar.taxi, eIAcar.van, eIAcar.golf };

    public static void Build()
    {
        Host.Build(() =>
        {
            // The fade needs a GameObject named Canvas to exist already. Otherwise Find returns
            // null and reading its transform throws.
            var fade = new GameObject("UiFadeout");
            fade.transform.SetParent(GameObject.Find("Canvas").transform, false);
            Add(fade, "UiFadeout");
            UiObjects(Finish(fade, false));
            // Game first: its Start reads the mode and night before the other race objects' Starts read them from it
            // (WeatherController.Init: Game.NightMode, getGameMode), as the project's script execution order has it
            var game = GameHost.Build("Game", null, new[] { "Game" }).GetComponent("Game");
            // Each root gets its components in the listed order, so IACarSpawner receives
            // IACarVelocities before IACarSpawner. This loop must run before the Find calls below.
            foreach (var o in Objects) GameHost.Build(o.name, null, o.types);
            var cp = GameObject.Find("Checkpoint");
            // Each line child is named after the Checkpoint field it is handed to under that same
            // name: _firstLine, _CheckpointLine and _FinishLine.
            foreach (var f in new[] { "_firstLine", "_CheckpointLine", "_FinishLine" }) { var l = new GameObject(f); l.transform.SetParent(cp.transform, false); Set(cp.GetComponent("Checkpoint"), f, l); }
            BuildCamera();
            // These lookups depend on the root names in Objects. Renaming one there makes Find
            // return null and GetComponent throw.
            Set(game, "_checkpoint", cp.GetComponent("Checkpoint"));
            Set(game, "_BikeSpawner", GameObject.Find("BikeSpawner").GetComponent("BikeSpawner"));
            Set(game, "_IACarSpawner", GameObject.Find("IACarSpawner").GetComponent("IACarSpawner"));
            Set(game, "_roadSpawner", GameObject.Find("RoadSpawner").GetComponent("RoadSpawner"));
        });
    }

    /// <summary>SceneInGameDay / SceneInGameNight: the lightmap marker Game and RoadSpawner wait for.</summary>
    public static void BuildLighting() => GameHost.Build("Lightmap", null, new[] { "LightmapReferences" });

    static void BuildCamera()
    {
        // The MainCamera tag is what Unity's Camera.main searches for.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        foreach (var t in new[] { "UnityEngine.Camera", "UnityEngine.Skybox", "UnityEngine.AudioListener", "CameraController", "CameraFx", "CameraWeatherFX" }) Add(cam, t);
        var cc = cam.GetComponent("CameraController");
        var ct = T("CameraController+Camara");
        var cams = Array.CreateInstance(ct, 3);
        // Builds three Camara entries, with _type set to eCamara values 0, 1 and 2. All three
        // share a height of 3, a Z offset of 8 and a normal FOV of 20.
        for (int i = 0; i < 3; i++) cams.SetValue(NewOf(ct, "_type", (eCamara)i, "PlayerPos", false, "Altura", 3f, "DesplazamientoZ", 8f, "_FOVNormalVal", 20f), i);
        Set(cc, "Camaras", cams);
        var mirror = new GameObject("MirrorCamera");
        // Parented to the main camera so the mirror view moves with it.
        mirror.transform.SetParent(cam.transform, false);
        mirror.AddComponent<Camera>();
        Set(cc, "_mirrorCamera", mirror);
        // Runs after every camera component and the mirror have been added.
        Host.FillPlaceholders(cam);
    }

    // ---- PrefabsList's race prefabs (boot object) ----
    public static void SetPrefabs(Component prefabsList)
    {
        // One prefab per Traffic entry, named by the enum value, so eIAcar.taxi gives a prefab
        // named "taxi".
        Set(prefabsList, "IACars", Traffic.Select(t => TrafficCar(t.ToString(), t, false)).ToArray());
        Set(prefabsList, "_DrunkDriver", TrafficCar("DrunkDriver", eIAcar.civic, true));
        // One road prefab per eRoadType value, in enum declaration order.
        Set(prefabsList, "_Roads", Enum.GetValues(typeof(eRoadType)).Cast<eRoadType>().Select(Road).ToArray());
    }

    static GameObject TrafficCar(string name, eIAcar type, bool drunk)
    {
        var go = Prefab(name, "IACarController", "UnityEngine.AudioSource");
        if (drunk) Add(go, "IADrunkDriver");
        var ia = go.GetComponent("IACarController");
        Set(ia, "_type", type);
        Set(ia, "_isDrunkDriver", drunk);
        // Four wheel children, Wheel0 to Wheel3, created under the car.
        Set(ia, "_wheels", Enumerable.Range(0, 4).Select(i => Host.CreatePrefab("Wheel" + i, go.transform)).ToArray());
        Set(ia, "_lights", NewOf(T("IACarLight")));
        // The distance where the car sound's rolloff ends.
        go.GetComponent<AudioSource>().maxDistance = 100;
        var col = Host.CreatePrefab("Collider", go.transform);
        col.tag = "IACarCollider";
        var caps = col.AddComponent<CapsuleCollider>();
        // Direction 2 is the Z axis. The capsule is 4 long and 1.3 wide, and its center sits 1
        // above the car's origin.
        caps.radius = 0.65f; caps.height = 4; caps.direction = 2; caps.center = new Vector3(0, 1, 0);   // along the car; narrower than its lane, so a bike riding the lane line passes
        // The IACarCollider component is given the capsule as its Collider.
        Set(Add(col, "IACarCollider"), "Collider", caps);
        Add(Host.CreatePrefab("Shadow", go.transform), "CarShadowController");
        return Finish(go);
    }

    static GameObject Road(eRoadType type)
    {
        // Named from the enum value, giving a name such as "Road_" followed by that value's name.
        var go = Prefab("Road_" + type, "RoadTypeEnvironment");
        Set(go.GetComponent("RoadTypeEnvironment"), "environment", type);
        Add(Host.CreatePrefab("Scenery", go.transform), "ObjectDeactivator");   // its trees and buildings: off at load on a slow device
        var fix = Host.CreatePrefab("RoadLPFix", go.transform);   // the module's trigger (200 long from its start) that EnteredRoad reports
        fix.tag = "RoadLPFix";
        var box = fix.AddComponent<BoxCollider>();
        // With a center Z of 100 and a Z size of 200, the box spans local Z 0 to 200. It is 12
        // wide and reaches from Y -1 to 3.
        box.isTrigger = true; box.center = new Vector3(0, 1, 100); box.size = new Vector3(12, 4, 200);
        return Finish(go);
    }

    // ---- bike and rider prefab parts ----
    public static void BikeParts(GameObject bike)
    {
        // CarController is not added here, so the bike must already carry one for the GetComponent
        // below.
        foreach (var t in new[] { "UnityEngine.Rigidbody", "BikeNitro", "BikeIngameData", "CarLights", "CarMirrors", "BikeDashboard", "CurveMaterial", "ConfigCar" }) Add(bike, t);
        var cc = bike.GetComponent("CarController");
        // Drops the name's first four characters and parses the rest as an eBike. A remainder that
        // is not an eBike name makes Enum.Parse throw.
        var cat = Bikes[(eBike)Enum.Parse(typeof(eBike), bike.name.Substring(4))].cat;
        Set(cc, "wheelF", Wheel(bike, "WheelF", true));
        Set(cc, "wheelR", Wheel(bike, "WheelR", false));
        // Six gear ratios falling from 3.0 to 1.0, over an RPM range of 1000 to 10000.
        Set(cc, "engine", NewOf(T("Engine"), "gearRatios", new[] { 3.0f, 2.2f, 1.7f, 1.4f, 1.2f, 1.0f }, "_maxRPM", 10000f, "minRPM", 1000f, "_force", 1500f));
        // Each field gets a fresh instance of its declared type. The names must be private
        // instance fields of CarController, or GetField returns null and the call throws.
        foreach (var f in new[] { "breakSystem", "handling", "speedometer" }) Set(cc, f, NewOf(cc.GetType().GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).FieldType));
        // a bike's brake force and nitro charge (the garage's stat bars divide by their maxima): higher categories more
        Set(cc.GetType().GetField("breakSystem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cc), "_breakForce", 10f + 2 * (int)cat);
        // Category value 2 gives a maximum nitro charge of 5.
        Set(bike.GetComponent("BikeNitro"), "_maxCarga", 3f + (int)cat);
        // Category value 0 gives 180 KPH and value 2 gives 260.
        Set(cc, "_maxKPH", 180 + 40 * (int)cat);
        var col = Host.CreatePrefab("MotoCollider", bike.transform);
        col.tag = "MotoCollider";
        var caps = col.AddComponent<CapsuleCollider>();
        // 2 long along Z with a 0.4 radius, centered 0.7 above the bike's origin.
        caps.radius = 0.4f; caps.height = 2; caps.direction = 2; caps.center = new Vector3(0, 0.7f, 0);
        Set(cc, "_collider", caps);
        bike.GetComponent<Rigidbody>().mass = 600;   // full throttle: the top speed in some seconds
        // Both keyframes hold 1/3, so the curve is flat across its whole range.
        Set(cc, "_handlingCurve", new AnimationCurve(new Keyframe(0, 1f / 3), new Keyframe(1, 1f / 3)));   // steering's sideways speed: a third of the handling's, at any speed (a held button moves a lane in about 2 s)
        // Creates a low-detail and a high-detail model child, each with both a MeshRenderer and a
        // SkinnedMeshRenderer.
        foreach (var m in new[] { "_modelLD", "_modelHD" })
        {
            var model = Host.CreatePrefab(m, bike.transform);
            model.AddComponent<MeshRenderer>(); model.AddComponent<SkinnedMeshRenderer>();
            Set(cc, m, model.transform);
        }
        foreach (var (name, type, size) in new[] { ("Overtake", "OvertakeCollider", new Vector3(5, 2, 2)) /* the lanes either side */, ("EnteredRoad", "EnteredRoad", Vector3.one) })
        {
            var part = Host.CreatePrefab(name, bike.transform);
            Add(part, type);
            var box = part.AddComponent<BoxCollider>();
            // Both parts are triggers centered 1 up. Overtake is 5 by 2 by 2, and EnteredRoad is a
            // unit cube.
            box.isTrigger = true; box.center = new Vector3(0, 1, 0); box.size = size;
        }
    }

    static object Wheel(GameObject bike, string name, bool front)
    {
        var w = Host.CreatePrefab(name, bike.transform);
        var wc = w.AddComponent<WheelCollider>();
        wc.radius = 0.3f;
        // Returns a Wheel object holding the child's transform and a WheelCollider of radius 0.3,
        // not the child GameObject itself.
        return NewOf(T("Wheel"), "transform", w.transform, "collider", wc, "isFront", front);
    }

    public static void DriverParts(GameObject driver)
    {
        Add(driver, "AnimatorToRagdoll");
        Add(driver, "CurveMaterial");
        // Unlike the other parts, this one has no parent transform.
        var arms = Host.CreatePrefab("Arms");   // a prefab of its own: CarDriver instantiates it for the player only
        var ac = Add(arms, "ArmController");
        foreach (var side in new[] { "_leftArm", "_rightArm" })
        {
            var arm = Host.CreatePrefab(side, arms.transform);
            arm.AddComponent<Animator>();
            Host.CreatePrefab("Mesh", arm.transform).AddComponent<SkinnedMeshRenderer>();
            Set(ac, side, arm);
        }
        // one arm animation per bike, one arm look per rider
        var anims = Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(T("ArmAnimation")));
        // One ArmAnimation child per Bikes key, each tagged with its bike.
        foreach (eBike b in Bikes.Keys) { var a = Add(Host.CreatePrefab("Anim" + b, arms.transform), "ArmAnimation"); Set(a, "_bikeTypeAnimator", b); ((IList)anims).Add(a); }
        Set(ac, "_overrideControllers", anims);
        // sArmsType is a private nested type, so the NonPublic flag is required. Without it
        // GetNestedType returns null.
        var st = T("ArmController").GetNestedType("sArmsType", BindingFlags.NonPublic);
        var looks = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(st));
        // One look per eDriver value, loading the texture and mesh named "Arms" plus the driver
        // from Resources. A missing asset loads as null.
        foreach (eDriver d in Enum.GetValues(typeof(eDriver))) looks.Add(NewOf(st, "type", d, "texture", Resources.Load<Texture>("Arms" + d), "mesh", Resources.Load<Mesh>("Arms" + d)));
        Set(ac, "_listArms", looks);
        // Called only after the animations and looks have been attached.
        Finish(arms);
        Set(driver.GetComponent("CarDriver"), "_arms", arms);
        Set(driver.GetComponent("CarDriver"), "_animador", Host.CreatePrefab("Model", driver.transform).AddComponent<Animator>());
    }

    /// <summary>GhostBikeFilesList._FileNames from the ghost files shipped in Resources/GhostFiles (header: time|bike|category|driver|name|country|seed|...).</summary>
    public static void SetGhostFiles(Component filesList)
    {
        var st = filesList.GetType().GetNestedType("sGhostFileInfo", BindingFlags.NonPublic);
        var list = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(st));
        // The folder is read from disk next to the executable, not through Resources.Load. If it
        // is missing, an empty list is still assigned below.
        string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "GhostFiles");
        if (Directory.Exists(dir))
            // slowest runs first: GetWorstGhostFile draws the "worst" ghosts from the first matching entries
            foreach (var (f, h) in Directory.GetFiles(dir, "*.txt").OrderBy(x => x).Select(f => (f, File.ReadAllText(f).Split('#')[0].Split('|')))
                .OrderByDescending(x => float.Parse(x.Item2[0], CultureInfo.InvariantCulture)))
            {
                // Reads only fields 0, 2 and 6 of the header. A header with fewer than seven
                // fields throws here.
                list.Add(NewOf(st, "Name", Path.GetFileNameWithoutExtension(f), "Time", float.Parse(h[0], CultureInfo.InvariantCulture),
                    "Category", (eBikeCategory)int.Parse(h[2]), "TrafficSeed", int.Parse(h[6])));
            }
        Set(filesList, "_FileNames", list);
    }
}
