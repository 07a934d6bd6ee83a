using System;
using System.Threading.Tasks;

namespace Seldevel.Common
{
    internal static class TaskHelper
    {
        /// <summary>
        /// Awaits the task and hands an exception to onError instead of throwing it.
        /// </summary>
        internal static async Task CatchAsync(Task task, Action<Exception> onError)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                onError(ex);
            }
        }
    }
}
