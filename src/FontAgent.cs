/*
 * Stores two sets of fonts, one for low resolution and one for high, and returns the font for a
 * requested text role on the current device. The first FontAgent to wake registers itself as the
 * shared instance, and any later one is destroyed. Callers use the static GetFont, which forwards
 * to that instance. If no instance has woken yet, GetFont returns a new empty Font. The resolution
 * class is read from DeviceAgent on every lookup, so it must be ready before fonts are requested.
 */
using UnityEngine;

public class FontAgent : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, by the first instance to wake.
    /// </summary>
    private static FontAgent mInstance = null;

    public enum FontType
    {
        Title,
        Button,
        ScoreType,
        MenuTitle,
        Mode,
        HighScores,
        ScoreInGame,
        Score,
        TotalHits,

        BoldTitle,

        /// <summary>
        /// Has no case in either switch, so requesting it yields the default new Font.
        /// </summary>
        Invalid,
    }

    public Font TitleFont;
    public Font BoldTitleFont;
    public Font ButtonFont;
    public Font ScoreTypeFont;
    public Font MenuTitleFont;
    public Font ModeFont;
    public Font HighScoresFont;
    public Font ScoreInGameFont;
    public Font ScoreFont;
    public Font TotalHitsFont;


    public Font HiResTitleFont;
    public Font HiResBoldTitleFont;
    public Font HiResButtonFont;
    public Font HiResScoreTypeFont;
    public Font HiResMenuTitleFont;
    public Font HiResModeFont;
    public Font HiResHighScoresFont;
    public Font HiResScoreInGameFont;
    public Font HiResScoreFont;
    public Font HiResTotalHitsFont;

    static public FontAgent instance { get { return mInstance; } }

    void Awake()
    {
        // The later duplicate is destroyed, and the first instance stays registered.
        if (mInstance != null)
        {
            Debug.LogError(string.Format("Only one instance of FontAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
            Destroy(gameObject);
        }
        else
        {
            mInstance = this;
        }
    }

    static public Font GetFont(FontType type)
    {
        // Unity's bool conversion is false both for null and for a destroyed object.
        if (instance)
        {
            return instance.internalGetFont(type);
        }
        else
        {
            return new Font();
        }
    }

    Font internalGetFont(FontType type)
    {
        // This default is returned when the type has no matching case or the resolution is neither
        // the low nor the high branch.
        Font theFont = new Font();

        DeviceAgent.ResolutionType resType = DeviceAgent.GetResolutionType();

        // An Invalid resolution falls back to the low-resolution set rather than failing.
        if (resType == DeviceAgent.ResolutionType.LoRes || resType == DeviceAgent.ResolutionType.Invalid)
        {
            switch (type)
            {
                case FontType.Title:
                    // The inspector-assigned field is returned as is, so an unset field gives
                    // null, not the default Font.
                    theFont = TitleFont;
                    break;

                case FontType.BoldTitle:
                    theFont = BoldTitleFont;
                    break;

                case FontType.Button:
                    theFont = ButtonFont;
                    break;

                case FontType.ScoreType:
                    theFont = ScoreTypeFont;
                    break;

                case FontType.MenuTitle:
                    theFont = MenuTitleFont;
                    break;

                case FontType.Mode:
                    theFont = ModeFont;
                    break;

                case FontType.HighScores:
                    theFont = HighScoresFont;
                    break;

                case FontType.ScoreInGame:
                    theFont = ScoreInGameFont;
                    break;

                case FontType.Score:
                    theFont = ScoreFont;
                    break;

                case FontType.TotalHits:
                    theFont = TotalHitsFont;
                    break;
            }
        }
        else if (resType == DeviceAgent.ResolutionType.HiRes)
        {
            // Mirrors the low-resolution switch case for case, with each role mapped to its HiRes
            // field.
            switch (type)
            {
                case FontType.Title:
                    theFont = HiResTitleFont;
                    break;

                case FontType.BoldTitle:
                    theFont = HiResBoldTitleFont;
                    break;

                case FontType.Button:
                    theFont = HiResButtonFont;
                    break;

                case FontType.ScoreType:
                    theFont = HiResScoreTypeFont;
                    break;

                case FontType.MenuTitle:
                    theFont = HiResMenuTitleFont;
                    break;

                case FontType.Mode:
                    theFont = HiResModeFont;
                    break;

                case FontType.HighScores:
                    theFont = HiResHighScoresFont;
                    break;

                case FontType.ScoreInGame:
                    theFont = HiResScoreInGameFont;
                    break;

                case FontType.Score:
                    theFont = HiResScoreFont;
                    break;

                case FontType.TotalHits:
                    theFont = HiResTotalHitsFont;
                    break;
            }
        }

        // For example, Title on a HiRes device returns HiResTitleFont, while Invalid on any device
        // returns the default.
        return theFont;
    }
}
