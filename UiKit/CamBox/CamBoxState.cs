/*
 * State types for the cam box: a stable look, or a transition between two looks over a duration in
 * seconds, which defaults to one.
 */
namespace UiKit.CamBox
{
    public class CamBoxState
    {
        public class StableState : CamBoxState
        {
            public CamBoxEnum Value;
        }
        public class TransactionState : CamBoxState
        {
            public CamBoxEnum From;
            public CamBoxEnum To;
            public float Duration = 1f;
        }

        public enum CamBoxEnum
        {
            Cubemap,
            Black,
            Clear
        }
    }
}
