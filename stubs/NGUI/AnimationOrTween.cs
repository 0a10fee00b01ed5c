// Stands in for NGUI's AnimationOrTween enums (the values src names).
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}

	public enum EnableCondition
	{
		EnableThenPlay = 1,
	}

	public enum DisableCondition
	{
		DoNotDisable = 0,
	}
}
