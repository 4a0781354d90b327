/// <summary>
/// Keeps the top panel that matches the current world. The friend world uses TopPanelFriends and
/// the treasure world uses TopPanelTreasure. The main world, the tutorial and every other state use
/// TopPanel. Each is obtained through its GetInstance.
/// </summary>
public static class TopPanelBridge 
{
    public static UserInterfacePanel UIPanel {get; private set;}

    public static void SwitchPanel(WorldState worldState){
        switch(worldState){
            case WorldState.MAIN_WORLD : UIPanel = TopPanel.GetInstance(); break;
            case WorldState.TUTORIAL   : UIPanel = TopPanel.GetInstance(); break;
            case WorldState.FRIEND_WORLD : UIPanel = TopPanelFriends.GetInstance(); break;
            case WorldState.TREASURE_WORLD : UIPanel = TopPanelTreasure.GetInstance(); break;
            default: UIPanel = TopPanel.GetInstance(); break;
        }
    }
}
