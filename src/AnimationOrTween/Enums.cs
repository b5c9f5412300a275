/// <summary>
/// Values are powers of two, so directions can be combined as bit flags.
/// </summary>
public enum TweenDirection {
	None = 0,
	Left = 1,
	Right = 2,
	Up = 4,
	Down = 8,
}

public enum TweenRotationDirection {
	Clockwise,
	CounterClockwise
}

namespace AnimationOrTween {
	
	/// <summary>
	/// Direction in which a tween should be played.
	/// </summary>
	
	public enum Direction {
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	
	/// <summary>
	/// What to do if the animation happens to be playing when we activate it.
	/// </summary>
	
	public enum EnableCondition {
		DoNothing  = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
	
	/// <summary>
	/// What to do when the tweening animation finishes.
	/// </summary>
	
	public enum DisableCondition {
		/// <summary>
		/// Signs line up with Direction: disable after playing in reverse or after playing forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
