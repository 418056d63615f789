namespace FileVerification.Common.Entities
{
  /// <summary>
  /// Shared callback signatures. The Complete forms match BackgroundWorker.RunWorkerCompleted, so
  /// they can be attached to that event directly.
  /// </summary>
  public class CustomDelegate
  {
    /// <summary>
    /// 有参 有返回
    /// </summary>
    public delegate object DelegateHasParmAndHasReturn(object parm);

    /// <summary>
    /// 有参 无返回
    /// </summary>
    public delegate void DelegateHasParmAndNonReturn(object parm);

    /// <summary>
    /// 有参 无返回带完成
    /// </summary>
    public delegate void DelegateHasParmAndNonReturnComplete(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e);

    /// <summary>
    /// 无参 有返回
    /// </summary>
    public delegate object DelegateNonParmAndHasReturn();


    /// <summary>
    /// 无参 无返回
    /// </summary>
    public delegate void DelegateNonParmAndNonReturn();

    /// <summary>
    /// 无参 无返回带完成
    /// </summary>
    public delegate void DelegateNonParmAndNonReturnComplete(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e);

  }


}
