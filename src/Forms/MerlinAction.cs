/*
 * Declares seven MerlinAction values, numbered from zero in order.
 */
namespace Pragmatichess.Forms
{
	public enum MerlinAction
	{
		RestPose,
		Announce,
		Greet,
		Search,
		Congratulate,
		GetAttention,
		GetAttentionReturn,
	}
}
