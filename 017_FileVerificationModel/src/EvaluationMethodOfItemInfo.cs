/*
 * Holds one review item of an evaluation method, namely an extraction id, a rank, a field code and
 * a string value, with change notification. Every setter follows one pattern: it compares the new
 * value with the backing field (ordinally for strings, by equality for the int) and returns if
 * they are equal. Otherwise it assigns the field and then raises PropertyChanged for that property
 * with arguments built by EMethodBase, so handlers observe the updated value.
 */
using System;
using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// 评标方法评审项
    /// </summary>
    public class EvaluationMethodOfItemInfo : INotifyPropertyChanged
    {
        #region property field

        private string id;

        private int idx;

        private string fieldCode;

        private string value;

        #endregion

        #region property

        /// <summary>
        /// 提取编码
        /// </summary>
        public string Id
        {
            get { return this.id; }
            set
            {
                // Null and null compare equal here, while null and "" do not, so changing an unset
                // Id to "" still notifies.
                if (string.Equals(this.id, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.id = value;
                this.OnPropertyChanged(EMethodBase<EvaluationMethodOfItemInfo>.Instance.PropertyChangedArgs(p => p.Id));
            }
        }
        /// <summary>
        /// 名次
        /// </summary>
        public int Idx
        {
            get { return this.idx; }
            set
            {
                // The same rank assigned twice returns here with no event.
                if (this.idx == value)
                {
                    return;
                }

                this.idx = value;
                this.OnPropertyChanged(EMethodBase<EvaluationMethodOfItemInfo>.Instance.PropertyChangedArgs(p => p.Idx));
            }
        }
        /// <summary>
        /// 字段编码
        /// </summary>
        public string FieldCode
        {
            get { return this.fieldCode; }
            set
            {
                if (string.Equals(this.fieldCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.fieldCode = value;
                this.OnPropertyChanged(EMethodBase<EvaluationMethodOfItemInfo>.Instance.PropertyChangedArgs(p => p.FieldCode));
            }
        }
        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get { return this.value; }
            set
            {
                // Inside this setter the bare word value is the setter's implicit parameter and
                // this.value is the field. The this. prefix is what keeps them apart; without it
                // the check would compare the parameter with itself and return every time.
                if (string.Equals(this.value, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Here too this. is required, or the parameter would be assigned to itself and the
                // field never updated.
                this.value = value;
                this.OnPropertyChanged(EMethodBase<EvaluationMethodOfItemInfo>.Instance.PropertyChangedArgs(p => p.Value));
            }
        }

        #endregion

        #region Event

        /// <summary>  
        /// <see cref="INotifyPropertyChanged"/> PropertyChanged  
        /// </summary>  
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>  
        /// Called when [property changed].  
        /// </summary>  
        /// <param name="eventArgs">The event arguments.</param>  
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Taking a local copy guards against the last handler unsubscribing between the null
            // check and the invocation.
            PropertyChangedEventHandler eh = this.PropertyChanged;
            if (eh != null)
            {
                eh(this, eventArgs);
            }
        }

        #endregion
    }
}
