/*
 * Builds the two scenes in code and registers one builder for each under its name; Engine runs a
 * builder when that level loads, after the old scene's objects are removed. Both scenes share the
 * objects made by BuildCommon and differ in the Holder's behaviours and in the decorative flag
 * given to Player and Track: true for "Menu", false for "Game". The Block and Cooler templates are
 * taken out of the scene with Engine.Prefab, so only their copies take part in frames.
 */
using UnityEngine;

/// <summary>
/// The host's part: builds the scenes "Menu" and "Game" in code, as their scene files would.
/// Clips and textures are blank placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Menu", () => {
            var holder = BuildCommon(true);
            holder.AddComponent<MainMenuScreen>();
            // The statistics and about screens start disabled, and Engine's frame skips disabled
            // behaviours, so neither starts, updates nor draws until something enables it.
            holder.AddComponent<StatisticsScreen>().enabled = false;
            holder.AddComponent<AboutScreen>().enabled = false;
            var background = new GameObject("Background");
            background.AddComponent<GUITexture>().texture = new Texture2D(1, 1);
            background.AddComponent<BackgroundImage>();
        });
        Engine.RegisterScene("Game", () => {
            var holder = BuildCommon(false);
            holder.AddComponent<Game>();
            holder.AddComponent<HUD>();
            holder.AddComponent<PlayerControls>();
        });
    }

    /// <summary>
    /// What both scenes hold: the Holder with the UI, sound and statistics, the player cube on the
    /// first track block, its gyro, the camera and the track.
    /// </summary>
    private static GameObject BuildCommon(bool decorative)
    {
        var holder = new GameObject("Holder");
        holder.AddComponent<UI>().Background = new Texture2D(1, 1);
        var sound = holder.AddComponent<Sound>();
        sound.InGameMusic = new AudioClip("InGameMusic", 60f);
        sound.ButtonSound = new AudioClip("ButtonSound", 0.2f);
        sound.RotateSound = new AudioClip("RotateSound", 0.3f);
        sound.GatherSound = new AudioClip("GatherSound", 0.5f);
        sound.MistakeSound = new AudioClip("MistakeSound", 0.5f);
        sound.AchievementSound = new AudioClip("AchievementSound", 1f);
        sound.FailureSound = new AudioClip("FailureSound", 1f);
        holder.AddComponent<PlayerStatistics>();

        var player = Cube("Player");
        player.transform.position = Vector3.up;
        // A unit cube's bounds, spanning -0.5 to 0.5 on each axis, the same half-size the pivots
        // below are placed at.
        player.AddComponent<MeshFilter>().sharedMesh = new Mesh {bounds = new Bounds(Vector3.zero, Vector3.one)};
        player.AddComponent<Player>().Decorative = decorative;
        // A pivot at the middle of each of the cube's 12 edges.
        foreach (var a in new[] {-0.5f, 0.5f}) {
            foreach (var b in new[] {-0.5f, 0.5f}) {
                // The coordinate set to 0 gives the axis an edge runs along, and a and b pick one
                // of the four edges along it: 2 × 2 × 3 = 12 pivots, e.g. (0, -0.5, -0.5) is the
                // lower edge along x on the -z side.
                foreach (var edge in new[] {new Vector3(0f, a, b), new Vector3(a, 0f, b), new Vector3(a, b, 0f)}) {
                    var pivot = new GameObject("Pivot");
                    pivot.transform.parent = player.transform;
                    pivot.transform.localPosition = edge;
                }
            }
        }
        new GameObject("PlayerGyro");
        var cameraHolder = new GameObject("PlayerCameraHolder");
        // The MainCamera tag is what Unity's Camera.main looks up.
        var camera = new GameObject("Main Camera") {tag = "MainCamera"};
        camera.AddComponent<Camera>();
        camera.transform.parent = cameraHolder.transform;
        camera.transform.localPosition = new Vector3(0f, 3f, -6f);

        var track = new GameObject("Track").AddComponent<Track>();
        track.Decorative = decorative;
        // Without Prefab the template block would stay among the scene's objects and receive
        // frames and trigger checks like a real block.
        track.BlockPrefab = Engine.Prefab(Cube("Block"));
        var cooler = Cube("Cooler");
        cooler.tag = "Cooler";
        // As a trigger, an overlapping collider makes Engine send OnTriggerEnter to both objects
        // once, when the overlap begins.
        cooler.GetComponent<BoxCollider>().isTrigger = true;
        cooler.transform.localScale = Vector3.one * 0.5f;
        track.CoolerPrefab = Engine.Prefab(cooler);
        return holder;
    }

    private static GameObject Cube(string name)
    {
        var cube = new GameObject(name);
        cube.AddComponent<Renderer>();
        cube.AddComponent<BoxCollider>();
        return cube;
    }
}
