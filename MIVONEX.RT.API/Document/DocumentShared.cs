/*
 * Maps the configured data type enumeration onto CLR types in four ways: reading a stored value in
 * its typed form, checking whether a requested CLR type is exactly the configured one, converting
 * an arbitrary provided object into the configured type, and returning the CLR type itself. Each
 * switch covers the same nine types. Unlisted values fall back to string when reading and to
 * object for the type lookup, and they are rejected by the check and by the conversion.
 * CorrectProvidedValue reports each conversion failure it anticipates as ArgumentException, the
 * exception UpdateField and UpdateCell catch.
 */
using System;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Document
{
    class DocumentShared
    {
        /// <summary>
        /// The private constructor prevents instances, and every member is static.
        /// </summary>
        private DocumentShared()
        {
        }

        /// <summary>
        /// Reads the value through the generic Get matching the configured type and returns it
        /// boxed; an unlisted type is read as a string.
        /// </summary>
        internal static object getTypedValue(MIVONEXValue value, DtoMIVONEXDataType type)
        {
            switch (type)
            {
                case DtoMIVONEXDataType.MIVONEXString:
                    return value.Get<string>();
                case DtoMIVONEXDataType.MIVONEXDouble:
                    return value.Get<double>();
                case DtoMIVONEXDataType.MIVONEXBoolean:
                    return value.Get<bool>();
                case DtoMIVONEXDataType.MIVONEXInteger:
                    return value.Get<int>();
                case DtoMIVONEXDataType.MIVONEXDateTime:
                    return value.Get<System.DateTime>();
                case DtoMIVONEXDataType.MIVONEXDecimal:
                    return value.Get<decimal>();
                case DtoMIVONEXDataType.MIVONEXLong:
                    return value.Get<long>();
                case DtoMIVONEXDataType.MIVONEXShort:
                    return value.Get<short>();
                case DtoMIVONEXDataType.MIVONEXChar:
                    return value.Get<char>();
                default:
                    return value.Get<string>();
            }
        }

        /// <summary>
        /// Check whether a requested conversion type matches the configured data type
        /// </summary>
        /// <param name="requestedConversion"></param>
        /// <param name="configuredType"></param>
        /// <returns></returns>
        internal static bool ConvertedTypeValid(Type requestedConversion, DtoMIVONEXDataType configuredType)
        {
            // The comparison is by exact type identity with no widening, so a MIVONEXLong
            // configuration given typeof(int) returns false. An unlisted configured type falls
            // through to false.
            switch (configuredType) {
                case DtoMIVONEXDataType.MIVONEXString:
                return (typeof(string) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.MIVONEXDouble:
                return (typeof(double) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.MIVONEXBoolean:
                return (typeof(bool) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.MIVONEXInteger:
                return (typeof(int) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.MIVONEXDateTime:
                return (typeof(DateTime) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.MIVONEXDecimal:
                return (typeof(decimal) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.MIVONEXLong:
                return (typeof(long) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.MIVONEXShort:
                return (typeof(short) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.MIVONEXChar:
                return (typeof(char) == requestedConversion ? true : false);
            }

            return false;
        }

        /// <summary>
        /// Converts through System.Convert, so values of other types are accepted when Convert can
        /// turn them into the target; for example, the string "42" for MIVONEXInteger yields 42.
        /// Strings are the exception and must already be strings, so the int 5 for MIVONEXString is
        /// rejected.
        /// </summary>
        internal static object CorrectProvidedValue(object value, DtoMIVONEXDataType configuredType)
        {
            // The four anticipated Convert failures become one ArgumentException with the same
            // message. For example, 40000 for MIVONEXShort overflows Int16 and ends up here
            // through OverflowException. Exceptions of any other type propagate unchanged.
            try {
                switch (configuredType)
                {
                    case DtoMIVONEXDataType.MIVONEXString:
                        if (value is string)
                            return value.ToString();
                        // This ArgumentException is thrown inside the try but matches none of the
                        // four handlers below, so it reaches the caller unchanged.
                        throw new ArgumentException("The converted value does not match the field definition");
                    case DtoMIVONEXDataType.MIVONEXDouble:
                        return System.Convert.ToDouble(value);
                    case DtoMIVONEXDataType.MIVONEXBoolean:
                        return System.Convert.ToBoolean(value);
                    case DtoMIVONEXDataType.MIVONEXInteger:
                        return System.Convert.ToInt32(value);
                    case DtoMIVONEXDataType.MIVONEXDateTime:
                        return System.Convert.ToDateTime(value);
                    case DtoMIVONEXDataType.MIVONEXDecimal:
                        return System.Convert.ToDecimal(value);
                    case DtoMIVONEXDataType.MIVONEXLong:
                        return System.Convert.ToInt64(value);
                    case DtoMIVONEXDataType.MIVONEXShort:
                        return System.Convert.ToInt16(value);
                    case DtoMIVONEXDataType.MIVONEXChar:
                        return Convert.ToChar(value);
                    default:
                        throw new ArgumentException("The converted value does not match the field definition");
                }
            } catch (InvalidCastException) {
                throw new ArgumentException("The converted value does not match the field definition");
            } catch (FormatException) {
                throw new ArgumentException("The converted value does not match the field definition");
            } catch (OverflowException) {
                throw new ArgumentException("The converted value does not match the field definition");
            } catch (ArgumentNullException) {
                throw new ArgumentException("The converted value does not match the field definition");
            }
        }

        /// <summary>
        /// The default maps to object, unlike getTypedValue, which reads unlisted types as string.
        /// </summary>
        internal static Type getTypeForDataType(DtoMIVONEXDataType configuredType)
        {
            switch (configuredType) {
                case DtoMIVONEXDataType.MIVONEXString:
                return typeof(string);
                case DtoMIVONEXDataType.MIVONEXDouble:
                return typeof(double);
                case DtoMIVONEXDataType.MIVONEXBoolean:
                return typeof(bool);
                case DtoMIVONEXDataType.MIVONEXInteger:
                return typeof(int);
                case DtoMIVONEXDataType.MIVONEXDateTime:
                return typeof(DateTime);
                case DtoMIVONEXDataType.MIVONEXDecimal:
                return typeof(decimal);
                case DtoMIVONEXDataType.MIVONEXLong:
                return typeof(long);
                case DtoMIVONEXDataType.MIVONEXShort:
                return typeof(short);
                case DtoMIVONEXDataType.MIVONEXChar:
                return typeof(char);
                default:
                return typeof(object);
            }
        }
    }

}
