// Prints what the screen shows: the layout, the runner, the current layout's widgets, the music.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

static class Screen
{
    public static void Print()
    {
        InterfaceController ui = Scene.Interface;
        CharController runner = Scene.Player.GetComponent<CharController>();
        CharacterTeamController team = Singleton<CharacterTeamController>.Instance;
        Console.WriteLine("layout: " + ui.GetCurrentLayout());
        // The shirt prints the name of the runner's texture, empty when none is set.
        Console.WriteLine("runner: lane " + runner.GetCurrentLane() + ", heading " + runner.GetCurrentLevelDirection()
            + ", position " + runner.transform.position + ", " + (runner.IsDead() ? "dead" : "alive")
            + ", animation " + Scene.Player.GetComponent<Animation>().playing + ", character " + team.GetCurrentCharacter()
            + ", shirt " + Scene.Player.GetComponent<Renderer>().material.mainTexture?.name);
        Ahead(runner);
        MonoBehaviour layout = LayoutOf(ui, ui.GetCurrentLayout());
        // LayoutScreen.Null maps to no layout object, so no widget lines are printed for it.
        if (layout != null) Widgets(layout.transform);
        // The cameras are found by the tags Scene.Build gave them.
        Camera main = GameObject.FindWithTag("MainCamera").camera, clipping = GameObject.FindWithTag("Tag_ClippingCamera").camera;
        Console.WriteLine("quality: level " + QualitySettings.GetQualityLevel() + ", cameras " + main.renderingPath + " " + main.farClipPlane
            + " / " + clipping.renderingPath + " " + clipping.farClipPlane + ", time scale " + Time.timeScale.ToString("0.##"));
        Console.WriteLine("music: " + Scene.Audio.musicSource.clip?.name + (Scene.Audio.IsGameMuted() ? ", muted" : ", not muted"));
        // Sounds played at a point pile up between prints; clearing them here makes each print
        // list only the sounds since the one before.
        if (AudioSource.playedAtPoint.Count > 0) Console.WriteLine("sounds: " + string.Join(", ", AudioSource.playedAtPoint));
        AudioSource.playedAtPoint.Clear();
        Console.WriteLine();
    }

    // The pooled objects and special pickups out on the track, and each one within 40 units in front of the runner: how far
    // ahead and how far to the right.
    static void Ahead(CharController runner)
    {
        // Each LevelDirection step turns the heading 90° about the vertical: ForwardZ gives
        // (0,0,1), ForwardX (1,0,0), NegativeZ (0,0,−1) and NegativeX (−1,0,0).
        Vector3 forward = Quaternion.Euler(0f, 90f * (int)runner.GetCurrentLevelDirection(), 0f) * Vector3.forward;
        // Right is the heading turned a quarter turn clockwise seen from above: for (0,0,1) it is
        // (1,0,0).
        Vector3 right = new Vector3(forward.z, 0f, -forward.x);
        // Pooled objects are named by their pool type and special pickups by their object name;
        // only active pickups count.
        var track = Object.FindObjectsOfType(typeof(PoolObject)).Cast<PoolObject>().Select(p => (p.poolType.ToString(), p.transform.position))
            .Concat(Singleton<LevelPoolController>.Instance.specialPickups.Where(s => s.activeSelf).Select(s => (s.name, s.transform.position))).ToList();
        // Objects from 1 behind to 40 ahead are listed, nearest first; heading ForwardZ, a coin at
        // the runner's position plus (2, 0, 10) prints "Coin 10.0 2".
        var seen = track.Select(o => (name: o.Item1, along: Dot(o.Item2 - runner.transform.position, forward), across: Dot(o.Item2 - runner.transform.position, right)))
            .Where(o => o.along > -1f && o.along < 40f).OrderBy(o => o.along).Select(o => o.name + " " + o.along.ToString("0.0") + " " + o.across.ToString("0"));
        // The count covers every object out, not only those listed.
        Console.WriteLine("track: " + track.Count + " objects out; ahead: " + string.Join(", ", seen));
    }

    static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

    static MonoBehaviour LayoutOf(InterfaceController ui, LayoutScreen screen)
    {
        switch (screen)
        {
            case LayoutScreen.PickTeam: return ui.layoutPickTeam;
            case LayoutScreen.Home: return ui.layoutHome;
            case LayoutScreen.Game: return ui.layoutGame;
            case LayoutScreen.End: return ui.layoutEndGame;
            case LayoutScreen.Ranking: return ui.layoutRanking;
            case LayoutScreen.Settings: return ui.layoutSettings;
            case LayoutScreen.Unlock: return ui.layoutUnlock;
            default: return null;
        }
    }

    // Each enabled label with its text, then the enabled sprites, the tweeners last played forward and the
    // active placeholder objects, a line each.
    static void Widgets(Transform layout)
    {
        // A sprite filled below 1 shows its fill, 0.5 as "0.50"; a placeholder is a leaf object
        // with no behaviour and no collider.
        var sprites = new List<string>();
        var tweeners = new List<string>();
        var objects = new List<string>();
        // Descendants walks every child, so an object whose own flag is active is listed even when
        // a parent is inactive.
        foreach (GameObject go in Descendants(layout).Where(go => go.activeSelf))
        {
            UILabel label = go.GetComponent<UILabel>();
            UISprite sprite = go.GetComponent<UISprite>();
            UITweener tweener = go.GetComponent<UITweener>();
            // Each object lands in one list only, tried in the order label, sprite, tweener,
            // placeholder; line breaks in a label print as " | ".
            if (label != null && label.enabled) Console.WriteLine("  label " + go.name + ": " + label.text.Replace("\n", " | "));
            else if (sprite != null && sprite.enabled) sprites.Add(go.name + (sprite.fillAmount < 1f ? " " + sprite.fillAmount.ToString("0.00") : ""));
            else if (tweener != null && tweener.playedForward) tweeners.Add(go.name);
            else if (go.transform.childCount == 0 && go.GetComponent<Behaviour>() == null && go.GetComponent<Collider>() == null) objects.Add(go.name);
        }
        Console.WriteLine("  sprites: " + string.Join(", ", sprites));
        Console.WriteLine("  tweeners: " + string.Join(", ", tweeners));
        Console.WriteLine("  objects: " + string.Join(", ", objects));
    }

    /// <summary>
    /// Depth first: each child comes right before its own children.
    /// </summary>
    static IEnumerable<GameObject> Descendants(Transform parent)
    {
        foreach (Transform child in parent)
        {
            yield return child.gameObject;
            foreach (GameObject go in Descendants(child)) yield return go;
        }
    }
}
