/*
 * Resolves view models from the Caliburn.Micro container, falling back to a per-type
 * ViewModelProvider when the container yields nothing. GetNewVM builds an instance by reflection,
 * filling each constructor parameter from IoC, and can store it in the provider so that later
 * GetVM calls find it.
 */
namespace FileVerification.WPF.ViewModelBase
{
    using System;
    using System.Reflection;
    using Caliburn.Micro;

    public static class ViewModelExtensions
    {
        /// <summary>
        /// this.OnPropertyChanged(s => s.Name): raises PropertyChanged for the named property.
        /// </summary>
        public static void OnPropertyChanged<T, TProperty>(this T vm, System.Linq.Expressions.Expression<Func<T, TProperty>> property) where T : BaseViewModel
        {
            // The lambda body must be a plain member access, otherwise the cast throws; s =>
            // s.Name raises the notification for "Name".
            vm.NotifyOfPropertyChange(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }

        public static T GetVM<T>(bool isResetState = false) where T : BaseViewModel
        {
            var vmObj = IoC.Get<T>();

            if (vmObj == null)
            {
                // Fallback when the container gives no instance: the provider's Vm, which it
                // created when it was constructed or which GetNewVM stored.
                var provider = IoC.Get<ViewModelProvider<T>>();
                vmObj = provider.Vm;
            }

            if (isResetState) vmObj.ResetState();

            return vmObj;
        }

        public static T GetNewVM<T>(bool isAddToIoc = true) where T : BaseViewModel
        {
            var vmObj = IoC.Get<T>();

            if (vmObj != null)
            {
                return vmObj;
            }

            var t = typeof(T);
            // Uses whichever constructor GetConstructors lists first; each of its parameters is
            // resolved by type from IoC.
            var constructorInfo = t.GetConstructors()[0];
            ParameterInfo[] constructorParameters = constructorInfo.GetParameters();
            object[] objectsForConstructor = new object[constructorParameters.Length];
            for (int i = 0; i < constructorParameters.Length; i++)
            {
                ParameterInfo constructorParameter = constructorParameters[i];
                Type typeInConstructor = constructorParameter.ParameterType;
                objectsForConstructor[i] = IoC.GetInstance(typeInConstructor, null);
            }

            var tObj = Activator.CreateInstance(t, objectsForConstructor) as T;

            // Storing in the provider lets GetVM return this instance later when the container
            // still has none registered.
            if (isAddToIoc)
            {
                var provider = IoC.Get<ViewModelProvider<T>>();
                provider.Vm = tObj;
            }

            return tObj;
        }
    }
}
