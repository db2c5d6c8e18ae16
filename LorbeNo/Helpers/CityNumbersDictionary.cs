/*
 * Maps a phone number to a place-name resource key in two steps. ToInternational strips formatting
 * and brings the number to international digits without '+', applying Belarusian dialing rules to
 * bare numbers. GetCityName then finds the longest key in the prefix table that starts the number.
 * Detailed city entries exist only for Belarus; other numbers resolve to a country or, failing
 * that, to the world region of their first digit.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LorbeNo.Helpers
{
    /// <summary>
    /// The prefix table is filled by a collection initializer that calls Add, so a duplicate key
    /// throws while the type initializes, and every later use of the class then fails with
    /// TypeInitializationException. Different keys may share a value, as the two Kazakhstan or
    /// Vatican entries do. A key longer than MaxPrefixLength is never tried, so that constant must
    /// grow with any longer key.
    /// </summary>
    public static class CityNumbersDictionary
    {
        /// <summary>
        /// Numbers written without '+' or "00" need at least this many digits to be read as
        /// international, so short codes and local numbers give no place.
        /// </summary>
        private const int MinBareLength = 10;

        /// <summary>
        /// With '+', "00" or "810" in front the country code is certain, so shorter numbers pass.
        /// </summary>
        private const int MinInternationalLength = 8;

        /// <summary>
        /// Length of the longest key in prefixes.
        /// </summary>
        private const int MaxPrefixLength = 7;

        /// <summary>
        /// Prefixes in international form without '+'; values are CityName* resource keys. The
        /// longest matching prefix wins, and the one-digit entries are the world regions by the
        /// first digit of the country code. Belarusian ISDN ranges are the region's zone followed
        /// by 0 (170, 160, ...).
        /// </summary>
        private static readonly Dictionary<string, string> prefixes = new Dictionary<string, string>
        {
            { "375", "CityNameBelarus" },
            { "37524", "CityNameBelarusSIP" },
            { "37525", "CityNameBelarusMobile" },
            { "37529", "CityNameBelarusMobile" },
            { "37533", "CityNameBelarusMobile" },
            { "37544", "CityNameBelarusMobile" },

            // Minsk and Minsk region
            { "37517", "CityNameBelarusMinsk" },
            { "375170", "CityNameBelarusMinskISDN" },
            { "375171", "CityNameBelarusMinskRegion" },
            { "3751713", "CityNameBelarusMinskMarinaGorka" },
            { "3751714", "CityNameBelarusMinskCherven" },
            { "3751715", "CityNameBelarusMinskBerezino" },
            { "3751716", "CityNameBelarusMinskDzerjinsk" },
            { "3751717", "CityNameBelarusMinskStolbci" },
            { "3751718", "CityNameBelarusMinskUzda" },
            { "3751719", "CityNameBelarusMinskKopyl" },
            { "375174", "CityNameBelarusMinskSoligorsk" },
            { "375176", "CityNameBelarusMinskMolodechno" },
            { "375177", "CityNameBelarusMinskBorisov" },
            { "3751770", "CityNameBelarusMinskNesvij" },
            { "3751771", "CityNameBelarusMinskVileika" },
            { "3751772", "CityNameBelarusMinskVolojin" },
            { "3751774", "CityNameBelarusMinskLogoisk" },
            { "3751775", "CityNameBelarusMinskJodino" },
            { "3751776", "CityNameBelarusMinskSmolevichi" },
            { "375179", "CityNameBelarusMinskRegion" },
            { "3751792", "CityNameBelarusMinskStaryeDorogi" },
            { "3751793", "CityNameBelarusMinskKleck" },
            { "3751794", "CityNameBelarusMinskLyuban" },
            { "3751795", "CityNameBelarusMinskSluck" },
            { "3751796", "CityNameBelarusMinskKrupki" },
            { "3751797", "CityNameBelarusMinskMyadel" },

            // Brest region
            { "37516", "CityNameBelarusBrest" },
            { "375160", "CityNameBelarusBrestISDN" },
            { "375163", "CityNameBelarusBrestBaranovichi" },
            { "3751631", "CityNameBelarusBrestKamenec" },
            { "3751632", "CityNameBelarusBrestPrujany" },
            { "3751633", "CityNameBelarusBrestLyahovichi" },
            { "3751641", "CityNameBelarusBrestJabinka" },
            { "3751642", "CityNameBelarusBrestKobrin" },
            { "3751643", "CityNameBelarusBrestBeryoza" },
            { "3751644", "CityNameBelarusBrestDrogichin" },
            { "3751645", "CityNameBelarusBrestIvacevichi" },
            { "3751646", "CityNameBelarusBrestGancevichi" },
            { "3751647", "CityNameBelarusBrestLuninec" },
            { "375165", "CityNameBelarusBrestPinsk" },
            { "3751651", "CityNameBelarusBrestMalorita" },
            { "3751652", "CityNameBelarusBrestIvanovo" },
            { "3751655", "CityNameBelarusBrestStolin" },

            // Grodno region
            { "37515", "CityNameBelarusGrodno" },
            { "375150", "CityNameBelarusGrodnoISDN" },
            { "3751511", "CityNameBelarusGrodnoBerestovica" },
            { "3751512", "CityNameBelarusGrodnoVolkovysk" },
            { "3751513", "CityNameBelarusGrodnoSvisloch" },
            { "3751514", "CityNameBelarusGrodnoSchuchin" },
            { "3751515", "CityNameBelarusGrodnoMosty" },
            { "375154", "CityNameBelarusGrodnoLida" },
            { "3751562", "CityNameBelarusGrodnoSlonim" },
            { "3751563", "CityNameBelarusGrodnoDyatlovo" },
            { "3751564", "CityNameBelarusGrodnoZelva" },
            { "3751591", "CityNameBelarusGrodnoOstrovec" },
            { "3751592", "CityNameBelarusGrodnoSmorgon" },
            { "3751593", "CityNameBelarusGrodnoOshmyany" },
            { "3751594", "CityNameBelarusGrodnoVoronovo" },
            { "3751595", "CityNameBelarusGrodnoIvye" },
            { "3751596", "CityNameBelarusGrodnoKorelichi" },
            { "3751597", "CityNameBelarusGrodnoNovogrudok" },

            // Vitebsk region
            { "37521", "CityNameBelarusVitebsk" },
            { "375210", "CityNameBelarusVitebskISDN" },
            { "3752130", "CityNameBelarusVitebskShumilino" },
            { "3752131", "CityNameBelarusVitebskBeshenkovichi" },
            { "3752132", "CityNameBelarusVitebskLepel" },
            { "3752133", "CityNameBelarusVitebskChashniki" },
            { "3752135", "CityNameBelarusVitebskSenno" },
            { "3752136", "CityNameBelarusVitebskTolochin" },
            { "3752137", "CityNameBelarusVitebskDubrovno" },
            { "3752138", "CityNameBelarusVitebskLiozno" },
            { "3752139", "CityNameBelarusVitebskGorodok" },
            { "375214", "CityNameBelarusVitebskPolock" },
            { "3752151", "CityNameBelarusVitebskVerhnedvinsk" },
            { "3752152", "CityNameBelarusVitebskMiory" },
            { "3752153", "CityNameBelarusVitebskBraslav" },
            { "3752154", "CityNameBelarusVitebskSharkovschina" },
            { "3752155", "CityNameBelarusVitebskPostavy" },
            { "3752156", "CityNameBelarusVitebskGlubokae" },
            { "3752157", "CityNameBelarusVitebskDokshici" },
            { "3752158", "CityNameBelarusVitebskUshachi" },
            { "3752159", "CityNameBelarusVitebskRossony" },
            { "375216", "CityNameBelarusVitebskOrsha" },

            // Mogilev region
            { "37522", "CityNameBelarusMogilev" },
            { "375220", "CityNameBelarusMogilevISDN" },
            { "3752230", "CityNameBelarusMogilevGlusk" },
            { "3752231", "CityNameBelarusMogilevByhov" },
            { "3752232", "CityNameBelarusMogilevBelynichi" },
            { "3752233", "CityNameBelarusMogilevGorki" },
            { "3752234", "CityNameBelarusMogilevKrugloe" },
            { "3752235", "CityNameBelarusMogilevOsipovichi" },
            { "3752236", "CityNameBelarusMogilevKlichev" },
            { "3752237", "CityNameBelarusMogilevKirovsk" },
            { "3752238", "CityNameBelarusMogilevKrasnopolye" },
            { "3752239", "CityNameBelarusMogilevShklov" },
            { "3752240", "CityNameBelarusMogilevMstislavl" },
            { "3752241", "CityNameBelarusMogilevKrichev" },
            { "3752242", "CityNameBelarusMogilevChausy" },
            { "3752243", "CityNameBelarusMogilevCherikov" },
            { "3752244", "CityNameBelarusMogilevKlimovichi" },
            { "3752245", "CityNameBelarusMogilevKostyukovichi" },
            { "3752246", "CityNameBelarusMogilevSlavgorod" },
            { "3752247", "CityNameBelarusMogilevHotimsk" },
            { "3752248", "CityNameBelarusMogilevDribin" },
            { "375225", "CityNameBelarusMogilevBobruisk" },

            // Gomel region
            { "37523", "CityNameBelarusGomel" },
            { "375230", "CityNameBelarusGomelISDN" },
            { "3752330", "CityNameBelarusGomelVetka" },
            { "3752332", "CityNameBelarusGomelChechersk" },
            { "3752333", "CityNameBelarusGomelDobrush" },
            { "3752334", "CityNameBelarusGomelJlobin" },
            { "3752336", "CityNameBelarusGomelBudaKoshelevo" },
            { "3752337", "CityNameBelarusGomelKorma" },
            { "3752339", "CityNameBelarusGomelRogachev" },
            { "3752340", "CityNameBelarusGomelRechica" },
            { "3752342", "CityNameBelarusGomelSvetlogorsk" },
            { "3752344", "CityNameBelarusGomelBragin" },
            { "3752345", "CityNameBelarusGomelKalinkovichi" },
            { "3752346", "CityNameBelarusGomelHoiniki" },
            { "3752347", "CityNameBelarusGomelLoev" },
            { "3752350", "CityNameBelarusGomelPetrikov" },
            { "3752353", "CityNameBelarusGomelJitkovichi" },
            { "3752354", "CityNameBelarusGomelElsk" },
            { "3752355", "CityNameBelarusGomelNarovlya" },
            { "3752356", "CityNameBelarusGomelLelchicy" },
            { "3752357", "CityNameBelarusGomelOktyabrski" },
            { "375236", "CityNameBelarusGomelMozyr" },

            // Countries
            { "7", "CityNameRussia" }, { "76", "CityNameKazakhstan" }, { "77", "CityNameKazakhstan" },
            { "30", "CityNameGreece" }, { "31", "CityNameNetherlands" }, { "32", "CityNameBelgium" },
            { "33", "CityNameFrance" }, { "34", "CityNameSpain" }, { "350", "CityNameGibraltar" },
            { "351", "CityNamePortugal" }, { "352", "CityNameLuxembourg" }, { "353", "CityNameIreland" },
            { "354", "CityNameIceland" }, { "355", "CityNameAlbania" }, { "356", "CityNameMalta" },
            { "357", "CityNameCyprys" }, { "358", "CityNameFinland" }, { "359", "CityNameBulgaria" },
            { "36", "CityNameHungary" }, { "370", "CityNameLithuania" }, { "371", "CityNameLatvia" },
            { "372", "CityNameEstonia" }, { "373", "CityNameMoldova" }, { "374", "CityNameArmenia" },
            { "376", "CityNameAndorra" }, { "377", "CityNameMonaco" }, { "378", "CityNameSanMarino" },
            { "379", "CityNameVatican" }, { "3906698", "CityNameVatican" }, { "380", "CityNameUkraine" },
            { "381", "CityNameSerbia" }, { "382", "CityNameMontenegro" }, { "383", "CityNameKosovo" },
            { "385", "CityNameCroatia" }, { "386", "CityNameSlovenia" }, { "387", "CityNameBosniaAndHerzegovina" },
            { "389", "CityNameNorthMacedonia" }, { "39", "CityNameItaly" }, { "40", "CityNameRomania" },
            { "41", "CityNameSwitzerland" }, { "420", "CityNameCzechRepublic" }, { "421", "CityNameSlovakia" },
            { "423", "CityNameLiechtenstein" }, { "43", "CityNameAustria" }, { "44", "CityNameUnitedKingdom" },
            { "45", "CityNameDenmark" }, { "46", "CityNameSweden" }, { "47", "CityNameNorway" },
            { "48", "CityNamePoland" }, { "49", "CityNameGermany" },
            { "81", "CityNameJapan" }, { "82", "CityNameSouthKorea" }, { "84", "CityNameVietnam" },
            { "850", "CityNameNorthKorea" }, { "852", "CityNameHongKong" }, { "853", "CityNameMacau" },
            { "855", "CityNameCambodia" }, { "856", "CityNameLaos" }, { "86", "CityNameChina" },
            { "880", "CityNameBangladesh" }, { "886", "CityNameTaiwan" },
            { "90", "CityNameTurkey" }, { "91", "CityNameIndia" }, { "92", "CityNamePakistan" },
            { "93", "CityNameAfghanistan" }, { "94", "CityNameSriLanka" }, { "95", "CityNameMyanmar" },
            { "960", "CityNameMaldives" }, { "961", "CityNameLebanon" }, { "962", "CityNameJordan" },
            { "963", "CityNameSyria" }, { "964", "CityNameIraq" }, { "965", "CityNameKuwait" },
            { "966", "CityNameSaudiArabia" }, { "967", "CityNameYemen" }, { "968", "CityNameOman" },
            { "970", "CityNamePalestine" }, { "971", "CityNameUnitedArabEmirates" }, { "972", "CityNameIsrael" },
            { "973", "CityNameBahrain" }, { "974", "CityNameQatar" }, { "975", "CityNameBhutan" },
            { "976", "CityNameMongolia" }, { "977", "CityNameNepal" }, { "98", "CityNameIran" },
            { "992", "CityNameTajikistan" }, { "993", "CityNameTurkmenistan" }, { "994", "CityNameAzerbaijan" },
            { "995", "CityNameGeorgia" }, { "996", "CityNameKyrgyzstan" }, { "998", "CityNameUzbekistan" },

            // World regions
            { "1", "CityNameNorthAmerica" }, { "2", "CityNameAfrica" }, { "3", "CityNameEuropeWest" },
            { "4", "CityNameEuropeEast" }, { "5", "CityNameSouthAmerica" }, { "6", "CityNameAustralia" },
            { "8", "CityNameEastAsia" }, { "9", "CityNameWestAsia" },
        };

        /// <summary>
        /// Gives the name of the CityName* resource for the number's place, or null when the place
        /// is unknown. Spaces, dashes, dots and parentheses are ignored; any other character gives
        /// null.
        /// </summary>
        public static string GetCityName(string phoneNumber)
        {
            // Everything after this works on plain digits, so formatting and the '+' or "00" exit
            // code no longer matter here.
            string number = ToInternational(phoneNumber);
            // Null covers empty input, stray characters, and numbers too short or of the wrong
            // form to place.
            if (number == null)
                return null;

            // Tries the longest candidate first and shortens it by one digit each time, so the
            // first hit is the most specific key. Example: "+375 29 123-45-67" becomes
            // "375291234567". "3752912" and "375291" are not keys, but "37529" is, giving
            // CityNameBelarusMobile before the shorter country key "375" is reached. In the same
            // way, "3906698" wins over "39". Math.Min keeps Substring within the number.
            for (int length = Math.Min(MaxPrefixLength, number.Length); length > 0; length--)
            {
                // TryGetValue is an exact ordinal match on the digit string, so table keys must be
                // written in the same international form without '+'.
                if (prefixes.TryGetValue(number.Substring(0, length), out string cityName))
                    return cityName;
            }
            // Every digit except 0 is a one-digit key, with 7 covered by the Russia entry, so this
            // is reached only for numbers that begin with 0. Examples are a bare "0123456789",
            // which passes the length check, or "+00…".
            return null;
        }

        /// <summary>
        /// Brings the number to international digits without '+'. Belarusian dialing is assumed for
        /// bare numbers starting with 8: "80" plus nine digits is domestic, "810" is the way out of
        /// the country, and other 8... numbers are domestic services with no place.
        /// </summary>
        private static string ToInternational(string phoneNumber)
        {
            // Null or empty input gives null before any parsing.
            if (string.IsNullOrEmpty(phoneNumber))
                return null;

            var digits = new StringBuilder();
            // hasPlus records a leading '+'; once it is set, a second '+' no longer matches the
            // accepting branch and falls through to rejection.
            bool hasPlus = false;
            foreach (char c in phoneNumber)
            {
                // Only ASCII 0–9 count as digits, so digits from other scripts reach the last
                // branch and reject the number. A '+' is accepted only before the first digit and
                // only once: "+375 29…" passes, while "375+29" or "++375" give null. Spaces,
                // dashes, dots, parentheses and any other white space, such as tabs, are skipped.
                // Letters and symbols such as '*' or '#' end the parse with null.
                if (c >= '0' && c <= '9')
                    digits.Append(c);
                else if (c == '+' && digits.Length == 0 && !hasPlus)
                    hasPlus = true;
                else if (c != ' ' && c != '-' && c != '(' && c != ')' && c != '.' && !char.IsWhiteSpace(c))
                    return null;
            }

            // From here number holds digits only; for example, "+375 (17) 123-45-67" is now
            // "375171234567" with hasPlus set.
            string number = digits.ToString();
            // international selects the minimum length checked at the end: MinInternationalLength
            // when the country code is certain, MinBareLength otherwise.
            bool international = hasPlus;
            // The exit-code and domestic rules apply only without '+'. So "+86…" stays China
            // instead of entering the "8" branch, and "+00…" keeps its zeros and finds no key.
            if (!hasPlus)
            {
                // Example: "0049 30 1234567" is "0049301234567", and removing "00" leaves
                // "49301234567", 11 digits, which is then read as international.
                if (number.StartsWith("00"))
                {
                    number = number.Substring(2);
                    international = true;
                }
                else if (number.StartsWith("810"))
                {
                    // This test must come before the plain "8" test, which would otherwise catch
                    // these numbers. Example: "810 44 1234 5678" is "8104412345678" and becomes
                    // "4412345678".
                    number = number.Substring(3);
                    international = true;
                }
                else if (number.StartsWith("8"))
                {
                    // Returns directly, bypassing the length check at the end. Only exactly 11
                    // digits with 0 in second place count as domestic, and the leading "80" is
                    // replaced by "375". Example: "8 029 123-45-67" is "80291234567", which gives
                    // "375291234567". "81234567890" has 1 in second place and gives null, as does
                    // any 8-number of another length.
                    return number.Length == 11 && number[1] == '0' ? "375" + number.Substring(2) : null;
                }
            }

            // Example: a bare "123456789" has 9 digits and gives null, while a bare "4930123456"
            // has 10, is returned as it stands, and resolves through "49" to Germany. After '+' or
            // an exit code, 8 digits are enough.
            return number.Length >= (international ? MinInternationalLength : MinBareLength) ? number : null;
        }
    }
}
