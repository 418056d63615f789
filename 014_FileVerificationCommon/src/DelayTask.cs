/*
 * Debounces actions. Each RunDelay call aborts every thread still waiting from earlier calls, then
 * starts a new thread that sleeps for the delay and runs the action, so in a quick burst of calls
 * only the last one runs. Handles key a shared dictionary of waiting threads. A thread removes
 * itself just before running its action, so Clear can no longer stop it once the action has begun.
 * Pause makes RunDelay run actions at once on the caller's thread until Resume is called.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace FileVerification.Common
{
    /// <summary>
    /// 延时任务 在有Input.TextChanged事件中验证延时系统卡死
    /// 延时清理队列中未完成的线程，保留最后位置的线程。
    /// 服务于验证输入格式中的延时，系统卡死问题
    /// </summary>
    public class DelayTask
    {
        private readonly ConcurrentDictionary<int, Thread> threads;
        private int max;
        private readonly int delayMilliseconds;
        private bool isPause;
        public DelayTask()
        {
            delayMilliseconds = 50;
            isPause = false;
            threads = new ConcurrentDictionary<int, Thread>();
        }
        /// <summary>
        /// 构建函数 延时
        /// </summary>
        /// <param name="delayMs">毫秒</param>
        public DelayTask(int delayMs)
        {
            delayMilliseconds = 50;
            isPause = false;
            delayMilliseconds = delayMs;
            threads = new ConcurrentDictionary<int, Thread>();
        }

        /// <summary>
        /// 延时执行任务
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public int RunDelay(Action action)
        {
            if (isPause)
            {
                action();
                return 0;
            }
            // Handles start at 1 and grow by one for each delayed call, so the 0 returned while
            // paused never matches a real thread.
            int handle = Interlocked.Increment(ref max);
            if (threads.Count > 0)
            {
                foreach (var item in threads.Keys)
                {
                    Clear(item);//清除之前的操作
                }
            }
            var thread = new Thread(() =>
            {
                //延时
                Thread.Sleep(delayMilliseconds);
                threads.TryRemove(handle, out _);
                action();
            });
            threads.TryAdd(handle, thread);//将新的线程加入队列
            thread.Start();
            return handle;
        }

        /// <summary>
        /// 清除执行中的线程
        /// </summary>
        /// <param name="handle"></param>
        public void Clear(int handle)
        {
            if (threads.TryRemove(handle, out var thread))
                thread.Abort();
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            isPause = true;
        }
        /// <summary>
        /// 继续
        /// </summary>
        public void Resume()
        {
            isPause = false;
        }

    }
}
