// Stand-in for the tuning service's core client, its IoC container and its platform detection
// (IronCity.Core.Client, IronCity.Common, XtuCoreClient). The client hands on the stand-in's
// tuning and profile libraries.
using System;
using System.Collections.Generic;
using Intel.Overclocking.SDK.Profile;
using Intel.Overclocking.SDK.Tuning;

namespace IronCity.Core.Client
{
    public interface IClientLibrary
    {
        TuningLibrary Tuning { get; }
        ProfileLibrary Profiles { get; }

        void Initialize(bool remote, string host);
    }

    public class ClientLibrary : IClientLibrary
    {
        /// <summary>Null until Initialize.</summary>
        public TuningLibrary Tuning { get; private set; }
        public ProfileLibrary Profiles { get; private set; }

        /// <summary>The stand-in's device lives in this process, so neither argument is used.</summary>
        public void Initialize(bool remote, string host)
        {
            Tuning = TuningLibrary.Instance;
            Profiles = ProfileLibrary.Instance;
        }
    }
}

namespace IronCity.Common
{
    public interface IRegistryAbstraction
    {
    }

    public class RegistryAbstraction : IRegistryAbstraction
    {
    }

    public static class IoC
    {
        private static readonly Dictionary<Type, Func<object>> Registrations = new Dictionary<Type, Func<object>>();

        public static void RegisterInstance(Type type, object instance)
        {
            Registrations[type] = () => instance;
        }

        /// <summary>The implementation is created once, at its first resolve.</summary>
        public static void RegisterSingleton(Type type, Type implementation)
        {
            var instance = new Lazy<object>(() => Activator.CreateInstance(implementation));
            Registrations[type] = () => instance.Value;
        }

        public static T Resolve<T>()
        {
            Func<object> resolve;
            if (!Registrations.TryGetValue(typeof(T), out resolve))
                throw new KeyNotFoundException(typeof(T) + " is not registered.");
            return (T)resolve();
        }
    }
}

namespace XtuCoreClient
{
    public interface IUiPlatformDetect
    {
        bool IsHWBOTSupported { get; }
    }

    public class UiPlatformDetect : IUiPlatformDetect
    {
        public bool IsHWBOTSupported => false;
    }
}
