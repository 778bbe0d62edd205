// Stand-in for the Realm .NET database (namespaces Realms, Realms.Weaving): the attributes that
// the data classes carry, and the weaver's helper types that hand-written helpers implement.
using System;

namespace Realms
{
    /// <summary>The name a class or property is stored under.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public sealed class MapToAttribute : Attribute
    {
        public string Mapping { get; }

        public MapToAttribute(string mapping)
        {
            Mapping = mapping;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    /// <summary>The property is not stored.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoredAttribute : Attribute
    {
    }

    /// <summary>Keeps members from code stripping; no effect here.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }

    /// <summary>Names the helper of a woven class; the store does not need it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WovenAttribute : Attribute
    {
        public WovenAttribute(Type helperType)
        {
        }
    }

    /// <summary>Marks a hand-woven property (one that reads and writes through GetValue/SetValue).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class WovenPropertyAttribute : Attribute
    {
    }

    /// <summary>The generated accessor of a managed object; the store keeps values itself.</summary>
    public abstract class ManagedAccessor
    {
    }
}

namespace Realms.Weaving
{
    /// <summary>The helper that the weaver generates per class; hand-written ones implement it.</summary>
    public interface IRealmObjectHelper
    {
        IRealmObjectBase CreateInstance();

        ManagedAccessor CreateAccessor();

        void CopyToRealm(IRealmObjectBase instance, bool update, bool skipDefaults);

        bool TryGetPrimaryKeyValue(IRealmObjectBase instance, out RealmValue value);
    }
}
