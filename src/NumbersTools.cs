public static class NumbersTools
{
    /// <summary>
    /// At most two decimals, and the scientific form from a million on, so that gold amounts up to
    /// 1.5e+100 stay short. For example, 123.456 gives 123.46 and 4.5e+08 gives 4.5e+8.
    /// </summary>
    public static string Format(double value)
    {
        return value < 1e6 ? value.ToString("0.##") : value.ToString("0.##e+0");
    }
}
