/*
 * Formats the device's unique id as hyphen-separated hex pairs. If the id is missing or is not a
 * byte array, BitConverter receives null and throws ArgumentNullException, and an empty string is
 * returned.
 */
using Microsoft.Phone.Info;
using System;

namespace DidYouLikeIt.StaticHelpers
{
    public static class DeviceProperties
    {
        public static string DeviceUniqueId()
        {
            string result = string.Empty;
            try
            {
                object value = null;
                DeviceExtendedProperties.TryGetValue("DeviceUniqueId", out value);
                result = BitConverter.ToString(value as byte[]);
            }
            catch (ArgumentNullException)
            {
            }
            catch (InvalidCastException)
            {
            }
            return result;
        }
    }
}
