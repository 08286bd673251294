/*
 * Contract for resolving services by generic type or by runtime Type, as a single instance or as
 * all registrations.
 */
using System;
using System.Collections.Generic;

namespace DraveTo.Core.BL.Contracts
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        IEnumerable<T> ResolveAll<T>() where T : class;
        IEnumerable<object> ResolveAll(Type type);
    }
}
