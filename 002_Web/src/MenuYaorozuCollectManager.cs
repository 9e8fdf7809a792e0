/*
 * Keeps one MenuYaorozuCollectInfo per event id and refreshes all of them once both master holders
 * have loaded. GetInfo then serves lookups by event id and returns null for ids never set up.
 */
using System.Collections.Generic;

public class MenuYaorozuCollectManager
{
    private readonly MenuYaorozuMasterHolder yaorozuMaster_;
    private readonly MenuEventMasterHolder eventMaster_;

    private Dictionary<int, MenuYaorozuCollectInfo> infoList_;

    public Dictionary<int, MenuYaorozuCollectInfo>.ValueCollection InfoValues { get { return infoList_.Values; } }

    private bool isSetup_;
    public bool IsSetup { get { return isSetup_; } }

    public MenuYaorozuCollectManager(MenuYaorozuMasterHolder yaoMaster, MenuEventMasterHolder evMaster)
    {
        yaorozuMaster_ = yaoMaster;
        eventMaster_ = evMaster;

        infoList_ = new Dictionary<int, MenuYaorozuCollectInfo>();
        isSetup_ = false;
    }

    public void Setup()
    {
        // Returning early leaves IsSetup false, so Setup can be called again once loading
        // finishes.
        if (yaorozuMaster_.IsLoad == false || eventMaster_.IsLoad == false)
            return;

        foreach (var onceInfo in MenuResidentData.EventMaster.Keys)
        {
            MenuYaorozuCollectInfo info;
            // Existing info objects are reused and refreshed in place, so references already
            // handed out stay current; ids no longer in the master are never removed.
            if (infoList_.TryGetValue(onceInfo, out info) == false)
            {
                info = new MenuYaorozuCollectInfo();
                infoList_[onceInfo] = info;
            }

            info.Setup(onceInfo);
        }

        isSetup_ = true;
    }

    public MenuYaorozuCollectInfo GetInfo(int eventId)
    {
        MenuYaorozuCollectInfo info;
        infoList_.TryGetValue(eventId, out info);
        return info;
    }
}
