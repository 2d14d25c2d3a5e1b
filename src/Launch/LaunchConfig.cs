using System;

namespace Launch
{
    public enum eCountryCode
    {
        KOR,
        CHN,
    }

    public static class LaunchConfig
    {
        /// <summary>
        /// The build's country is the GAME_COUNTRY setting (environment variable), KOR when unset.
        /// </summary>
        public static bool IsCountryCode(eCountryCode code)
        {
            eCountryCode country;
            if (!Enum.TryParse(Environment.GetEnvironmentVariable("GAME_COUNTRY"), true, out country))
            {
                country = eCountryCode.KOR;
            }
            return country == code;
        }
    }
}
