/*
 * Stand-in for the outside scene-fade script Initiate: fades out over 1/multiplier seconds of
 * frames, loads the scene through the host, then fades in for as long again. Nothing is drawn.
 */
using UnityEngine;

public static class Initiate
{
    private static string nextScene;
    private static float fadeTime;
    private static float remaining;
    private static bool fadingOut;
    private static bool fading;

    /// <summary>
    /// A fade asked for while another runs is ignored.
    /// </summary>
    public static void Fade(string scene, Color color, float multiplier)
    {
        if (fading)
        {
            return;
        }
        nextScene = scene;
        fadeTime = 1 / multiplier;
        remaining = fadeTime;
        fadingOut = true;
        fading = true;
    }

    public static bool isFading()
    {
        return fading;
    }

    internal static void advance(float deltaTime)
    {
        if (!fading)
        {
            return;
        }
        remaining -= deltaTime;
        if (remaining > 0)
        {
            return;
        }
        if (fadingOut)
        {
            fadingOut = false;
            remaining = fadeTime;
            Host.loadScene(nextScene);
        }
        else
        {
            fading = false;
        }
    }
}
