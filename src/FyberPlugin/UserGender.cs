namespace FyberPlugin
{
	/// <summary>
	/// Enum representing the user's possible genders
	/// </summary>
	public enum UserGender
	{
		/// <summary>
		/// Declared in order, so default(UserGender) is male.
		/// </summary>
		male, female, other
	}
}
