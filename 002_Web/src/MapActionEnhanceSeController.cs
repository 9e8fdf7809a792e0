/// <summary>
/// Plays one sound per Action call in a fixed sequence: maxIconCount soul sounds, where positions
/// from setIconCount onward stay silent, then one resuscitation sound. Calls after the end do
/// nothing. Example: set 2, max 4 gives sound, sound, silent, silent, resuscitation.
/// </summary>
public class MapActionEnhanceSeController {

    private class Impl {
        public readonly Se seId_;
        public readonly bool isSkip_;

        public Impl(Se seId, bool isSkip) {
            seId_ = seId;
            isSkip_ = isSkip;
        }
    }

    private Impl[] impls_;

    private int index_;

    public MapActionEnhanceSeController(int setIconCount, int maxIconCount) {
        // The extra slot holds the closing resuscitation sound.
        impls_ = new Impl[maxIconCount + 1];
        for (int i = 0; i < maxIconCount; ++i) {
            impls_[i] = new Impl(Se.SSoul, i >= setIconCount);
        }
        impls_[impls_.Length - 1] = new Impl(Se.SResuscitation, false);
        index_ = 0;
    }

    public void Action() {
        if (index_ >= impls_.Length) {
            return;
        }
        var impl = impls_[index_++];
        if (impl.isSkip_) {
            return;
        }
        AudioManager.PlaySe(impl.seId_, -1);
    }
}
