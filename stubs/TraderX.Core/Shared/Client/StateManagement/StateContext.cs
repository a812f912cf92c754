// Stand-in for the maker's framework (TraderX.Core): base of the client's state holders; hands
// local storage and cookies to each State<T> property, so that the ones switched to Persist are
// kept there under "<holder class>.<property>".
using System.Reflection;
using Blazored.LocalStorage;
using TraderX.Core.Shared.Serialization;

namespace TraderX.Core.Shared.Client.StateManagement;

public abstract class StateContext
{
    protected ISyncLocalStorageService LocalStorage { get; }

    protected ICookieStorage CookieStorage { get; }

    protected StateContext(ISyncLocalStorageService localStorage, ICookieStorage cookieStorage)
    {
        LocalStorage = localStorage;
        CookieStorage = cookieStorage;

        // Property initializers of the derived class have run already, so the states exist here.
        foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!property.PropertyType.IsGenericType || property.PropertyType.GetGenericTypeDefinition() != typeof(State<>))
                continue;
            var state = property.GetValue(this);
            if (state == null)
                continue;
            property.PropertyType.GetMethod("Attach", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(state, new object[] { localStorage, cookieStorage, GetType().Name + "." + property.Name });
        }
    }
}
