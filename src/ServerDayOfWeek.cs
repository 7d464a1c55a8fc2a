/// <summary>
/// Day of the server's week (login serverDayOfWeek, campaign DayRequirement); Any is every day.
/// </summary>
public enum ServerDayOfWeek
{
	Any = 0,
	Monday = 1,
	Tuesday = 2,
	Wednesday = 3,
	Thursday = 4,
	Friday = 5,
	Saturday = 6,
	Sunday = 7
}
