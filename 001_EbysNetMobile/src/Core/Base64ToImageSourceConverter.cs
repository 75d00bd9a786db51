/*
 * Turns a base64 string from a binding into an image source, and yields null instead of failing
 * when the value is null or not valid base64.
 */
using System;
using Xamarin.Forms;

namespace EbysNetMobile.Core
{
    public class Base64ToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {


                string base64Resim = value.ToString();

                if (base64Resim == null)
                    return null;

                byte[] resimBytes = System.Convert.FromBase64String(base64Resim);

              

                // The factory builds a new stream over the decoded bytes each time it is called.
                return ImageSource.FromStream(() => new System.IO.MemoryStream(resimBytes));
            }
            catch (Exception)
            {
                return null;
            }

           

        }


        public object ConvertBack(object value, System.Type targetType, object parameter,
           System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
