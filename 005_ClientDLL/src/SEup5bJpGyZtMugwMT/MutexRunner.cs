/*
 * Runs a delegate while holding a named Mutex, so callers using the same name run it one at a
 * time. RunExclusive starts RunWithMutex, which retries once after an abandoned mutex.
 * EncodeBase64Message separately wraps a value in a fixed bracketed template, encodes it as
 * Base64, and wraps the result again.
 */
using System;
using System.Text;
using SEup5bJpGyZtMugwMT;
using System.Threading;

namespace SEup5bJpGyZtMugwMT
{
    class MutexRunner
    {
        /// <summary>
        /// 生成带日期的Base64编码校验串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string EncodeBase64Message(string value)
        {
            // Encoding.Default is the system ANSI code page, so non-ASCII values can encode
            // differently from machine to machine.
            string encoded = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(string.Format("[2018 02 20]-[{0}]-[ ]", value)));
            return string.Format("[{0}] = [verification]", encoded);
        }
        /// <summary>
        /// 启动Mutex并回调
        /// </summary>
        public static void RunExclusive(string name, Action action)
        {
            string mutexName = (name);
            Action callback = (action);
            bool retried = false;

            RunWithMutex(mutexName, callback, retried);
        }

        /// <summary>
        /// The retried flag limits recovery to one nested attempt. A second AbandonedMutexException
        /// propagates to the caller.
        /// </summary>
        private static void RunWithMutex(string name, Action action, bool retried)
        {
            using (Mutex mutex = new Mutex(false, name))
            {
                try
                {
                    // Blocks with no timeout. When the previous owner exited without releasing,
                    // this call throws AbandonedMutexException but still grants ownership.
                    mutex.WaitOne();
                    action();
                }
                catch (AbandonedMutexException ex)
                {
                    if (retried) throw ex;
                    else
                    {
                        string mutexName = (name);
                        Action callback = (action);
                        bool retryFlag = true;
                        // The nested call acquires the mutex again on the same thread,
                        // recursively, runs the action, and releases once.
                        RunWithMutex(mutexName, callback, retryFlag);
                    }
                }
                finally
                {
                    // Runs on every exit path. After the abandoned case, it releases the ownership
                    // granted by the WaitOne that threw.
                    mutex.ReleaseMutex();
                }
            }
        }
    }
}
