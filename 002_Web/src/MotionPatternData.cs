/*
 * Wraps motion pattern master data, exposing its idle clip and a lookup from move type to move
 * motion.
 */
using System.Collections.Generic;

public class MotionPatternData
{
    private MotionPatternMasterData master_;

    /// <summary>
    /// Fills the lookup with exactly five move types taken from the master. Each key is added once,
    /// so the Add calls never collide.
    /// </summary>
    public MotionPatternData(MotionPatternMasterData master)
    {
        master_ = master;
        MoveMotionList = new Dictionary<MoveType, MoveMotionMasterData>();
        MoveMotionList.Add(MoveType.Direct,    master_.moveDirectMotion_);
        MoveMotionList.Add(MoveType.ShortJump, master_.moveShortJumpMotion_);
        MoveMotionList.Add(MoveType.LongJump,  master_.moveLongJumpMotion_);
        MoveMotionList.Add(MoveType.Warp,      master_.moveWarpMotion_);
        MoveMotionList.Add(MoveType.OneStep,   master_.moveOneStepMotion_);
    }
    
    public UnityEngine.AnimationClip IdleMotion { get { return master_.idleMotion_; } }
    public Dictionary<MoveType, MoveMotionMasterData> MoveMotionList { get; private set; }

    public static MotionPatternData Load(int id)
    {
        return new MotionPatternData(MotionPatternMasterData.Load(id));
    }
}
