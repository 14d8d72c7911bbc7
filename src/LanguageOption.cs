/// <summary>
/// Ten languages, where English is 0 and the default and Korean is 9.
/// </summary>
public enum LanguageOption
{
	English,
	French,
	Spanish,
	German,
	Portuguese,
	Italian,
	Japanese,
	Chinese_simplified,
	Chinese_traditional,
	Korean
}
