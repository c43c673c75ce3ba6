/*
 * Opens the rating page, two social pages and the more-games page through Application.OpenURL; the
 * addresses are mutable public static fields, read at each call.
 */
using UnityEngine;

namespace BeltezaGames
{
    public static class Utilities
    {
        // The pages that the buttons open.
        public static string rateAppUrl = "https://example.com/rate", facebookPageUrl = "https://example.com/facebook",
            twitterPageUrl = "https://example.com/twitter", moreGamesUrl = "https://example.com/more-games";

        public static void RateApp()
        {
            Application.OpenURL(rateAppUrl);
        }

        public static void OpenFacebookPage()
        {
            Application.OpenURL(facebookPageUrl);
        }

        public static void OpenTwitterPage()
        {
            Application.OpenURL(twitterPageUrl);
        }

        public static void ShowMoreGames()
        {
            Application.OpenURL(moreGamesUrl);
        }
    }
}
