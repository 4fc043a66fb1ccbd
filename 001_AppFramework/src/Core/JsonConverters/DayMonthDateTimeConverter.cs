/*
 * Makes Json.NET read and write dates as dd/MM/yyyy, with the day before the month.
 */
using Newtonsoft.Json.Converters;

namespace AppFramework.Core.JsonConverters;

public class DayMonthDateTimeConverter : IsoDateTimeConverter
{
	public DayMonthDateTimeConverter()
	{
		DateTimeFormat = "dd/MM/yyyy";
	}
}
