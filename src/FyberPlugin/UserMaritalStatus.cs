/*
 * Lists five marital or relationship statuses as lowercase values.
 */
namespace FyberPlugin
{
	public enum UserMaritalStatus
	{
		single,
		relationship,
		married,
		divorced,
		engaged
	}
}
