using System;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Document
{
    class DocumentShared
    {
        private DocumentShared()
        {
        }

        internal static object getTypedValue(MIVONEXValue value, DtoMIVONEXDataType type)
        {
            switch (type)
            {
                case DtoMIVONEXDataType.Text:
                    return value.Get<string>();
                case DtoMIVONEXDataType.Money:
                    return value.Get<double>();
                case DtoMIVONEXDataType.YNFlag:
                    return value.Get<bool>();
                case DtoMIVONEXDataType.CategizeModifier:
                    return value.Get<int>();
                case DtoMIVONEXDataType.DateTime:
                    return value.Get<System.DateTime>();
                case DtoMIVONEXDataType.CurrencyValue:
                    return value.Get<decimal>();
                case DtoMIVONEXDataType.LargeNumber:
                    return value.Get<long>();
                case DtoMIVONEXDataType.Percentage:
                    return value.Get<short>();
                case DtoMIVONEXDataType.Character:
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
            switch (configuredType) {
                case DtoMIVONEXDataType.Text:
                return (typeof(string) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.Money:
                return (typeof(double) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.YNFlag:
                return (typeof(bool) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.CategizeModifier:
                return (typeof(int) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.DateTime:
                return (typeof(DateTime) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.CurrencyValue:
                return (typeof(decimal) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.LargeNumber:
                return (typeof(long) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.Percentage:
                return (typeof(short) == requestedConversion ? true : false);
                case DtoMIVONEXDataType.Character:
                return (typeof(char) == requestedConversion ? true : false);
            }

            return false;
        }

        internal static object CorrectProvidedValue(object value, DtoMIVONEXDataType configuredType)
        {
            try {
                switch (configuredType)
                {
                    case DtoMIVONEXDataType.Text:
                        if (value is string)
                            return value.ToString();
                        throw new ArgumentException("The converted value does not match the field definition");
                    case DtoMIVONEXDataType.Money:
                        return System.Convert.ToDouble(value);
                    case DtoMIVONEXDataType.YNFlag:
                        return System.Convert.ToBoolean(value);
                    case DtoMIVONEXDataType.CategizeModifier:
                        return System.Convert.ToInt32(value);
                    case DtoMIVONEXDataType.DateTime:
                        return System.Convert.ToDateTime(value);
                    case DtoMIVONEXDataType.CurrencyValue:
                        return System.Convert.ToDecimal(value);
                    case DtoMIVONEXDataType.LargeNumber:
                        return System.Convert.ToInt64(value);
                    case DtoMIVONEXDataType.Percentage:
                        return System.Convert.ToInt16(value);
                    case DtoMIVONEXDataType.Character:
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

        internal static Type getTypeForDataType(DtoMIVONEXDataType configuredType)
        {
            switch (configuredType) {
                case DtoMIVONEXDataType.Text:
                return typeof(string);
                case DtoMIVONEXDataType.Money:
                return typeof(double);
                case DtoMIVONEXDataType.YNFlag:
                return typeof(bool);
                case DtoMIVONEXDataType.CategizeModifier:
                return typeof(int);
                case DtoMIVONEXDataType.DateTime:
                return typeof(DateTime);
                case DtoMIVONEXDataType.CurrencyValue:
                return typeof(decimal);
                case DtoMIVONEXDataType.LargeNumber:
                return typeof(long);
                case DtoMIVONEXDataType.Percentage:
                return typeof(short);
                case DtoMIVONEXDataType.Character:
                return typeof(char);
                default:
                return typeof(object);
            }
        }
    }

}
