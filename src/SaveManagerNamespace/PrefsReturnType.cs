namespace SaveManagerNamespace
{
    /// <summary>
    /// How a PlayerPrefs entry is stored: SetInt/GetInt or SetString/GetString. Null marks a type
    /// that has no PrefsData entry, which PrefsManager logs and skips.
    /// </summary>
    public enum PrefsReturnType
    {
        Null,
        Int,
        String
    }
}
