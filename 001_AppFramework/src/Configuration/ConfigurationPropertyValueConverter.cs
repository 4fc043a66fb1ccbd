/*
 * Turns the type names and value texts of configuration files into Type objects and values, and
 * turns values back into text. Type lookup maps C# keywords to CLR names, checks a cache, searches
 * the loaded assemblies, and falls back to a virtual hook. Value parsing covers enums and built-in
 * primitives with fixed rules and hands other types to another hook. The assembly list and the
 * name-to-type cache belong to each converter instance and are not locked.
 */
namespace AppFramework.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;

    public class ConfigurationPropertyValueConverter : IConfigurationPropertyValueConverter
    {
        /// <summary>
        /// Null until the first cache miss. It is refreshed from the AppDomain whenever a name is
        /// not found in the current snapshot, so assemblies loaded later are still found.
        /// </summary>
        private Assembly[] _assemblies;
        /// <summary>
        /// Keyed by the CLR name after keyword mapping. Only successful lookups are stored, so
        /// unknown names are searched again each time.
        /// </summary>
        private readonly Dictionary<string, Type> _typeDict = new Dictionary<string, Type>();

        public ConfigurationPropertyValueConverter() { }

        public bool ToValueType(string valueTypeString, out Type valueType)
        {
            // CLR 데이터 형식으로 변환한다. 
            // ex) int -> System.Int32
            valueTypeString = ConvertCLRTypeName(valueTypeString);

            // Example: "int" becomes "System.Int32". On the first call the cache and the null
            // assembly list both miss, the AppDomain list is loaded, and the second search finds
            // the type in the assembly that defines it.
            if (!_typeDict.TryGetValue(valueTypeString, out valueType))
            {
                // 어셈블리 목록 중에서 형식 이름과 일치하는 어셈블리 형식 개체를 찾는다. 
                if ((valueType = FindValueType(valueTypeString, _assemblies)) == null)
                {
                    // 어셈블리 멤버를 새로 얻어온 후 다시 시도해본다. 
                    _assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    valueType = FindValueType(valueTypeString, _assemblies);
                }
            }

            // 지정된 설정 데이터 형식을 변환한다.
            if (valueType == null)
                valueType = OnConvertToValueType(valueTypeString);

            // 변환된 데이터 형식을 설정한다.
            if (valueType != null && !_typeDict.ContainsKey(valueTypeString))
                _typeDict.Add(valueTypeString, valueType);

            // False means neither the assemblies nor OnConvertToValueType knew the name; valueType
            // is then null.
            return valueType != null;
        }

        /// <summary>
        /// Any exception from parsing, such as FormatException or OverflowException, becomes a
        /// false return with value left null.
        /// </summary>
        public bool ToValue(Type valueType, string valueString, out object value)
        {
            value = null;

            try
            {
                if (valueType.IsEnum)
                {
                    value = ToEnum(valueType, valueString);
                    return true;
                }
                else
                {
                    CultureInfo enUSCulture = CultureInfo.GetCultureInfo("en-US");

                    // Example: for ushort, "0x1F" selects base 16 and yields 31. Signed types take
                    // only decimal text, so "0x1F" for int fails and returns false. Float, double,
                    // decimal, date and bool parsing use en-US, so "1.5" means one and a half on
                    // any machine.
                    if (valueType == typeof(bool)) value = Convert.ToBoolean(valueString, enUSCulture);
                    else if (valueType == typeof(char)) value = Convert.ToChar(valueString);
                    else if (valueType == typeof(sbyte)) value = Convert.ToSByte(valueString);
                    else if (valueType == typeof(byte)) value = Convert.ToByte(valueString, GetBase(valueString));
                    else if (valueType == typeof(short)) value = Convert.ToInt16(valueString);
                    else if (valueType == typeof(int)) value = Convert.ToInt32(valueString);
                    else if (valueType == typeof(long)) value = Convert.ToInt64(valueString);
                    else if (valueType == typeof(ushort)) value = Convert.ToUInt16(valueString, GetBase(valueString));
                    else if (valueType == typeof(uint)) value = Convert.ToUInt32(valueString, GetBase(valueString));
                    else if (valueType == typeof(ulong)) value = Convert.ToUInt64(valueString, GetBase(valueString));
                    else if (valueType == typeof(float)) value = Convert.ToSingle(valueString, enUSCulture);
                    else if (valueType == typeof(double)) value = Convert.ToDouble(valueString, enUSCulture);
                    else if (valueType == typeof(decimal)) value = Convert.ToDecimal(valueString, enUSCulture);
                    else if (valueType == typeof(DateTime)) value = Convert.ToDateTime(valueString, enUSCulture);
                    else if (valueType == typeof(DateTimeOffset)) value = new DateTimeOffset(Convert.ToDateTime(valueString, enUSCulture));
                    else if (valueType == typeof(string)) value = valueString;
                    else return OnConvertToValue(valueType, valueString, out value);

                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ToString(object value, out string valueString)
        {
            // Null is written as the text "null"; false is returned only when OnConvertToString
            // yields null.
            if (value == null)
                valueString = "null";
            else
                valueString = OnConvertToString(value);

            return valueString != null;
        }

        /// <summary>
        /// Only exact lower-case keywords are mapped; any other name, such as "System.Int32" or
        /// "Int", is returned unchanged.
        /// </summary>
        private string ConvertCLRTypeName(string typeName)
        {
            // Value Type
            switch (typeName)
            {
                case "bool": typeName = typeof(bool).FullName; break;        // Boolean
                case "byte": typeName = typeof(byte).FullName; break;        // Byte
                case "sbyte": typeName = typeof(sbyte).FullName; break;        // SByte
                case "char": typeName = typeof(char).FullName; break;        // Char
                case "decimal": typeName = typeof(decimal).FullName; break;        // Decimal
                case "double": typeName = typeof(double).FullName; break;        // Double
                case "float": typeName = typeof(float).FullName; break;        // Single
                case "int": typeName = typeof(int).FullName; break;        // Int32
                case "uint": typeName = typeof(uint).FullName; break;        // UInt32
                case "long": typeName = typeof(long).FullName; break;        // Int64
                case "ulong": typeName = typeof(ulong).FullName; break;        // UInt64
                case "short": typeName = typeof(short).FullName; break;        // Int16
                case "ushort": typeName = typeof(ushort).FullName; break;        // UInt16
                case "object": typeName = typeof(object).FullName; break;        // object
                case "string": typeName = typeof(string).FullName; break;        // string
            }

            return typeName;
        }

        private Type FindValueType(string typeName, IEnumerable<Assembly> assemblies)
        {
            Type valueType = null;

            if (assemblies != null)
            {
                // The first assembly that defines the name wins; GetType with throwOnError false
                // returns null for a miss instead of throwing.
                foreach (var assembly in assemblies)
                {
                    // 형식 이름과 일치하는 어셈블리 형식 개체를 찾는다. 
                    if ((valueType = assembly.GetType(typeName, throwOnError: false)) != null)
                        break;
                }
            }
            return valueType;
        }

        /// <summary>
        /// Example: for an enum backed by byte, "0xFF" becomes "255" before parsing, and Enum.Parse
        /// accepts that number even if no member has that value. For sbyte the same text becomes
        /// "-1". Other text goes to Enum.Parse unchanged, and names are matched case-sensitively.
        /// </summary>
        private object ToEnum(Type type, string enumString)
        {
            // Enum 형식이 16 진수 문자열 형식인가?
            if (enumString.Length > 2 && enumString.Substring(0, 2).ToLower() == "0x")
            {
                Type underlyingType = Enum.GetUnderlyingType(type);

                if (underlyingType == typeof(byte)) enumString = Convert.ToByte(enumString, 16).ToString();
                else if (underlyingType == typeof(sbyte)) enumString = Convert.ToSByte(enumString, 16).ToString();
                else if (underlyingType == typeof(short)) enumString = Convert.ToInt16(enumString, 16).ToString();
                else if (underlyingType == typeof(ushort)) enumString = Convert.ToUInt16(enumString, 16).ToString();
                else if (underlyingType == typeof(int)) enumString = Convert.ToInt32(enumString, 16).ToString();
                else if (underlyingType == typeof(uint)) enumString = Convert.ToUInt32(enumString, 16).ToString();
                else if (underlyingType == typeof(long)) enumString = Convert.ToInt64(enumString, 16).ToString();
                else if (underlyingType == typeof(ulong)) enumString = Convert.ToUInt64(enumString, 16).ToString();
            }

            return Enum.Parse(type, enumString);
        }

        /// <summary>
        /// Used only for the unsigned types in ToValue; for example, "0X2a" gives 16 and "42" gives
        /// 10.
        /// </summary>
        protected static int GetBase(string valueString)
        {
            char[] chrArr = valueString.ToCharArray();
            // A hex base needs at least three characters and a hex digit straight after "0x", so
            // "0x" gives base 10 and then fails to parse.
            if (chrArr.Length >= 3 && chrArr[0] == '0' && char.ToLower(chrArr[1]) == 'x' && Uri.IsHexDigit(chrArr[2]))
                return 16;
            else
                return 10;
        }

        /// <summary>
        /// An empty string returns true, and char.IsDigit accepts any Unicode decimal digit, not
        /// only 0-9.
        /// </summary>
        protected static bool IsDigit(string digit)
        {
            for (int index = 0; index < digit.Length; index++)
            {
                if (!char.IsDigit(digit, index))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// string.Compare treats two nulls as equal and null as less than any string, so a null
        /// matches only another null.
        /// </summary>
        protected static bool IsEquals(string s1, string s2, bool ignoreCase = true)
        {
            return string.Compare(s1, s2, ignoreCase) == 0;
        }

        /// <summary>
        /// Last resort after the assembly search; the default null makes ToValueType return false.
        /// </summary>
        protected virtual Type OnConvertToValueType(string typeString)
        {
            return null;
        }

        /// <summary>
        /// Receives every type ToValue does not handle itself; exceptions thrown here are also
        /// turned into false by ToValue's catch.
        /// </summary>
        protected virtual bool OnConvertToValue(Type valueType, string valueString, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Returning null here makes ToString return false, which JsonConfigurationLoader turns
        /// into a ConfigurationException.
        /// </summary>
        protected virtual string OnConvertToString(object value)
        {
            // The types that ToValue parses with en-US are written with en-US too.
            if (value is float || value is double || value is decimal || value is DateTime || value is DateTimeOffset)
                return ((IFormattable)value).ToString(null, CultureInfo.GetCultureInfo("en-US"));

            // object.ToString() 
            return value.ToString();
        }
    }
}
