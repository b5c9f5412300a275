/*
 * Lists the two connection kinds, wifi and three_g.
 */
namespace FyberPlugin
{
	public enum UserConnection
	{
		wifi,
		three_g
	}
}
