/// <summary>
/// Values are explicit, so reordering members does not change their numbers.
/// </summary>
public enum GameState : int 
{
	NotStarted = 0,
	InProgress = 1,
	Pause = 2,
	Resume = 3
}

/// <summary>
/// Scene build indices: 3 is the battle scene.
/// </summary>
public enum Levels : int
{
	Game = 3
}

public enum GameResult : int 
{
	Leave = 0,
	Victory = 1,
	Defeat = 2,
	HeroicDeath = 3,
	Retreat = 4
}

public enum ProjectyleType : int
{
	Arrow = 0,
	Hammer = 1,
	Fireball = 2,
	BalistaProjectile = 3,
      Stone = 4
}

public enum BuffType : int
{
	Ammunition = 0,
	Attack = 1,
	Damage = 2,
	Speed = 3,
	Score = 4,
	Protection = 5
}

public enum EnemyProjectyleType : int
{
	common = 0,
	uncommon = 1,
	unique = 2
}

namespace AnimationOrTween {
	/// <summary>
	/// What to do with the tweener when an event happens.
	/// </summary>

	public enum Trigger {
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// When to fire up the tweener animation.
	/// </summary>

	public enum Direction {
		/// <summary>
		/// The sign picks the play direction: negative reverse, positive forward, zero toggles.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Additional options when setting the active state.
	/// </summary>

	public enum EnableCondition {
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	/// <summary>
	/// Additional options when setting the active state.
	/// </summary>

	public enum DisableCondition {
		/// <summary>
		/// The sign matches Direction: disable after the reverse or the forward play ends.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
