// Stand-in for the Realm .NET database (namespace Realms): RealmValue, the value that GetValue
// returns and SetValue takes, with the conversions that the data classes use.
using System;
using System.Globalization;
using MongoDB.Bson;

namespace Realms
{
    public readonly struct RealmValue
    {
        private readonly object _value;

        private RealmValue(object value)
        {
            _value = value;
        }

        internal object Raw => _value;

        internal static RealmValue From(object value) => new RealmValue(value);

        /// <summary>
        /// A null value gives the type's default, 0 or false, and a value stored as another type is
        /// converted, such as a stored float cast to int; Realm's own RealmValue throws
        /// InvalidCastException on such casts instead.
        /// </summary>
        private static T Num<T>(object v) where T : struct => v == null ? default : v is T t ? t : (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);

        public static implicit operator RealmValue(bool v) => new RealmValue(v);
        public static implicit operator RealmValue(int v) => new RealmValue(v);
        public static implicit operator RealmValue(float v) => new RealmValue(v);
        public static implicit operator RealmValue(string v) => new RealmValue(v);
        public static implicit operator RealmValue(byte[] v) => new RealmValue(v);
        public static implicit operator RealmValue(ObjectId v) => new RealmValue(v);
        public static implicit operator RealmValue(DateTimeOffset v) => new RealmValue(v);
        public static implicit operator RealmValue(DateTimeOffset? v) => new RealmValue(v);
        public static implicit operator RealmValue(RealmObjectBase v) => new RealmValue(v);

        public static explicit operator bool(RealmValue v) => Num<bool>(v._value);
        public static explicit operator int(RealmValue v) => Num<int>(v._value);
        public static explicit operator float(RealmValue v) => Num<float>(v._value);
        public static explicit operator string(RealmValue v) => (string)v._value;
        public static explicit operator byte[](RealmValue v) => (byte[])v._value;
        public static explicit operator ObjectId(RealmValue v) => v._value == null ? default : (ObjectId)v._value;
        public static explicit operator DateTimeOffset(RealmValue v) => v._value == null ? default : (DateTimeOffset)v._value;
        public static explicit operator DateTimeOffset?(RealmValue v) => (DateTimeOffset?)v._value;

        /// <summary>
        /// Also serves casts to a subclass, such as (UserObject)GetValue("x"): C# applies this
        /// conversion and then the downcast.
        /// </summary>
        public static explicit operator RealmObjectBase(RealmValue v) => (RealmObjectBase)v._value;
    }
}
