// Stand-in for XLabs.Ioc and XLabs.Platform (not served by NuGet): a small service container and the
// device/phone service interfaces that the app resolves.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    public interface IDependencyContainer
    {
        IDependencyContainer Register<T>(T instance) where T : class;
        IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class;
        IResolver GetResolver();
    }

    public class SimpleContainer : IDependencyContainer, IResolver
    {
        readonly Dictionary<Type, Func<IResolver, object>> _services = new Dictionary<Type, Func<IResolver, object>>();

        public IDependencyContainer Register<T>(T instance) where T : class
        {
            _services[typeof(T)] = r => instance;
            return this;
        }

        public IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class
        {
            _services[typeof(T)] = func;
            return this;
        }

        public IResolver GetResolver() { return this; }

        public T Resolve<T>() where T : class
        {
            Func<IResolver, object> func;
            return _services.TryGetValue(typeof(T), out func) ? (T)func(this) : null;
        }
    }

    public static class Resolver
    {
        static IResolver _resolver;

        public static bool IsSet => _resolver != null;

        public static void SetResolver(IResolver resolver)
        {
            _resolver = resolver;
        }

        public static T Resolve<T>() where T : class
        {
            if (_resolver == null) throw new InvalidOperationException("Resolver is not set");
            return _resolver.Resolve<T>();
        }
    }
}

namespace XLabs.Platform.Services
{
    public interface IPhoneService
    {
        void DialNumber(string number);
    }

    public interface INetwork { }
}

namespace XLabs.Platform.Device
{
    public interface IDisplay { }

    public interface IDevice
    {
        IDisplay Display { get; }
        XLabs.Platform.Services.INetwork Network { get; }
        XLabs.Platform.Services.IPhoneService PhoneService { get; }
    }
}
