// Stand-in for DOTween's enums DG.Tweening.Ease, LoopType and RotateMode (DOTween plugin, not rebuilt).
namespace DG.Tweening
{
    /// <summary>Easing curves (DOTween's numbering; only the families the game uses).</summary>
    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InSine = 2,
        OutSine = 3,
        InOutSine = 4,
        InQuad = 5,
        OutQuad = 6,
        InOutQuad = 7,
        InCubic = 8,
        OutCubic = 9
    }

    public enum LoopType
    {
        Restart = 0,
        Yoyo = 1
    }

    public enum RotateMode
    {
        /// <summary>Takes the shortest route to the end rotation (never more than 360 degrees).</summary>
        Fast = 0
    }
}
