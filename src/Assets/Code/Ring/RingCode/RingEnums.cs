namespace VelveNo.Curious.Ring
{
	public enum GameState
	{
		FEEDBACK, INIT, PAUSE, MULTI_ROUND_INTI, ROUND_INTI, MOVE_INTI, WAIT_FOR_INPUT, MOVE_ACTIVE, MOVE_END,
		END, REPORT, TUTORIAL, REPLAY, ACHIEVEMENT, WIN
	}

	public enum TutorialState
	{
		TUTORIAL_OFF, TUTORIAL_INTI, TUTORIAL_WAIT_FOR_INPUT, TUTORIAL_MOVE_ACTIVE, TUTORIAL_MOVE_INTI
	}

	public enum TutorialNumber
	{
		ONE, TWO, THREE, FOUR, BATTLE_ONE, BATTLE_TWO, BATTLE_THREE, BATTLE_FOUR, END
	}

	public enum InputState
	{
		NoInput, Dragging, EndDragging, StartFlip, OffFlip
	}

	/// <summary>
	/// The kinds of input a step accepts; PressOnly is normal play (turns, flip and button presses).
	/// </summary>
	[System.Flags]
	public enum AllowedInput
	{
		None = 0,
		Clockwise = 1,
		AntiClockwise = 2,
		Flip = 4,
		All = Clockwise | AntiClockwise | Flip,
		PressOnly = All | 8
	}
}
