/// <summary>
/// One background theme; ThemeManager looks them up by name.
/// </summary>
public class BackGroundTheme {

	public string ThemeName;
}
