/*
 * Counts whole seconds since Start, using a 1-second System.Timers.Timer whose Elapsed handler
 * increments a shared counter. Start resets the counter and enables the timer. Stop disables the
 * timer and resets the counter. GetCount reads the current value. Elapsed runs on thread-pool
 * threads, so every access to count goes through syncRoot.
 */
using System.Timers;

namespace HitCounting
{
    /// <summary>
    /// 全局静态变量
    /// </summary>
    class HitCounter
    {
        static private readonly Timer timer = null;//定时器用来后台运行计算启动倒计时时间
        static private int count = 0;//启动倒计时时间
        static readonly object syncRoot = new object();//线程锁定对象

        /// <summary>
        /// static构造方法初始化静态变量
        /// </summary>
        static HitCounter()
        {
            if (timer != null)
            {
                return;
            }
            count = 0;
            // Created disabled, so counting begins only after Start. AutoReset is left at its
            // default, so the timer keeps firing every 1000 ms until it is disabled.
            timer = new Timer()
            {
                Enabled = false,//不启用定时器
                Interval = 1000//时间间隔：1秒
            };
            //访问定时器的时间到期执行事件
            timer.Elapsed += OnElapsed;
        }
        /// <summary>
        /// 定时器的时间到期执行
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private static void OnElapsed(object sender, ElapsedEventArgs e)
        {
            lock (syncRoot)
            {
                // For example, if GetCount is called about 3.5 seconds after Start, three ticks
                // have fired and it returns 3.
                count++;
            }
        }
        /// <summary>
        /// 开启计时
        /// </summary>
        public static void Start()
        {
            lock (syncRoot)
            {
                // Resets the counter before enabling the timer, so calling Start again restarts
                // the count from zero.
                count = 0;
                timer.Enabled = true;
            }
        }
        /// <summary>
        /// 停止计时
        /// </summary>
        public static void Stop()
        {
            lock (syncRoot)
            {
                timer.Enabled = false;
                count = 0;
            }
        }
        /// <summary>
        /// 获取启动倒计时时间
        /// </summary>
        public static int GetCount()
        {
            lock (syncRoot)
            {
                return count;
            }
        }

    }
}
