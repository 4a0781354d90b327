/*
 * Advertising kinds; BIGSALE is 0, the default, and NULL is a separate last member.
 */
#region

#endregion

namespace Advertising
{
    public enum AdvertisingType
    {
        BIGSALE,
        NULL
    }
}
