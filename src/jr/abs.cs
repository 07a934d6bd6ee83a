namespace jr
{
    /// <summary>
    /// Hidden strings: each accessor gives its own name.
    /// </summary>
    internal static class abs
    {
        internal static string fA() => nameof(fA);
        internal static string fa() => nameof(fa);
        internal static string fB() => nameof(fB);
        internal static string bd() => nameof(bd);
    }
}
