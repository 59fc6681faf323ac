namespace VelriNex
{
	/// <summary>
	/// App.simplePopup の列.
	/// </summary>
	public enum PopupKey
	{
		Type = 0,
		Img = 1,
	}
}
