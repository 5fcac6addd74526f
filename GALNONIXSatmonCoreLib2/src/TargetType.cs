namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Target of a conversion, as asked of IsConversionPossible.
    /// </summary>
    internal enum TargetType
    {
        Double,
        String,
        Long,
        Time,
        Duration
    }
}
