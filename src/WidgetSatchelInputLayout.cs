/// <summary>
/// Layout ids are nested per device. Joystick, keyboard and mouse share DEFAULT 0, MENU 1 and
/// SHUTTLE 2, while custom controllers define only DEFAULT.
/// </summary>
public static class WidgetSatchelInputLayout
{
	public static class CustomController
	{
		public const int DEFAULT = 0;
	}

	public static class Joystick
	{
		public const int DEFAULT = 0;

		public const int MENU = 1;

		public const int SHUTTLE = 2;
	}

	public static class Keyboard
	{
		public const int DEFAULT = 0;

		public const int MENU = 1;

		public const int SHUTTLE = 2;
	}

	public static class Mouse
	{
		public const int DEFAULT = 0;

		public const int MENU = 1;

		public const int SHUTTLE = 2;
	}
}
