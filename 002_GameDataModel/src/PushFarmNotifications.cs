public class PushFarmNotifications
{
    
}
