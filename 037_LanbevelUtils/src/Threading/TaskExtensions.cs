namespace Lanbevel.Utils.Threading
{
    using System;
    using System.Threading.Tasks;

    internal static class TaskExtensions
    {
        /// <summary>
        /// Does not stop the task; it only stops waiting for it. A task that faults first has its
        /// exception rethrown; a cancelled one does not throw.
        /// </summary>
        public async static Task WithCancellation(this Task task, TaskActionContext context, Action onCancelled = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            // Disposing the registration on exit detaches tcs from the token.
            using (context.ActionCancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                if (task != await Task.WhenAny(task, tcs.Task))
                {
                    // we were aborted by the cancellation token
                    if (onCancelled != null)
                    {
                        onCancelled();
                    }
                }
                else if (task.IsFaulted)
                {
                    await task;
                }
            }
        }
    }
}
