// Stand-in for Unity's AsyncOperation: here every operation is already done.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }

		internal override bool KeepWaiting(float yieldedAt, int yieldedFrame) { return !isDone; }
	}
}
