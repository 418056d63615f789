/*
 * Shows a bordered row of check boxes, one per OptionInfo, and keeps their checked state in step
 * with CheckValue, a comma-separated string of each checked option's Idx text or Value. User
 * clicks go through CheckChangeCallback, which rewrites CheckValue in option order and sets
 * _raiseChangeEvent, and OnCheckValueChanged then raises CheckValueChange. Assigning CheckValue
 * from outside goes through OnCheckValueChanged, which re-checks the boxes to match. The flags
 * _notChangeByCode and _changeByCode stop each path from feeding back into the other. Checking an
 * option that has a Group drops selections from other groups.
 */
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FileVerification.WPFBase.CustomControls
{
    /// <summary>
    /// 自定义控件：复选框组
    /// </summary>
    public class CheckBoxGroup : UserControl
    {
        /// <summary>
        /// 所选项数据源 List(Idx,Value)
        /// </summary>
        public IList<OptionInfo> _optionList;

        /// <summary>
        /// 所选项数据源字典表
        /// </summary>
        private Dictionary<string, string> dicOption = new Dictionary<string, string>();

        /// <summary>
        /// 组件中的所有CheckBox控件列表
        /// </summary>
        public List<CheckBox> _lstCheckBox = new List<CheckBox>();

        /// <summary>
        /// 需要CheckValue属性返回的是Idx还是Value 默认返回Idx
        /// </summary>
        private bool _isReturnIdx;

        /// <summary>
        /// 选中项值 依赖属性
        /// 多选Tag值以逗号分割
        /// </summary>
        public static readonly DependencyProperty CheckValueProperty =
            DependencyProperty.Register(nameof(CheckValue), typeof(string), typeof(CheckBoxGroup),
               new PropertyMetadata(new PropertyChangedCallback(OnCheckValueChanged)));

        /// <summary>
        /// 选中项值
        /// </summary>
        public string CheckValue
        {
            // Returns null while the property has never been set, because the registration gives
            // no default value; the code below treats null and empty alike as nothing selected.
            get { return GetValue(CheckValueProperty)?.ToString(); }
            set { SetValue(CheckValueProperty, value); }
        }

        /// <summary>
        /// 选中改变事件
        /// </summary>
        public static readonly RoutedEvent CheckValueChangeEvent = EventManager.RegisterRoutedEvent(
            "CheckValueChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CheckBoxGroup));

        #region 依赖属性处理

        #region 依赖属性委托

        /// <summary>
        /// CheckValue改变响应
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnCheckValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CheckBoxGroup checkBoxGroup = d as CheckBoxGroup;
            // obLock is static, so every CheckBoxGroup instance shares it; Monitor locks are
            // reentrant, which lets CheckChangeCallback assign CheckValue inside this same lock
            // and still reach this handler on the same thread.
            lock (obLock)
            {
                #region 根据依赖属性变化 改变数据选中项 异常情况返回
                //逻辑控制中发生改变则不改变
                if (!checkBoxGroup._notChangeByCode)
                {
                    //代码中标识依赖属性改变
                    checkBoxGroup._changeByCode = true;
                    //判断用于 避免属性值切换次数过多 影响性能
                    //先选中到CheckValue选中集合,再把CheckValue有的选中,其余不选
                    List<string> values = string.IsNullOrEmpty(checkBoxGroup.CheckValue) ? new List<string>() : checkBoxGroup.CheckValue.Split(',').ToList();
                    // Each box's Content is an option Value, which is the key of dicOption, so the
                    // lookup gives the token kept in CheckValue. Example: with Idx 1,2,3 for A,B,C
                    // and CheckValue "1,3", A and C end up checked and B unchecked; tokens that
                    // match no box are ignored.
                    foreach (var item in checkBoxGroup._lstCheckBox)
                    {
                        var value = checkBoxGroup.dicOption[item.Content.ToString()].ToString();
                        item.IsChecked = values.Contains(value);
                    }
                    // While _changeByCode is true, CheckChangeCallback ignores the Checked and
                    // Unchecked events that the assignments above fire, so syncing the boxes never
                    // writes CheckValue back.
                    checkBoxGroup._changeByCode = false;
                }
                // Only user clicks set this flag, so the routed event is raised for user changes
                // and not for values assigned purely from outside.
                if (checkBoxGroup._raiseChangeEvent)
                {
                    checkBoxGroup._raiseChangeEvent = false;
                    //触发依赖属性选中改变事件
                    checkBoxGroup.RaiseEvent(new RoutedEventArgs(CheckValueChangeEvent, checkBoxGroup));
                }
                #endregion 根据依赖属性变化 改变数据选中项 异常情况返回

            }

        }
        #endregion 依赖属性委托

        #endregion 依赖属性处理

        #region 逻辑控制
        /// <summary>
        /// 标识不是代码导致的CheckValue改变
        /// </summary>
        private bool _notChangeByCode = false;

        /// <summary>
        /// 标识代码导致的CheckValue改变
        /// </summary>
        private bool _changeByCode = false;

        /// <summary>
        /// 标识是否为用户操作
        /// </summary>
        private bool _raiseChangeEvent = false;

        /// <summary>
        /// 同步CheckValue线程锁
        /// </summary>
        private static object obLock = new object();

        #region 组件构造等初始化逻辑处理
        /// <summary>
        /// 构造复选框组
        /// </summary>
        /// <param name="optionList">复选框项数据源</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckBoxGroup(IList<OptionInfo> optionList, bool isReturnIdx = true)
        {
            _optionList = optionList;
            _isReturnIdx = isReturnIdx;
            // ToDictionary throws ArgumentException when two options share a Value, because Value
            // is the key; with isReturnIdx the stored token is Idx as text, otherwise it is the
            // Value itself.
            if (_isReturnIdx)
                dicOption = _optionList.ToDictionary(k => k.Value, v => v.Idx.ToString());
            else
                dicOption = _optionList.ToDictionary(k => k.Value, v => v.Value);

            Border border = new Border
            {
                BorderBrush = new SolidColorBrush(Colors.LightGray),
                BorderThickness = new Thickness(1, 1, 1, 0),
                Padding = new Thickness(2, 1, 2, 1)
            };
            WrapPanel wrapPanel = new WrapPanel();
            border.Child = wrapPanel;
            AddChild(border);
            foreach (var item in optionList)
            {
                CheckBox ckbox = new CheckBox();
                ckbox.Margin = new Thickness(1, 5, 10, 0);
                ckbox.Content = item.Value;
                ckbox.Checked += CheckChangeCallback;
                ckbox.Unchecked += CheckChangeCallback;
                // Copies the group's enabled state as it is at construction time.
                ckbox.IsEnabled = IsEnabled;
                _lstCheckBox.Add(ckbox);
                wrapPanel.Children.Add(ckbox);
            }
            // Drops entries that are no option token and reassigns only when something was
            // removed, e.g. "1,9,3" with options 1 to 3 becomes "1,3".
            if (!string.IsNullOrEmpty(CheckValue))
            {
                var tmplist = CheckValue.Split(',');
                string tmp = string.Join(",", tmplist.Where(ContainsOptionValue));
                if (tmp != CheckValue)
                {
                    CheckValue = tmp;
                }
            }
        }
        #endregion

        /// <summary>
        /// 组件CheckBox选中改变事件处理 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckChangeCallback(object sender, RoutedEventArgs e)
        {
            if (!_changeByCode)
            {
                if (!_raiseChangeEvent)
                {
                    _raiseChangeEvent = true;
                }
                CheckBox checkBox = sender as CheckBox;
                string currName = checkBox.Content.ToString();
                //数据选项值列表
                List<string> valueList = dicOption.Values.ToList();

                // IsChecked is nullable; a null state falls into the else branch, whose own check
                // then leaves it without effect.
                if (checkBox.IsChecked == true)
                {

                    #region 分组处理 选中时需要把其他分组原有选中数据失效
                    List<string> allcheckValues = string.IsNullOrEmpty(CheckValue) ? new List<string>() : CheckValue.Split(',').ToList();

                    //当前复选框前端标识Group值
                    string currGroup = _optionList.Where(x => x.Value == currName).Select(x => x.Group).FirstOrDefault();
                    //不同分组下已选中的数据
                    List<string> diffGroupValues = new List<string>();
                    if (!string.IsNullOrEmpty(currGroup))
                    {
                        // Collects the selected tokens of options whose Group differs from the
                        // clicked one, including options with no group; nothing is collected when
                        // the clicked option has no group.
                        diffGroupValues.AddRange(_optionList.Where(x => x.Group != currGroup && allcheckValues.Contains(_isReturnIdx ? x.Idx.ToString() : x.Value)).Select(x => _isReturnIdx ? x.Idx.ToString() : x.Value).ToList());
                    }
                    #endregion 分组处理 选中时需要把其他分组原有选中数据失效

                    //选中处理
                    var id = dicOption[currName].ToString();
                    var values = string.IsNullOrEmpty(CheckValue) ? new List<string>() : CheckValue.Split(',').ToList();
                    //当前选中项的值需要写入 如果本来存在不能再次写入
                    if (!values.Contains(id))
                    {
                        //主动进行的数据改变
                        _notChangeByCode = true;
                        values.Add(id);
                        lock (obLock)
                        {
                            // Sorting by position in dicOption.Values keeps CheckValue in option
                            // order, e.g. "3" plus a new "1" becomes "1,3"; tokens that are not
                            // options get index -1 and sort first. With _notChangeByCode set, this
                            // assignment does not re-sync the boxes.
                            CheckValue = string.Join(",", values.OrderBy(x => valueList.IndexOf(x)));
                            _notChangeByCode = false;
                            //如果之前有选中项被取消掉了 更新改变后的值
                            if (diffGroupValues.Count > 0)
                            {
                                // This second assignment runs with _notChangeByCode false, so
                                // OnCheckValueChanged re-syncs the boxes and unchecks the other
                                // groups' options. Example: A in group g1 with Idx 1, B in g2 with
                                // Idx 2, CheckValue "2"; checking A gives "1,2" and then "1".
                                CheckValue = string.Join(",", values.Where(x => !diffGroupValues.Contains(x)).OrderBy(x => valueList.IndexOf(x)));
                            }
                        }
                    }
                }
                else//取消选中处理
                {
                    if (checkBox.IsChecked == false)
                    {
                        List<string> values = string.IsNullOrEmpty(CheckValue) ? new List<string>() : CheckValue.Split(',').ToList();
                        var id = dicOption[currName].ToString();
                        // A token that is absent from CheckValue needs no removal, so no
                        // assignment is made here.
                        if (values.Contains(id))
                        {
                            values.Remove(id);
                            _notChangeByCode = true;
                            lock (obLock)
                            {
                                CheckValue = string.Join(",", values.OrderBy(x => valueList.IndexOf(x)));
                                _notChangeByCode = false;
                            };
                        }
                        //更新不在选项中的值
                        var notcheckedlist = values.Where(x => !ContainsOptionValue(x)).ToList();
                        if (notcheckedlist.Count > 0)
                        {
                            foreach (var item in notcheckedlist)
                            {
                                values.Remove(item);
                            }
                            _notChangeByCode = true;
                            lock (obLock)
                            {
                                CheckValue = string.Join(",", values.OrderBy(x => valueList.IndexOf(x)));
                                _notChangeByCode = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 组件中是否存在某个选项
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private bool ContainsOptionValue(string val)
        {
            // Compares against the mapped tokens (Idx text or Value), not against the box text.
            return dicOption.Values.ToList().Contains(val);
        }
        #endregion
    }
}
