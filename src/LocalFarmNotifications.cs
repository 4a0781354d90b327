/*
 * Declares an empty class with no members or behaviour.
 */
using GameServices;

public class LocalFarmNotifications
{
    
}
