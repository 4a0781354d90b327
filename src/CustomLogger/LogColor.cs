namespace CustomLogger
{
    /// <summary>
    /// Colour of a DebugLogger line. The call sites spell some colours in several cases; each
    /// spelling is its own member and shares the value (and so the colour) of the first one.
    /// </summary>
    public enum LogColor
    {
        none,
        red,
        Red = red,
        RED = red,
        blue,
        Blue = blue,
        yellow,
        Yellow = yellow,
        cyan,
        Cyan = cyan,
        CYAN = cyan,
        magenta,
        Magenta = magenta,
        orange,
        Orange = orange,
        Green,
        purple,
        violet,
        sea,
        gray,
        BLACK,
        WHITE,
        OLIVE,
        LightBlue,
        Mystic,
        Panther
    }
}
