/*
 * Names twelve value types, valued 0 to 11; every type except String and Boolean also has a
 * Nullable member.
 */
using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Enums
{
    public enum DataTypes
    {
        String,
        Int,
        NullableInt,
        Decimal,
        NullableDecimal,
        DateTime,
        NullableDateTime,
        DateTimeOffset,
        NullableDateTimeOffset,
        Boolean,
        Double,
        NullableDouble
    }
}
