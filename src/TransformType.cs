/// <summary>
/// How an ObjectManager drives its body while the screen is held.
/// </summary>
public enum TransformType
{
    Hinge,
    Auto,
    MovingPlatform,
    AutoRotate,
    AutoMoving
}
