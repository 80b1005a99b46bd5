/*
 * Moves a Rigidbody2D each time changeValue is called with the current pressed state.
 * transformType picks one of five handled ways: hinge torque, rotation by angle, a platform
 * sliding along one axis, constant spin, or a platform that bounces between its limits.
 * currentValue holds the angle or coordinate, and each step is scaled by Time.fixedDeltaTime.
 * isMoving reports whether the body is moving after the call. isMax marks a hinge held at its
 * limit until the pressed state flips.
 */
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    public TransformType transformType;
    public float negativeMultiplier;
    public float positiveMultiplier;
    public float currentValue;
    public float minValue;
    public float defaultValue;
    public float maxValue;
    public bool isNegative;
    public bool vertical;

    private Rigidbody2D rb;
    private HingeJoint2D joint2D;
    private Vector2 initialPosition;
    public bool lastPressed;
    public bool isMax;
    public bool holdOnTop;
    public bool pauseable;
    public bool isMoving = true;
    /// <summary>
    /// The pressed state that AutoMoving feeds to the platform movement; it is flipped at each
    /// limit.
    /// </summary>
    private bool direction = true;

    private void Awake()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        initialPosition = rb.position;

        if (transformType == TransformType.Hinge)
        {
            joint2D = GetComponent<HingeJoint2D>();
        }

        // Limits are given as offsets from the start and turned into absolute coordinates here: x
        // 2 with minValue -1 and maxValue 3 gives a range of 1 to 5.
        if (transformType == TransformType.MovingPlatform || transformType == TransformType.AutoMoving)
        {
            if (vertical)
            {
                currentValue = initialPosition.y;
                defaultValue = initialPosition.y;
                minValue = initialPosition.y + minValue;
                maxValue = initialPosition.y + maxValue;
            }
            else
            {
                currentValue = initialPosition.x;
                defaultValue = initialPosition.x;
                minValue = initialPosition.x + minValue;
                maxValue = initialPosition.x + maxValue;
            }
        }
    }

    /// <summary>
    /// Pressing pushes with positiveMultiplier and releasing pulls back with negativeMultiplier,
    /// both sign-flipped when isNegative. When the joint reports the limit in the current push
    /// direction, isMax is set and torque stops. With holdOnTop, rotation freezes at the limit
    /// while pressed and unfreezes on release or once isMax is cleared.
    /// </summary>
    private void MoveHinge(bool pressed)
    {
        if (!pressed && holdOnTop)
        {
            rb.freezeRotation = false;
        }

        if (!isMax && holdOnTop)
        {
            rb.freezeRotation = false;
        }

        // With no return force there is nothing to do on release.
        if (negativeMultiplier.Equals(0) && !pressed)
        {
            isMoving = false;
            return;
        }

        if (!holdOnTop && isMax && !pressed)
        {
            isMoving = false;
            return;
        }

        var value = 0f;
        if (pressed)
        {
            if (isNegative)
            {
                value = -positiveMultiplier;
            }
            else
            {
                value = positiveMultiplier;
            }
        }
        else
        {
            if (isNegative)
            {
                value = negativeMultiplier;
            }
            else
            {
                value = -negativeMultiplier;
            }
        }

        // isMax is only ever set here, and only changeValue clears it when the pressed state
        // changes.
        if (joint2D != null)
        {
            var limitState = joint2D.limitState;
            if (!isNegative)
            {
                if ((limitState == JointLimitState2D.UpperLimit) && !pressed)
                {
                    isMax = true;
                }

                if ((limitState == JointLimitState2D.LowerLimit) && pressed)
                {
                    isMax = true;
                }
            }
            else
            {
                if ((limitState == JointLimitState2D.UpperLimit) && pressed)
                {
                    isMax = true;
                }

                if ((limitState == JointLimitState2D.LowerLimit) && !pressed)
                {
                    isMax = true;
                }
            }
        }

        if (isMax)
        {
            isMoving = false;
        }
        else
        {
            isMoving = true;
        }

        if (isMax)
        {
            if (holdOnTop && pressed)
            {
                rb.freezeRotation = true;
            }
        }
        else
        {
            rb.AddTorque(value);
        }
    }

    /// <summary>
    /// positiveMultiplier 90 with a fixed step of 0.02 turns 1.8 degrees per pressed call; the
    /// angle is then clamped to minValue..maxValue, used here as absolute angles.
    /// </summary>
    private void MoveRotation(bool pressed)
    {
        if (pressed)
        {
            if (isNegative)
            {
                currentValue -= Time.fixedDeltaTime * positiveMultiplier;
            }
            else
            {
                currentValue += Time.fixedDeltaTime * positiveMultiplier;
            }
        }
        else
        {
            if (isNegative)
            {
                currentValue += Time.fixedDeltaTime * negativeMultiplier;
            }
            else
            {
                currentValue -= Time.fixedDeltaTime * negativeMultiplier;
            }
        }

        if (currentValue > maxValue)
        {
            currentValue = maxValue;
            isMoving = false;
        }

        if ((currentValue < minValue))
        {
            currentValue = minValue;
            isMoving = false;
        }

        // When the value sits exactly on a limit without passing it, no branch fires and isMoving
        // keeps its last value.
        if ((currentValue > minValue) && (currentValue < maxValue))
        {
            isMoving = true;
        }

        rb.MoveRotation(currentValue);
    }

    private void MoveMovingPlatform(bool pressed)
    {
        if (pressed)
        {
            if (isNegative)
            {
                currentValue -= Time.fixedDeltaTime * positiveMultiplier;
            }
            else
            {
                currentValue += Time.fixedDeltaTime * positiveMultiplier;
            }
        }
        else
        {
            if (isNegative)
            {
                currentValue += Time.fixedDeltaTime * negativeMultiplier;
            }
            else
            {
                currentValue -= Time.fixedDeltaTime * negativeMultiplier;
            }
        }

        if (currentValue > maxValue)
        {
            currentValue = maxValue;
            isMoving = false;
        }

        if ((currentValue < minValue))
        {
            currentValue = minValue;
            isMoving = false;
        }

        if ((currentValue > minValue) && (currentValue < maxValue))
        {
            isMoving = true;
        }

        // Only one axis moves; the other stays at its starting coordinate.
        if (vertical)
        {
            rb.MovePosition(new Vector2(initialPosition.x, currentValue));
        }
        else
        {
            rb.MovePosition(new Vector2(currentValue, initialPosition.y));
        }
    }

    /// <summary>
    /// When pauseable, the body spins at negativeMultiplier while pressed if isNegative, or while
    /// released otherwise; in every other case it spins at positiveMultiplier. A zero speed counts
    /// as not moving.
    /// </summary>
    private void AutoRotate(bool pressed)
    {
        if (pauseable)
        {
            if (isNegative)
            {
                if (pressed)
                {
                    rb.angularVelocity = negativeMultiplier;
                    if (negativeMultiplier.Equals(0f))
                    {
                        isMoving = false;
                    }
                    else
                    {
                        isMoving = true;
                    }

                    return;
                }
            }
            else
            {
                if (!pressed)
                {
                    rb.angularVelocity = negativeMultiplier;
                    if (negativeMultiplier.Equals(0f))
                    {
                        isMoving = false;
                    }
                    else
                    {
                        isMoving = true;
                    }

                    return;
                }
            }
        }

        rb.angularVelocity = positiveMultiplier;

        if (positiveMultiplier.Equals(0f))
        {
            isMoving = false;
        }
        else
        {
            isMoving = true;
        }
    }

    private void AutoMoving(bool pressed)
    {
        isMoving = false;
        // When pauseable, direction flips on every call in which the condition holds, not once per
        // press.
        if (pauseable)
        {
            if (isNegative)
            {
                if (pressed)
                {
                    direction = !direction;
                }
            }
            else
            {
                if (!pressed)
                {
                    direction = !direction;
                }
            }
        }


        MoveMovingPlatform(direction);

        // The clamp in MoveMovingPlatform makes exact equality reachable. At max, direction
        // becomes isNegative, which in both cases moves the platform back toward min on the next
        // call; the min check does the reverse.
        if (currentValue.Equals(maxValue))
        {
            direction = isNegative;
        }

        if (currentValue.Equals(minValue))
        {
            direction = !isNegative;
        }
    }

    public void changeValue(bool pressed)
    {
        // A change of pressed state clears isMax, so a hinge held at one limit can move the other
        // way.
        if (lastPressed != pressed)
        {
            lastPressed = pressed;
            isMax = false;
        }

        if (transformType == TransformType.Hinge)
        {
            MoveHinge(pressed);
            return;
        }

        if (transformType == TransformType.Auto)
        {
            MoveRotation(pressed);
            return;
        }

        if (transformType == TransformType.MovingPlatform)
        {
            MoveMovingPlatform(pressed);
            return;
        }

        if (transformType == TransformType.AutoRotate)
        {
            AutoRotate(pressed);
            return;
        }

        if (transformType == TransformType.AutoMoving)
        {
            AutoMoving(pressed);
            return;
        }
    }
}
