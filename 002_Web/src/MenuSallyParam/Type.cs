/*
 * Selection scene kind: quest selection or free map selection, numbered zero and one.
 */
namespace MenuSallyParam
{
    // 選択シーン種別.
    public enum Type
    {
        QuestSelect = 0,
        FreeMapSelect = 1,
    }
}
