// Stand-in for Syncfusion.Blazor.AnimationEffect: the animation a component plays (the stand-ins play none).
namespace Syncfusion.Blazor
{
    public enum AnimationEffect { None, FadeIn }
}
