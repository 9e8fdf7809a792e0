/*
 * Serializable record of one sender's quiz answers, each answer pairing a question number with the
 * chosen answer.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MapMultiQuizAnswerData {
    public int senderPlayerId_ =-1;
    public List<Answer> answers_ = new List<Answer>();
    public MapMultiQuizAnswerData(int senderPlayerId)
    {
        senderPlayerId_ = senderPlayerId;
    }


    /// <summary>
    /// Renders each answer as [no:N,answer:M] and joins them with commas, e.g.
    /// "[no:1,answer:3],[no:2,answer:0]"; a null list is treated as empty.
    /// </summary>
    public override string ToString()
    {
        return answers_.SelfOrEmpty().Select(x => "[no:{0},answer:{1}]".Formats(x.no_, x.answer_)).ToJoinedString(",");
    }

    [System.Serializable]
    public struct Answer {
        public int no_;
        public int answer_;
        public Answer(int no, int answer)
        {
            no_ = no;
            answer_ = answer;
        }
    }
}
