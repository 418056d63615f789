/*
 * Pairs the original source of a routed event with the bound command parameter, so one command
 * receives both values.
 */
namespace FileVerification.WPFBase
{
    public class ExCommandParameter
    {
        /// <summary>
        /// 事件源
        /// </summary>
        public object Source
        {
            get;
            set;
        }
        /// <summary>
        /// 业务参数
        /// </summary>
        public object Parameter
        {
            get;
            set;
        }
    }
}
