// The engine's part: builds in code the one scene that the engine would load, with blank placeholders
// for the art, the UI widgets and the sounds that the inspector would have set.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

static class Scene
{
    public static InterfaceController Interface;
    public static AudioController Audio;
    public static GameObject Player;

    public static void Build(string rankingUrl)
    {
        // The prefabs and textures are registered first, so that Resources.Load, as in
        // CharacterTeamController.SetShirt, finds them by name.
        RegisterAssets();

        // The game finds these objects by their tags; the cameras, for one, are looked up by tag
        // in Screen.Print and CameraController.Init.
        GameObject controllers = new GameObject("Controllers") { tag = "Tag_ControllersContainer" };
        GameController game = Child<GameController>(controllers, "GameController");
        Interface = Child<InterfaceController>(controllers, "InterfaceController");
        Audio = Child<AudioController>(controllers, "AudioController");
        LevelPoolController levelPool = Child<LevelPoolController>(controllers, "LevelPoolController");
        RankingController ranking = Child<RankingController>(controllers, "RankingController");
        if (rankingUrl != null) ranking.static_host_url = rankingUrl.TrimEnd('/') + "/";
        new GameObject("Pools") { tag = "Tag_PoolContainer" };
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("Clipping Camera") { tag = "Tag_ClippingCamera" }.AddComponent<Camera>();

        Player = new GameObject("Player") { tag = "Tag_Player" };
        // The runner's collider is 1 wide, 2 tall and 1 deep, centered 1 up, so it spans from y 0
        // at the feet to y 2.
        Player.AddComponent<CharacterController>().size = new Vector3(1f, 2f, 1f);
        Player.GetComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
        CharController character = Player.AddComponent<CharController>();
        Player.AddComponent<CharacterColliderProxy>();
        Player.AddComponent<Animation>();
        Player.AddComponent<Renderer>();
        // One box on each side of the runner, 2 units to the left and 2 to the right.
        Side(CollisionSide.Left, -1f);
        Side(CollisionSide.Right, 1f);
        // The magnet field spans from 2 behind to 22 ahead of the runner and 8 to either side, and
        // starts disabled.
        GameObject magnet = Box(Player, "Magnet Field", "Tag_Special_Magnet_Collider", new Vector3(0f, 1f, 10f), new Vector3(16f, 4f, 24f));
        magnet.GetComponent<BoxCollider>().enabled = false;

        // These fields are set before Fill runs; Fill only fills empty fields, so it leaves them
        // as they are.
        GameObject turns = character.curveTurnListObjects = new GameObject("curveTurnListObjects");
        // Quarter circles of radius 5 from each lane's trigger point to the next leg's lane line.
        character.curveTurnListObjects_Left = TurnPath(turns, "_Left", new Vector3(0f, 0f, 0f));
        character.curveTurnListObjects_Middle = TurnPath(turns, "_Middle", new Vector3(5f, 0f, -5f));
        character.curveTurnListObjects_Right = TurnPath(turns, "_Right", new Vector3(10f, 0f, -10f));

        string[] specials = { "Tag_Special_Blocker", "Tag_Special_Jump", "Tag_Special_Slowdown", "Tag_Special_2x", "Tag_Special_Magnet" };
        // Substring(4) drops the "Tag_" prefix, so the pickup named Special_Jump carries tag
        // Tag_Special_Jump; every pickup starts inactive.
        levelPool.specialPickups = Array.ConvertAll(specials, tag => Inactive(Box(null, tag.Substring(4), tag, new Vector3(0f, 1f, 0f), new Vector3(1.5f, 1.5f, 1.5f))));

        // Fill runs after the fields above are set, so it gives placeholders only to what they
        // left empty.
        foreach (MonoBehaviour behaviour in new MonoBehaviour[] { game, Interface, Audio, levelPool, ranking, character })
            Fill(behaviour);
        // The tips file is set by hand because Fill makes placeholders only for GameObject,
        // component, AudioClip and Texture fields.
        Interface.layoutEndGame.dicasXml = Resources.Load("dicas") as TextAsset;
        // Each number of the countdown shows for a second: half a second in, half a second out.
        Interface.layoutGame.countdownTweener.duration = 0.5f;
        // The countdown's finish callback is added by hand, as the inspector would have set it.
        Interface.layoutGame.countdownTweener.onFinished.Add(new EventDelegate(Interface.layoutGame.CountdownTweener_Callback));
    }

    static void RegisterAssets()
    {
        Prefab("moeda", PoolType.Coin, "Tag_GameCoin", 0.5f, 1f, 1f);
        Prefab("bola", PoolType.Ball, "Tag_Ball", 0.5f, 1f, 1f);
        // With centerY, height and width: barreira_jumpover spans y 0 to 0.8, barreira_slideunder
        // y 1.5 to 3.5, and the 2-tall walls y 0 to 2; every wall is 3 wide.
        Prefab("barreira_jumpover", PoolType.Barrier_JumpOver, "Tag_GameWall", 0.4f, 0.8f, 3f);
        Prefab("barreira_slideunder", PoolType.Barrier_SlideUnder, "Tag_GameWallSlide", 2.5f, 2f, 3f);
        Prefab("barreira_futebol", PoolType.ManWall, "Tag_GameWall", 1f, 2f, 3f);
        Prefab("barreira_jumpslide", PoolType.Barrier_SlideJump, "Tag_GameWall", 1f, 2f, 3f);
        Prefab("ambulancia", PoolType.Ambulance, "Tag_GameWall", 1f, 2f, 3f);
        Prefab("carrinho_maca", PoolType.GolfCart, "Tag_GameWall", 1f, 2f, 3f);
        Prefab("container", PoolType.Container, "Tag_GameWall", 1f, 2f, 3f);
        Prefab("container_rampa", PoolType.ContainerRamp, "Tag_GameWall", 1f, 2f, 3f);
        // The particle effect is an inactive object holding a ParticleSystem, registered by name
        // like the prefabs.
        GameObject particles = Inactive(new GameObject());
        particles.AddComponent<ParticleSystem>();
        Resources.Register("special_blocker_particles", particles);
        Resources.Register("camisa_neutra", new Texture());
        // One shirt per Team value, named camisa_<Team> as CharacterTeamController.SetShirt loads
        // it, plus camisa_neutra.
        foreach (Team team in Enum.GetValues(typeof(Team)))
            Resources.Register("camisa_" + team, new Texture());
    }

    // A prefab is kept inactive, out of the live scene; its box is centerY high, height tall, width wide.
    static void Prefab(string name, PoolType type, string tag, float centerY, float height, float width)
    {
        // The box is always 1 deep; width and height set the other two sides.
        GameObject prefab = Box(null, name, tag, new Vector3(0f, centerY, 0f), new Vector3(width, height, 1f));
        prefab.AddComponent<PoolObject>().poolType = type;
        // Only coins get the animation component.
        if (type == PoolType.Coin) prefab.AddComponent<CoinAnimationController>();
        Resources.Register(name, Inactive(prefab));
    }

    static GameObject Box(GameObject parent, string name, string tag, Vector3 center, Vector3 size)
    {
        GameObject go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent.transform;
        BoxCollider box = go.AddComponent<BoxCollider>();
        // Every box is a trigger, so it reports overlaps instead of blocking movement.
        box.isTrigger = true;
        box.center = center;
        box.size = size;
        return go;
    }

    static void Side(CollisionSide side, float x)
    {
        // Each side box is 0.8 × 1.6 × 0.8, centered 1 up.
        GameObject go = Box(Player, "Side" + side, "Untagged", new Vector3(0f, 1f, 0f), new Vector3(0.8f, 1.6f, 0.8f));
        // x is −1 or 1, so the box sits 2 units to that side of the runner.
        go.transform.localPosition = new Vector3(x * 2f, 0f, 0f);
        go.AddComponent<SideCollisionProxy>().side = side;
    }

    static GameObject TurnPath(GameObject turns, string name, Vector3 circleCenter)
    {
        GameObject path = new GameObject(name);
        path.transform.parent = turns.transform;
        // Five waypoints, i = 0 to 4, one every 22.5° from 0° to 90°.
        for (int i = 0; i <= 4; i++)
        {
            float angle = i * 22.5f * Mathf.Deg2Rad;
            GameObject waypoint = new GameObject(name + "_" + i);
            waypoint.transform.parent = path.transform;
            // Each point is circleCenter + (−5 cos a, 0, 5 sin a): _Left runs from (−5, 0, 0) at i
            // = 0 to (0, 0, 5) at i = 4, and _Middle from (0, 0, −5) to (5, 0, 0).
            waypoint.transform.localPosition = circleCenter + new Vector3(-5f * Mathf.Cos(angle), 0f, 5f * Mathf.Sin(angle));
        }
        return path;
    }

    /// <summary>
    /// Each controller lives on its own named child of the parent object.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Returns the object it was given, so the call can be nested inside others.
    /// </summary>
    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>Gives every empty public field that holds an engine or NGUI object a blank placeholder
    /// named after the field: a child with that component, an inactive child object, a blank asset.</summary>
    static void Fill(Component owner)
    {
        foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields that already hold a value are kept, which is what lets Build set some fields
            // itself before calling Fill.
            if (field.GetValue(owner) != null) continue;
            Type type = field.FieldType;
            // GameObject placeholders start inactive, while component placeholders sit on active
            // children.
            if (type == typeof(GameObject))
            {
                GameObject go = Inactive(new GameObject(field.Name));
                go.transform.parent = owner.transform;
                field.SetValue(owner, go);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(field.Name);
                go.transform.parent = owner.transform;
                Component component = go.AddComponent(type);
                field.SetValue(owner, component);
                // A component whose type comes from the game's own assembly gets its own fields
                // filled in turn, so nested layouts and widgets exist; engine components are left
                // as they are.
                if (type.Assembly == typeof(GameController).Assembly) Fill(component);
            }
            else if (type == typeof(AudioClip) || type == typeof(Texture))
            {
                // Audio clips and textures get bare assets named after the field, attached to no
                // object.
                Object asset = (Object)Activator.CreateInstance(type);
                asset.name = field.Name;
                field.SetValue(owner, asset);
            }
        }
    }
}
