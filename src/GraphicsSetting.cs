/// <summary>
/// Graphics presets; the int value is saved and indexes the settings buttons.
/// </summary>
public enum GraphicsSetting
{
	Low,
	Med,
	High,
	Ultra
}
