/*
 * Creates one T by reflection when constructed, resolving each parameter of the first listed
 * constructor from IoC, and holds it in Vm. Vm is settable so GetNewVM can replace the held
 * instance.
 */
namespace FileVerification.WPF.ViewModelBase
{
    using System;
    using System.Collections.Concurrent;
    using System.Reflection;
    using Caliburn.Micro;
    using Business.DataManager;
    public class ViewModelProvider<T> where T : BaseViewModel
    {
        public ViewModelProvider()
        {
            Type t = typeof(T);
            var constructorInfo = t.GetConstructors()[0];
            ParameterInfo[] constructorParameters = constructorInfo.GetParameters();
            object[] objectsForConstructor = new object[constructorParameters.Length];
            for (int i = 0; i < constructorParameters.Length; i++)
            {
                ParameterInfo constructorParameter = constructorParameters[i];
                Type typeInConstructor = constructorParameter.ParameterType;
                objectsForConstructor[i] = IoC.GetInstance(typeInConstructor, null);
            }

            var viewModel = Activator.CreateInstance(t, objectsForConstructor) as T;

            Vm = viewModel;
        }

        public T Vm { get; set; }
    }
}
