/*
 * For one event id, collects the Yaorozu master entries belonging to it together with the player's
 * likability and the grace rate derived from it, and counts how many have reached a rate of at
 * least 1.0. MenuYaorozuCollectManager creates one of these per event and calls Setup to build or
 * rebuild it.
 */
using System.Collections.Generic;
using System.Linq;

public class MenuYaorozuCollectInfo
{
    public class Param
    {
        public readonly YaorozuMasterData yaorozuMasterData_;
        public readonly int likabilityVal_;
        public readonly float graceRate_;

        public Param(YaorozuMasterData yaorozuMasterData, int likabilityVal)
        {
            yaorozuMasterData_ = yaorozuMasterData;
            likabilityVal_ = likabilityVal;
            // The rate is computed once here, so a later likability change shows up only after
            // another Setup call.
            graceRate_ = yaorozuMasterData_.GetLikabilityGraceRate(likabilityVal_);
        }
    }

    private int nowCount_;
    private int maxCount_;
    private int eventId_;

    private List<Param> paramlist_;
    public List<Param> ParamList { get { return paramlist_; } }

    public int NowCount { get { return nowCount_; } }
    public int MaxCount { get { return maxCount_; } }
    public int EventId { get { return eventId_; } }

    public MenuYaorozuCollectInfo()
    {
        nowCount_ = 0;
        maxCount_ = 0;
        paramlist_ = new List<Param>();
        eventId_ = 0;
    }

    public void Setup(int eventId)
    {
        eventId_ = eventId;

        // A valid id selects the entries tied to that event; any other id selects the entries
        // whose own eventId_ is not valid.
        if (UniqueMasterData.IsValidId(eventId_) == true)
        {
            var values = MenuResidentData.YaorozuMaster.Values.WhereOrEmpty(data => data.eventId_ == eventId_);
            maxCount_ = values.CountOrDefault();

            paramlist_.Clear();
            foreach (var val in values)
            {
                var likabilityVal = LoadUserData.User.YaorozuLikabilityList.GetLikability(val.character_.id_);
                paramlist_.Add(new Param(val, likabilityVal));
            }

            // For example, five entries with rates 1.0, 1.3, 0.5, 0 and 0.99 give NowCount 2 and
            // MaxCount 5.
            nowCount_ = paramlist_.Count(data => data.graceRate_ >= 1.0f);
        }
        else
        {
            var values = MenuResidentData.YaorozuMaster.Values.WhereOrEmpty(data => UniqueMasterData.IsValidId(data.eventId_) == false);
            maxCount_ = values.CountOrDefault();

            paramlist_.Clear();
            foreach (var val in values)
            {
                var likabilityVal = LoadUserData.User.YaorozuLikabilityList.GetLikability(val.character_.id_);
                paramlist_.Add(new Param(val, likabilityVal));
            }

            nowCount_ = paramlist_.Count(data => data.graceRate_ >= 1.0f);
        }
    }
}
