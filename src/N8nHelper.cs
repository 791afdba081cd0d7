/*
 * Runs an async delegate and blocks the calling thread until its Task completes. A fault surfaces
 * as an AggregateException from Wait.
 */
using System;
using System.Threading.Tasks;

namespace Evolution
{
    public static class N8nHelper
    {
        public static T ProcSync<T>(Func<Task<T>> func)
        {
            var task = func();
            task.Wait();
            return task.Result;
        }
    }
}
