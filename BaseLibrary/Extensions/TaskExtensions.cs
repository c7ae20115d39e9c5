/*
 * Lets callers consume a task either through result and error callbacks without blocking, or by
 * blocking until it completes.
 */
using System;
using System.Threading.Tasks;


namespace BaseLibrary.Extensions
{
    public static class TaskExtensions
    {
        public static async void ExtendedAwait<T>(this Task<T> task, Action<T> completedCallBack, Action<Exception> errorCallBack) where T : class
        {
            try
            {
                T result = await task;

                // Because this runs inside the try, an exception thrown by this callback also
                // reaches errorCallBack.
                if (completedCallBack != null) completedCallBack(result);
            }
            catch (Exception e)
            {
                if (errorCallBack != null) errorCallBack(e);
            }
        }

        /// <summary>
        /// Blocks until the task has finished; its failure is thrown here.
        /// </summary>
        public static void Await(this Task task)
        {
            // Unlike Wait, this rethrows the task's own exception rather than wrapping it in an
            // AggregateException.
            task.GetAwaiter().GetResult();
        }
    }
}
