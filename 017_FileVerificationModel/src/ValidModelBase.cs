/*
 * Serves as a base for bindable model classes: it raises PropertyChanged for its properties and
 * keeps a map of validation messages keyed by property name. The constructor fills that map with
 * an entry for each public property name of the runtime type. SetErrorMessage, GetErrorMessage and
 * ValidIsEmpty then read and write those entries, taking the name either as a string or from a
 * member lambda. Derived setters can call ValidRaisePropertyChanged to flag the instance as edited
 * through IsValueChange before notifying. Reflection helpers set a property by name and copy
 * same-named writable properties from another object.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using FileVerification.Common;
using Newtonsoft.Json;
using ProtoBuf;
using System.Xml.Serialization;

namespace FileVerification.Model
{
    public class ValidModelBase : INotifyPropertyChanged
    {
        private string fileVersion;
        /// <summary>
        /// 列记录文件版本用于修改文件后生成新文件或继续修改
        /// </summary>
        [ColumnMapping(IsNotInXml = true)]
        public string FileVersion
        {
            get { return fileVersion; }
            set
            {
                // Ordinal comparison means a value differing only in case still counts as a
                // change; an equal value returns before notifying, so bindings see no event.
                if (String.Equals(fileVersion, value, StringComparison.Ordinal))
                    return;

                fileVersion = value;
                RaisePropertyChanged(() => FileVersion);
            }
        }

        private string nodeParentPath;
        /// <summary>
        /// 记录文件的路径
        /// 用于打开文件后更新内容到原文件
        /// </summary>
        [ColumnMapping(IsNotInXml = true)]
        public string NodeParentPath
        {
            get { return nodeParentPath; }
            set
            {
                if (String.Equals(nodeParentPath, value, StringComparison.Ordinal))
                    return;

                nodeParentPath = value; RaisePropertyChanged(() => NodeParentPath);
            }
        }

        /// <summary>
        /// 用于标记当前模块的值是否为修改
        /// </summary>
        private bool isValueChange;
        [XmlIgnore]
        [ColumnMapping(IsNotInXml = true)]
        public bool IsValueChange
        {
            get { return this.isValueChange; }
            set
            {
                // Returning on an equal value keeps repeated ValidRaisePropertyChanged calls from
                // raising IsValueChange again once it is already true.
                if (this.isValueChange == value)
                    return;

                this.isValueChange = value;
                RaisePropertyChanged(() => IsValueChange);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Copying the delegate to a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a null invocation.
            PropertyChangedEventHandler hand = this.PropertyChanged;
            if (hand != null)
            {
                // GetMemberInfo, a Caliburn.Micro extension, takes the member from the lambda
                // body, so () => FileVersion yields the name FileVersion.
                hand(this, new PropertyChangedEventArgs(propertyExpression.GetMemberInfo().Name));
            }
        }

        public bool isNeedValid;

        private Dictionary<string, string> errorMessages;
        [XmlIgnore]
        [JsonIgnore]
        [ColumnMapping(IsNotInXml = true)]
        public Dictionary<string, string> ErrorMessages
        {
            get { return errorMessages; }
            set
            {
                // Dictionary does not override Equals, so this compares references: assigning the
                // same instance is ignored, and editing entries through SetErrorMessage never
                // raises a notice for ErrorMessages.
                if (Object.Equals(errorMessages, value))
                    return;

                errorMessages = value;
                RaisePropertyChanged(() => ErrorMessages);
            }
        }

        public ValidModelBase()
        {
            isNeedValid = true;
            errorMessages = new Dictionary<string, string>();
            // Keys are taken from the public properties of this instance's runtime type. Every
            // later set or get by name only acts on these keys, and a name outside this set is
            // silently ignored.
            Type type = this.GetType();
            PropertyInfo[] propertys = type.GetProperties();
            foreach (var p in propertys)
            {
                // GetProperties can list the same name twice when a derived class hides a property
                // with new; the check keeps Add from throwing on the duplicate.
                if (!errorMessages.ContainsKey(p.Name))
                    errorMessages.Add(p.Name, null);
            }
        }


        protected void ValidRaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Marks the model as edited before notifying, so a handler of the named property
            // already sees IsValueChange as true.
            IsValueChange = true;
            this.RaisePropertyChanged(propertyExpression);
        }

        public void ValidRaisePropertyChangedPublic<T>(Expression<Func<T>> propertyExpression)
        {
            IsValueChange = true;
            this.RaisePropertyChanged(propertyExpression);
        }

        public void SetErrorMessage<T>(Expression<Func<T>> propertyName, string errorInfo)
        {
            // The lambda must be a plain member access such as () => Name; any other body makes
            // the cast null and the next line throws.
            MemberExpression memberExpression = propertyName.Body as MemberExpression;
            if (errorMessages.ContainsKey(memberExpression.Member.Name))
                errorMessages[memberExpression.Member.Name] = errorInfo;
        }

        public void SetErrorMessage(string propertyName, string errorInfo)
        {
            if (errorMessages.ContainsKey(propertyName))
                errorMessages[propertyName] = errorInfo;
        }

        public void ValidIsEmpty<T>(Expression<Func<T>> propertyName)
        {
            MemberExpression memberExpression = propertyName.Body as MemberExpression;
            PropertyInfo setInfo = this.GetType().GetProperty(memberExpression.Member.Name);
            if (setInfo != null)
            {
                object obj = setInfo.GetValue(this, null);
                // Emptiness is judged on ToString, so a value type such as 0 counts as filled and
                // only null or whitespace text counts as empty.
                if (obj == null || String.IsNullOrWhiteSpace(obj.ToString()))
                {
                    // The string overload of GetErrorMessage turns a stored null into an empty
                    // string and returns null only for an unknown name, so for any name the
                    // constructor registered, an empty value receives the message.
                    if (GetErrorMessage(setInfo.Name) == null)
                        SetErrorMessage(setInfo.Name, "");
                    else
                        SetErrorMessage(setInfo.Name, "不能为空");
                }
                else
                    SetErrorMessage(setInfo.Name, "");
            }
        }

        public void SetPropetyValue(string propertyName, object value)
        {
            PropertyInfo setInfo = this.GetType().GetProperty(propertyName);
            if (setInfo != null)
            {
                // This runs the property's own setter, so its change notice fires; a value of the
                // wrong type makes SetValue throw.
                setInfo.SetValue(this, value, null);
            }
        }

        public string GetErrorMessage<T>(Expression<Func<T>> propertyName)
        {
            MemberExpression memberExpression = propertyName.Body as MemberExpression;
            // Unlike the string overload, this returns a stored null as null rather than as an
            // empty string.
            if (errorMessages.ContainsKey(memberExpression.Member.Name))
                return errorMessages[memberExpression.Member.Name];
            else
                return null;
        }

        public string GetErrorMessage(string propertyName)
        {
            if (errorMessages.ContainsKey(propertyName))
                return errorMessages[propertyName] != null ? errorMessages[propertyName] : "";
            else
                return null;
        }


        public void CopyFormModel<T>(T model)
        {
            if (model != null)
            {
                // Properties come from the argument's runtime type, not T, and are matched to this
                // instance by name; those with no setter here are skipped.
                PropertyInfo[] propertyInfos = model.GetType().GetProperties();
                if (propertyInfos != null && propertyInfos.Count() > 0)
                {
                    foreach (PropertyInfo p in propertyInfos)
                    {
                        PropertyInfo setInfo = this.GetType().GetProperty(p.Name);
                        if (setInfo != null && setInfo.CanWrite)
                            setInfo.SetValue(this, p.GetValue(model, null), null);
                    }
                }
            }
        }

        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            RaisePropertyChanged(eventArgs);
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(propertyExpression);
        }

        public void NotifyOfPropertyChange<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(propertyExpression);
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when this is called from its
        /// setter with no argument.
        /// </summary>
        public void NotifyOfPropertyChange([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value and raises the change notice, only when it differs from the field's.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // With the default comparer, a reference type without its own Equals is compared by
            // reference; the bool result tells the caller whether anything was stored.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
