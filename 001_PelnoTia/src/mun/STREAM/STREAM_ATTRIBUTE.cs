/*
 * Marks where streamed animator-view, transform-view and other-object sections start and end, each
 * start even and its end one higher.
 */
namespace mun.STREAM
{
        public enum STREAM_ATTRIBUTE : int
        {
                STREAM_ATTR_NORMEREL_ANIMATOR_VIEW_START = 0,
                STREAM_ATTR_NORMEREL_ANIMATOR_VIEW_END = 1,
                STREAM_ATTR_NORMEREL_TRANSFORM_VIEW_START = 2,
                STREAM_ATTR_NORMEREL_TRANSFORM_VIEW_END = 3,
                STREAM_ATTR_OTHER_OBJECT_START = 4,
                STREAM_ATTR_OTHER_OBJECT_END = 5,
        }
}
