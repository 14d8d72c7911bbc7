/// <summary>
/// Entry points START 0, ALTERNATE, two elevators, then checkpoints 1 to 5 at values 4 to 8.
/// </summary>
public enum EnterPointType
{
	START,
	ALTERNATE,
	ELEVATOR_A,
	ELEVATOR_B,
	CHECKPOINT_1,
	CHECKPOINT_2,
	CHECKPOINT_3,
	CHECKPOINT_4,
	CHECKPOINT_5
}
