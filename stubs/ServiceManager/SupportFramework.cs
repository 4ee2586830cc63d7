// Stand-in for the support framework's library (the maker's code, not served): only the members
// that Battery.cs calls, each doing the plain work its name says. Profiles are kept in the clear,
// because the framework's encryption can't be had.
using System;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Input;

namespace HP.SupportFramework.UI.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}

namespace HP.SupportFramework.Localization
{
    public class Translations
    {
        public static Translations Instance { get; } = new Translations();

        /// <summary>The framework's own English strings; an unknown key gives the key back.</summary>
        public string GetTranslationFromKey(string key)
        {
            switch (key)
            {
                case "GLB_ClickToCopy":
                    return "Click to copy";
                default:
                    return key;
            }
        }
    }
}

namespace HP.SupportFramework.Common
{
    public static class DebugLog
    {
        public enum IndentType { NONE }

        /// <summary>On when the environment variable HPSF_DEBUG is 1.</summary>
        public static bool IsDebug
        {
            get { return Environment.GetEnvironmentVariable("HPSF_DEBUG") == "1"; }
        }

        public static void LogDebugMessage(string message, IndentType indent)
        {
            Console.Error.WriteLine(message);
        }
    }
}

namespace HP.SupportFramework.Common.Utilities
{
    public static class DynamicInvoke
    {
        /// <summary>
        /// Loads the assembly by name and calls the method, or reads the property, named member on
        /// instance (null for a static member).
        /// </summary>
        public static object Invoke(string assemblyName, string className, string member, object[] args,
            object instance, bool isMethod, bool nonPublic)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
            if (nonPublic)
                flags |= BindingFlags.NonPublic;
            Type type = Assembly.Load(assemblyName).GetType(className, true);
            if (isMethod)
                return type.GetMethod(member, flags).Invoke(instance, args);
            return type.GetProperty(member, flags).GetValue(instance, args);
        }
    }
}

namespace HP.SupportFramework.Common.AppProperties
{
    public static class AppProperties
    {
        public static class SharedCommon
        {
            public static bool IsNetworkAvailable
            {
                get { return NetworkInterface.GetIsNetworkAvailable(); }
            }
        }
    }
}

namespace HP.SupportFramework.ServiceManager.Interfaces
{
    public class ServiceInterface
    {
        public static ServiceInterface Instance { get; } = new ServiceInterface();

        public string DecryptFile(string path)
        {
            return File.ReadAllText(path);
        }
    }
}

namespace HP.SupportFramework.ServiceManager.Utilities
{
    public class ServerCertificateValidationScope
    {
        public bool ValidateSSLCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}

namespace HP.SupportFramework.HPSFWarranty
{
    public class HPWarranty
    {
    }
}
