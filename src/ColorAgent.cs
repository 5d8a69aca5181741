/*
 * Keeps one active colour pack per scene and paints the main camera's background with it. Awake
 * builds four fixed packs, starts on Daytime and applies it at once. Other code calls the static
 * wrappers, which forward to the live instance or return a fallback when there is none.
 * ChangeToColorPack swaps to a fixed pack, or for Partytime turns on randomizing and builds a
 * random pack. After that, each RandomizeColorPack call builds a fresh random pack until another
 * type is chosen. Every change ends in ColorPackChanged, which copies the positive background to
 * Camera.main.
 */
using System;
using UnityEngine;

public class ColorAgent : MonoBehaviour
{
    private static ColorAgent mInstance = null;
    public static ColorAgent instance { get { return mInstance; } }

    public enum ColorPackType
    {
        Daytime,
        Nighttime,
        Spacetime,
        Ragtime,
        Partytime,
        Invalid
    }

    /// <summary>
    /// A set of colours for one theme; the properties can only be set inside the constructor, and
    /// textColor is not passed in but worked out from the two backgrounds.
    /// </summary>
    public struct ColorPack
    {
        public ColorPackType type { get; private set; }
        public Color posBackgroundColor { get; private set; }
        public Color negBackgroundColor { get; private set; }
        public Color goalColor { get; private set; }
        public Color goalPostColor { get; private set; }
        public Color bonusGoalColor { get; private set; }
        public Color textColor { get; private set; }

        public ColorPack(ColorPackType newType,
                         Color newPosBackgroundColor,
                         Color newNegBackgroundColor,
                         Color newGoalColor,
                         Color newGoalPostColor,
                         Color newBonusGoalColor)
        {
            type = newType;
            posBackgroundColor = newPosBackgroundColor;
            negBackgroundColor = newNegBackgroundColor;
            goalColor = newGoalColor;
            goalPostColor = newGoalPostColor;
            bonusGoalColor = newBonusGoalColor;
            // Three quarters of the way from the positive to the negative background, so text
            // stands out on the positive one: for Daytime, 1.00 + (0.05 - 1.00) * 0.75 = 0.2875
            // per channel, a dark grey.
            textColor = Color.Lerp(posBackgroundColor, negBackgroundColor, 0.75f);
        }
    }

    private ColorPack currentColorPack;
    /// <summary>
    /// True only while Partytime is the chosen type; internalRandomizeColorPack does nothing unless
    /// it is set.
    /// </summary>
    private bool randomize;

    // used to make sure only one instance of the class is created.
    private void Awake()
    {
        if (mInstance != null)
        {
            Debug.LogError(string.Format("Only one instance of ColorAgent allowed! " +
                                         "Destroying:" + this.gameObject.name + ", " +
                                         "Other:" + mInstance.gameObject.name));
            GameObject.Destroy(this.gameObject);
            return;
        }

        mInstance = this;

        randomize = false;
        // The four fixed packs are built only here, so the wrappers give real packs only after
        // this Awake has run.
        daytimeColorPack = new ColorPack(ColorPackType.Daytime,
                                         new Color(1.00f, 1.00f, 1.00f, 1.00f),
                                         new Color(0.05f, 0.05f, 0.05f, 1.00f),
                                         new Color(1.00f, 0.60f, 0.72f, 1.00f),
                                         new Color(0.41f, 0.80f, 0.80f, 1.00f),
                                         new Color(0.97f, 0.69f, 0.24f, 1.00f));
        nighttimeColorPack = new ColorPack(ColorPackType.Nighttime,
                                           new Color(0.05f, 0.05f, 0.05f, 1.00f),
                                           new Color(1.00f, 1.00f, 1.00f, 1.00f),
                                           new Color(1.00f, 0.60f, 0.72f, 1.00f),
                                           new Color(0.41f, 0.80f, 0.80f, 1.00f),
                                           new Color(0.97f, 0.69f, 0.24f, 1.00f));
        spacetimeColorPack = new ColorPack(ColorPackType.Spacetime,
                                           new Color(0.06f, 0.10f, 0.14f, 1.00f),
                                           new Color(1.00f, 1.00f, 1.00f, 1.00f),
                                           new Color(0.95f, 0.64f, 0.17f, 1.00f),
                                           new Color(1.00f, 0.95f, 0.00f, 1.00f),
                                           new Color(0.89f, 0.10f, 0.14f, 1.00f));
        ragtimeColorPack = new ColorPack(ColorPackType.Ragtime,
                                         new Color(0.99f, 0.99f, 0.92f, 1.00f),
                                         new Color(0.05f, 0.05f, 0.05f, 1.00f),
                                         new Color(0.33f, 0.35f, 0.44f, 1.00f),
                                         new Color(0.62f, 0.69f, 0.52f, 1.00f),
                                         new Color(0.44f, 0.20f, 0.28f, 1.00f));
        // Starts on Daytime and pushes its background at once, which needs a camera tagged
        // MainCamera in the scene.
        currentColorPack = daytimeColorPack;
        ColorPackChanged();
    }

    public static ColorPack GetCurrentColorPack()
    {
        if (instance)
            return instance.internalGetCurrentColorPack();

        // With no live instance, callers get a magenta pack of type Invalid instead of a pack from
        // the agent.
        return new ColorPack(ColorPackType.Invalid, Color.magenta, Color.magenta, Color.magenta, Color.magenta, Color.magenta);
    }

    private ColorPack internalGetCurrentColorPack()
    {
        return this.currentColorPack;
    }

    public static void RandomizeColorPack()
    {
        if (instance)
            instance.internalRandomizeColorPack();
    }

    private void internalRandomizeColorPack()
    {
        // Calls made while a fixed pack is active are ignored, so the fixed themes stay stable.
        if (!randomize)
            return;
        // About three times in four the positive background is pure white, otherwise pure black;
        // the other four colours are fully random with alpha 1.
        bool useWhite = UnityEngine.Random.value < 0.75;
        currentColorPack = new ColorPack(ColorPackType.Partytime,
                                         new Color(useWhite ? 1.00f : 0.00f, useWhite ? 1.00f : 0.00f, useWhite ? 1.00f : 0.00f, 1.00f),
                                         new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1.00f),
                                         new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1.00f),
                                         new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1.00f),
                                         new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1.00f));
        ColorPackChanged();
    }

    public static void ChangeToColorPack(ColorPackType newType)
    {
        if (instance)
            instance.internalChangeToColorPack(newType);
    }

    private void internalChangeToColorPack(ColorPackType newType)
    {
        // Choosing the type already active does nothing, so asking for Partytime again gives no
        // new colours; RandomizeColorPack does that.
        if (currentColorPack.type == newType)
            return;

        // The flag must be set before the switch, because the Partytime case goes through
        // RandomizeColorPack, which checks it.
        if (newType == ColorPackType.Partytime)
        {
            randomize = true;
        }
        else
        {
            randomize = false;
        }

        // Invalid has no case, so it keeps the current pack but still clears randomize.
        switch (newType)
        {
            case ColorPackType.Daytime:
                currentColorPack = daytimeColorPack;
                break;
            case ColorPackType.Nighttime:
                currentColorPack = nighttimeColorPack;
                break;
            case ColorPackType.Spacetime:
                currentColorPack = spacetimeColorPack;
                break;
            case ColorPackType.Ragtime:
                currentColorPack = ragtimeColorPack;
                break;
            case ColorPackType.Partytime:
                RandomizeColorPack();
                break;
        }
        ColorPackChanged();
    }

    private ColorPack daytimeColorPack;
    private ColorPack nighttimeColorPack;
    private ColorPack spacetimeColorPack;
    private ColorPack ragtimeColorPack;

    /// <summary>
    /// Only the positive background is applied here; other code reads the remaining colours through
    /// GetCurrentColorPack.
    /// </summary>
    private void ColorPackChanged()
    {
        Camera.main.backgroundColor = currentColorPack.posBackgroundColor;
    }
}
