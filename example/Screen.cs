// Prints what the screen shows: the layout, the runner, the current layout's widgets, the music.
using System;
using System.Linq;
using UnityEngine;

static class Screen
{
    public static void Print()
    {
        InterfaceController ui = Scene.Interface;
        CharController runner = Scene.Player.GetComponent<CharController>();
        CharacterTeamController team = Singleton<CharacterTeamController>.Instance;
        Console.WriteLine("layout: " + ui.GetCurrentLayout());
        Console.WriteLine("runner: lane " + runner.GetCurrentLane() + ", heading " + runner.GetCurrentLevelDirection()
            + ", position " + runner.transform.position + ", " + (runner.IsDead() ? "dead" : "alive")
            + ", animation " + Scene.Player.GetComponent<Animation>().playing + ", character " + team.GetCurrentCharacter()
            + ", shirt " + Scene.Player.GetComponent<Renderer>().material.mainTexture?.name);
        MonoBehaviour layout = LayoutOf(ui, ui.GetCurrentLayout());
        if (layout != null) Widgets(layout.transform, "  ");
        Camera main = GameObject.FindWithTag("MainCamera").camera, clipping = GameObject.FindWithTag("Tag_ClippingCamera").camera;
        Console.WriteLine("quality: level " + QualitySettings.GetQualityLevel() + ", cameras " + main.renderingPath + " " + main.farClipPlane
            + " / " + clipping.renderingPath + " " + clipping.farClipPlane + ", time scale " + Time.timeScale.ToString("0.##"));
        Console.WriteLine("music: " + Scene.Audio.musicSource.clip?.name + (Scene.Audio.IsGameMuted() ? ", muted" : ", not muted"));
        if (AudioSource.playedAtPoint.Count > 0) Console.WriteLine("sounds: " + string.Join(", ", AudioSource.playedAtPoint));
        AudioSource.playedAtPoint.Clear();
        Console.WriteLine();
    }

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

    // Enabled labels with their text, enabled sprites, tweeners last played forward, active placeholder objects.
    static void Widgets(Transform parent, string indent)
    {
        foreach (Transform child in parent)
        {
            GameObject go = child.gameObject;
            if (!go.activeSelf) continue;
            UILabel label = go.GetComponent<UILabel>();
            UISprite sprite = go.GetComponent<UISprite>();
            UITweener tweener = go.GetComponent<UITweener>();
            if (label != null && label.enabled) Console.WriteLine(indent + "label " + go.name + ": " + label.text.Replace("\n", " | "));
            else if (sprite != null && sprite.enabled) Console.WriteLine(indent + "sprite " + go.name + (sprite.fillAmount < 1f ? " fill " + sprite.fillAmount.ToString("0.00") : ""));
            else if (tweener != null && tweener.playedForward) Console.WriteLine(indent + "tweener " + go.name);
            else if (child.childCount == 0 && go.GetComponent<Behaviour>() == null && go.GetComponent<Collider>() == null)
                Console.WriteLine(indent + "object " + go.name);
            Widgets(child, indent);
        }
    }
}
