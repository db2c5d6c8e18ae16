/*
 * Translates work-hours schedule text by replacing fixed Russian day names and phrases with
 * localized strings, and splits a schedule into per-day parts on semicolons.
 */
using System;
using System.Collections.Generic;
using LorbeNo.Extensions;

namespace LorbeNo.Helpers
{
    public static class WorkHoursConversion 
    {
        /// <summary>
        /// Keys are the Russian text fragments to find. Values are resource keys looked up through
        /// TranslateExtension, and the matching is case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, string> workHoursMapping = new Dictionary<string, string>
        {
            { @"понедельник",      @"Monday"},
            { @"вторник",          @"Tuesday"},
            { @"среда",            @"Wednesday"},
            { @"четверг",          @"Thursday"},
            { @"пятница",          @"Friday"},
            { @"суббота",          @"Saturday"},
            { @"воскресенье",      @"Sunday"},
            { @"Закрыто",          @"Closed"},
            { @"24 часа в сутки",  @"WholeDay"},
        };
        
        public static string Translate(TranslateExtension translateExtension, string localizeValue)
        {
            if (!string.IsNullOrEmpty(localizeValue))
            {
                foreach (var item in workHoursMapping)
                {
                    // The one extension passed in is reused: its Text is set to each resource key
                    // in turn before ProvideValue, so afterwards it holds the last key. A key with
                    // no resource replaces the fragment with an empty string.
                    translateExtension.Text = item.Value;
                    localizeValue = localizeValue.Replace(item.Key, translateExtension.ProvideValue(null) as string);
                }
            }
            return localizeValue;
        }

        /// <summary>
        /// Расщипляет поданную строку расписания работы
        /// </summary>
        /// <param name="workHours"></param>
        /// <returns>
        /// Массив подстрок для каждого дня недели. 
        /// Если строка единая для всех дней недели то массив однозначный
        /// </returns>
        public static string[] SplitIntoWeekdays(string workHours)
        {
            // Null or empty input gives null rather than an empty array.
            if (string.IsNullOrEmpty(workHours)) return null;

            return workHours.Split(";");
        }
    }
}
