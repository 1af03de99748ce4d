/// <summary>
/// Extension tests on a nullable bool: IsTrue and IsFalse both return false for null, and IsNotSet
/// returns true only for null.
/// </summary>
public static class NullableBooleanExtension
{
    public static bool IsTrue(this bool? b)
    {
        return b.HasValue && b.Value;
    }
    public static bool IsFalse(this bool? b)
    {
        return b.HasValue && !b.Value;
    }
    public static bool IsNotSet(this bool? b)
    {
        return !b.HasValue;
    }
} 
