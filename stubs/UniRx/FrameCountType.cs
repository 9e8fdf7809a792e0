// Stand-in for UniRx.FrameCountType: which frame phase a frame-counting operator counts.
namespace UniRx
{
    public enum FrameCountType
    {
        Update,
        FixedUpdate,
        EndOfFrame,
    }
}
