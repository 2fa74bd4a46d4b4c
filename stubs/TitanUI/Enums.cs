// Stand-in for the maker's GUI library TitanUI: the enums the game uses, one name for each value.
namespace TitanUI
{
    /// <summary>The events a design holds an animation for (controls: Normal..Disabled; screens: Show, Hide).</summary>
    public enum EventType
    {
        Normal,
        GainFocus,
        LoseFocus,
        Clicked,
        Disabled,
        Show,
        Hide
    }

    public enum FadeType
    {
        Fade
    }

    public enum ControlMethod
    {
        GamePad
    }

    public enum MouseButton
    {
        Left
    }
}
