/*
 * One-way converter that colors a message by type: Diagnostic maps to BrareMexColor.Red and every
 * other type to Gray.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.Models;
using System;
using System.Globalization;
using Xamarin.Forms;




namespace DraveTo.Forms.Helpers
{
    public class MessageContentColorConverter : IValueConverter
    {
        #region IValueConvertor implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed to int, which accepts the enum or its int value; null or any
            // other type throws.
            return (int)value == (int)MessageTypeEnum.Diagnostic ? BrareMexColor.Red : BrareMexColor.Gray;
        }
        /// <summary>
        /// Only one-way use works, because ConvertBack throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
