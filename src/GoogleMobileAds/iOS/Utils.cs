/*
 * Converts a managed AdRequest into a native iOS request handle, creating it through Externs and
 * copying each setting across.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.iOS
{
    internal class Utils
    {
        public Utils()
        {
        }

        public static IntPtr BuildAdRequest(GoogleMobileAds.Api.AdRequest request)
        {
            IntPtr adRequest = Externs.GADUCreateRequest();

            // Keywords, test devices and extras each take one native call per entry.
            foreach (string keyword in request.Keywords)
            {
                Externs.GADUAddKeyword(adRequest, keyword);
            }

            foreach (string testDevice in request.TestDevices)
            {
                Externs.GADUAddTestDevice(adRequest, testDevice);
            }

            // Optional fields are sent only when set; the birthday goes as separate year, month
            // and day numbers, and gender as its enum's integer.
            if (request.Birthday.HasValue)
            {
                DateTime birthday = request.Birthday.GetValueOrDefault();
                Externs.GADUSetBirthday(adRequest, birthday.Year, birthday.Month, birthday.Day);
            }

            if (request.Gender.HasValue)
            {
                Externs.GADUSetGender(adRequest, (int)request.Gender.GetValueOrDefault());
            }

            if (request.TagForChildDirectedTreatment.HasValue)
            {
                Externs.GADUTagForChildDirectedTreatment(adRequest,
                    request.TagForChildDirectedTreatment.GetValueOrDefault());
            }

            foreach (KeyValuePair<string, string> entry in request.Extras)
            {
                Externs.GADUSetExtra(adRequest, entry.Key, entry.Value);
            }

            // A fixed request-agent string is attached last, then the handle is returned.
            Externs.GADUSetRequestAgent(adRequest, "unity-3.0.3");
            return adRequest;
        }
    }
}
