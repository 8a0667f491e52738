// Stands in for LeanTween's LeanTweenType enum: the easing curves a tween can use.
public enum LeanTweenType
{
    linear,
    easeInOutQuart,
}
