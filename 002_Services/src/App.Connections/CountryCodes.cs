namespace App.Connections
{
	/// <summary>
	/// Short texts of the program in English: units, durations, log message titles, default names.
	/// </summary>
	public static class CountryCodes
	{
		public const string A32bit = "32-bit";

		public const string A64bit = "64-bit";

		public const string Byte = "byte";

		public const string Bytes = "bytes";

		public const string CharSpace = " ";

		public const string ConnectionManagerOpenSessionDefaultMessage = "Session opened";

		public const string ConnectionManagerOpenSessionQuickConnectDefaultMessage = " (quick connect)";

		public const string CountryAfghanistan = "Afghanistan";

		public const string CountryAlandIslands = "Aland Islands";

		public const string CountryAlbania = "Albania";

		public const string CountryAlgeria = "Algeria";

		public const string CountryAmericanSamoa = "American Samoa";

		public const string CountryAndorra = "Andorra";

		public const string CountryAngola = "Angola";

		public const string CountryAnguilla = "Anguilla";

		public const string CountryAntarctica = "Antarctica";

		public const string CountryAntiguaAndBarbuda = "Antigua and Barbuda";

		public const string CountryArgentina = "Argentina";

		public const string CountryArmenia = "Armenia";

		public const string CountryAruba = "Aruba";

		public const string CountryAustralia = "Australia";

		public const string CountryAustria = "Austria";

		public const string CountryAzerbaijan = "Azerbaijan";

		public const string CountryBahamas = "Bahamas";

		public const string CountryBahrain = "Bahrain";

		public const string CountryBangladesh = "Bangladesh";

		public const string CountryBarbados = "Barbados";

		public const string CountryBelarus = "Belarus";

		public const string CountryBelgium = "Belgium";

		public const string CountryBelize = "Belize";

		public const string CountryBenin = "Benin";

		public const string CountryBermuda = "Bermuda";

		public const string CountryBhutan = "Bhutan";

		public const string CountryBolivia = "Bolivia";

		public const string CountryBosniaAndHerzegovina = "Bosnia and Herzegovina";

		public const string CountryBotswana = "Botswana";

		public const string CountryBouvetIsland = "Bouvet Island";

		public const string CountryBrazil = "Brazil";

		public const string CountryBritishIndianOceanTerritory = "British Indian Ocean Territory";

		public const string CountryBruneiDarussalam = "Brunei Darussalam";

		public const string CountryBulgaria = "Bulgaria";

		public const string CountryBurkinaFaso = "Burkina Faso";

		public const string CountryBurundi = "Burundi";

		public const string CountryCambodia = "Cambodia";

		public const string CountryCameroon = "Cameroon";

		public const string CountryCanada = "Canada";

		public const string CountryCapeVerde = "Cape Verde";

		public const string CountryCaymanIslands = "Cayman Islands";

		public const string CountryCentralAfricanRepublic = "Central African Republic";

		public const string CountryChad = "Chad";

		public const string CountryChile = "Chile";

		public const string CountryChina = "China";

		public const string CountryChristmasIsland = "Christmas Island";

		public const string CountryCocoskeelingIslands = "Cocos (Keeling) Islands";

		public const string CountryColombia = "Colombia";

		public const string CountryComoros = "Comoros";

		public const string CountryCongo = "Congo, the Democratic Republic of the";

		public const string CountryCongoRepublic = "Congo";

		public const string CountryCookIslands = "Cook Islands";

		public const string CountryCosta_Rica = "Costa Rica";

		public const string CountryCoteIvoire = "Cote d'Ivoire";

		public const string CountryCroatia = "Croatia";

		public const string CountryCuba = "Cuba";

		public const string CountryCyprus = "Cyprus";

		public const string CountryCzechRepublic = "Czech Republic";

		public const string CountryDenmark = "Denmark";

		public const string CountryDjibouti = "Djibouti";

		public const string CountryDominica = "Dominica";

		public const string CountryDominicanRepublic = "Dominican Republic";

		public const string CountryEcuador = "Ecuador";

		public const string CountryEgypt = "Egypt";

		public const string CountryElSalvador = "El Salvador";

		public const string CountryEquatorialGuinea = "Equatorial Guinea";

		public const string CountryEritrea = "Eritrea";

		public const string CountryEstonia = "Estonia";

		public const string CountryEthiopia = "Ethiopia";

		public const string CountryFalklandIslandsMalvinas = "Falkland Islands (Malvinas)";

		public const string CountryFaroeIslands = "Faroe Islands";

		public const string CountryFiji = "Fiji";

		public const string CountryFinland = "Finland";

		public const string CountryFrance = "France";

		public const string CountryFrenchGuiana = "French Guiana";

		public const string CountryFrenchPolynesia = "French Polynesia";

		public const string CountryFrenchSouthernTerritories = "French Southern Territories";

		public const string CountryGabon = "Gabon";

		public const string CountryGambia = "Gambia";

		public const string CountryGeorgia = "Georgia";

		public const string CountryGermany = "Germany";

		public const string CountryGhana = "Ghana";

		public const string CountryGibraltar = "Gibraltar";

		public const string CountryGreece = "Greece";

		public const string CountryGreenland = "Greenland";

		public const string CountryGrenada = "Grenada";

		public const string CountryGuadeloupe = "Guadeloupe";

		public const string CountryGuam = "Guam";

		public const string CountryGuatemala = "Guatemala";

		public const string CountryGuernsey = "Guernsey";

		public const string CountryGuinea = "Guinea";

		public const string CountryGuineaBissau = "Guinea-Bissau";

		public const string CountryGuyana = "Guyana";

		public const string CountryHaiti = "Haiti";

		public const string CountryHeardIslandAndMcdonaldIslands = "Heard Island and McDonald Islands";

		public const string CountryHonduras = "Honduras";

		public const string CountryHongKong = "Hong Kong";

		public const string CountryHungary = "Hungary";

		public const string CountryIceland = "Iceland";

		public const string CountryIndia = "India";

		public const string CountryIndonesia = "Indonesia";

		public const string CountryIranIslamicRepublicOf = "Iran, Islamic Republic of";

		public const string CountryIraq = "Iraq";

		public const string CountryIreland = "Ireland";

		public const string CountryIsleOfMan = "Isle of Man";

		public const string CountryIsrael = "Israel";

		public const string CountryItaly = "Italy";

		public const string CountryJamaica = "Jamaica";

		public const string CountryJapan = "Japan";

		public const string CountryJersey = "Jersey";

		public const string CountryJordan = "Jordan";

		public const string CountryKazakhstan = "Kazakhstan";

		public const string CountryKenya = "Kenya";

		public const string CountryKiribati = "Kiribati";

		public const string CountryKoreaDemocraticPeopleRepublicOf = "Korea, Democratic People's Republic of";

		public const string CountryKoreaRepublicOf = "Korea, Republic of";

		public const string CountryKuwait = "Kuwait";

		public const string CountryKyrgyzstan = "Kyrgyzstan";

		public const string CountryLaoPeopleDemocraticRepublic = "Lao People's Democratic Republic";

		public const string CountryLatvia = "Latvia";

		public const string CountryLebanon = "Lebanon";

		public const string CountryLesotho = "Lesotho";

		public const string CountryLiberia = "Liberia";

		public const string CountryLibyanArabJamahiriya = "Libyan Arab Jamahiriya";

		public const string CountryLiechtenstein = "Liechtenstein";

		public const string CountryLithuania = "Lithuania";

		public const string CountryLuxembourg = "Luxembourg";

		public const string CountryMacao = "Macao";

		public const string CountryMacedoniaTheFormerYugoslavRepublicOf = "Macedonia, the former Yugoslav Republic of";

		public const string CountryMadagascar = "Madagascar";

		public const string CountryMalawi = "Malawi";

		public const string CountryMalaysia = "Malaysia";

		public const string CountryMaldives = "Maldives";

		public const string CountryMali = "Mali";

		public const string CountryMalta = "Malta";

		public const string CountryMarshallIslands = "Marshall Islands";

		public const string CountryMartinique = "Martinique";

		public const string CountryMauritania = "Mauritania";

		public const string CountryMauritius = "Mauritius";

		public const string CountryMayotte = "Mayotte";

		public const string CountryMexico = "Mexico";

		public const string CountryMicronesiaFederatedStatesOf = "Micronesia, Federated States of";

		public const string CountryMoldova = "Moldova";

		public const string CountryMonaco = "Monaco";

		public const string CountryMongolia = "Mongolia";

		public const string CountryMontenegro = "Montenegro";

		public const string CountryMontserrat = "Montserrat";

		public const string CountryMorocco = "Morocco";

		public const string CountryMozambique = "Mozambique";

		public const string CountryMyanmar = "Myanmar";

		public const string CountryNamibia = "Namibia";

		public const string CountryNauru = "Nauru";

		public const string CountryNepal = "Nepal";

		public const string CountryNetherlands = "Netherlands";

		public const string CountryNetherlandsAntilles = "Netherlands Antilles";

		public const string CountryNewCaledonia = "New Caledonia";

		public const string CountryNewZealand = "New Zealand";

		public const string CountryNicaragua = "Nicaragua";

		public const string CountryNiger = "Niger";

		public const string CountryNigeria = "Nigeria";

		public const string CountryNiue = "Niue";

		public const string CountryNorfolkIsland = "Norfolk Island";

		public const string CountryNorthernMarianaIslands = "Northern Mariana Islands";

		public const string CountryNorway = "Norway";

		public const string CountryOman = "Oman";

		public const string CountryPakistan = "Pakistan";

		public const string CountryPalau = "Palau";

		public const string CountryPalestinianTerritoryOccupied = "Palestinian Territory, Occupied";

		public const string CountryPanama = "Panama";

		public const string CountryPapuaNewGuinea = "Papua New Guinea";

		public const string CountryParaguay = "Paraguay";

		public const string CountryPeru = "Peru";

		public const string CountryPhilippines = "Philippines";

		public const string CountryPitcairn = "Pitcairn";

		public const string CountryPoland = "Poland";

		public const string CountryPortugal = "Portugal";

		public const string CountryPuertoRico = "Puerto Rico";

		public const string CountryQatar = "Qatar";

		public const string CountryReunion = "Reunion";

		public const string CountryRomania = "Romania";

		public const string CountryRussia = "Russia";

		public const string CountryRwanda = "Rwanda";

		public const string CountrySaintBarthelemy = "Saint Barthelemy";

		public const string CountrySaintHelena = "Saint Helena";

		public const string CountrySaintKittsAndNevis = "Saint Kitts and Nevis";

		public const string CountrySaintLucia = "Saint Lucia";

		public const string CountrySaintMartin = "Saint Martin";

		public const string CountrySaintPierreAndMiquelon = "Saint Pierre and Miquelon";

		public const string CountrySaintVincentAndTheGrenadines = "Saint Vincent and the Grenadines";

		public const string CountrySamoa = "Samoa";

		public const string CountrySanMarino = "San Marino";

		public const string CountrySaoTomeAndPrincipe = "Sao Tome and Principe";

		public const string CountrySaudiArabia = "Saudi Arabia";

		public const string CountrySenegal = "Senegal";

		public const string CountrySerbia = "Serbia";

		public const string CountrySeychelles = "Seychelles";

		public const string CountrySierraLeone = "Sierra Leone";

		public const string CountrySingapore = "Singapore";

		public const string CountrySlovakia = "Slovakia";

		public const string CountrySlovenia = "Slovenia";

		public const string CountrySolomonIslands = "Solomon Islands";

		public const string CountrySomalia = "Somalia";

		public const string CountrySouthAfrica = "South Africa";

		public const string CountrySouthGeorgiaAndTheSouthSandwichIslands = "South Georgia and the South Sandwich Islands";

		public const string CountrySpain = "Spain";

		public const string CountrySriLanka = "Sri Lanka";

		public const string CountrySudan = "Sudan";

		public const string CountrySuriname = "Suriname";

		public const string CountrySvalbardAndJanMayen = "Svalbard and Jan Mayen";

		public const string CountrySwaziland = "Swaziland";

		public const string CountrySweden = "Sweden";

		public const string CountrySwitzerland = "Switzerland";

		public const string CountrySyrianArabRepublic = "Syrian Arab Republic";

		public const string CountryTaiwan = "Taiwan";

		public const string CountryTajikistan = "Tajikistan";

		public const string CountryTanzaniaUnitedRepublicOf = "Tanzania, United Republic of";

		public const string CountryThailand = "Thailand";

		public const string CountryTimorLeste = "Timor-Leste";

		public const string CountryTogo = "Togo";

		public const string CountryTokelau = "Tokelau";

		public const string CountryTonga = "Tonga";

		public const string CountryTrinidadAndTobago = "Trinidad and Tobago";

		public const string CountryTunisia = "Tunisia";

		public const string CountryTurkey = "Turkey";

		public const string CountryTurkmenistan = "Turkmenistan";

		public const string CountryTurksAndCaicosIslands = "Turks and Caicos Islands";

		public const string CountryTuvalu = "Tuvalu";

		public const string CountryUganda = "Uganda";

		public const string CountryUkraine = "Ukraine";

		public const string CountryUnitedArabEmirates = "United Arab Emirates";

		public const string CountryUnitedKingdom = "United Kingdom";

		public const string CountryUnitedStates = "United States";

		public const string CountryUnitedStatesMinorOutlyingIslands = "United States Minor Outlying Islands";

		public const string CountryUruguay = "Uruguay";

		public const string CountryUzbekistan = "Uzbekistan";

		public const string CountryVanuatu = "Vanuatu";

		public const string CountryVaticanCityState = "Holy See (Vatican City State)";

		public const string CountryVenezuela = "Venezuela";

		public const string CountryVietNam = "Viet Nam";

		public const string CountryVirginIslandsBritish = "Virgin Islands, British";

		public const string CountryVirginIslandsUs = "Virgin Islands, U.S.";

		public const string CountryWallisAndFutuna = "Wallis and Futuna";

		public const string CountryWesternSahara = "Western Sahara";

		public const string CountryYemen = "Yemen";

		public const string CountryZambia = "Zambia";

		public const string CountryZimbabwe = "Zimbabwe";

		public const string CreateMyDefaultPrivateKey_MyDefaultPrivateKey = "My default private key";

		public const string CreatedByUnknown = "Unknown";

		public const string CredentialSourceMode_MyDefault = "My default credentials";

		public const string DatabaseUpgradeSuccessful = "The database upgrade succeeded.";

		public const string DayLowercase = "day";

		public const string DayLowercaseRemaining = "day remaining";

		public const string DaysLowercase = "days";

		public const string DaysLowercaseRemaining = "days remaining";

		public const string DefaultTemplateName = "Default";

		public const string GB = "GB";

		public const string HourLowercase = "hour";

		public const string HoursLowercase = "hours";

		public const string KB = "KB";

		public const string LastDay = "Last day";

		public const string LessThanAMonth = "Less than a month";

		public const string LogMessage_CloseVPN = "Close VPN";

		public const string LogMessage_Connecting = "Connecting";

		public const string LogMessage_CredentialsSentToPlugin = "Credentials sent to the plug-in";

		public const string LogMessage_Disconnected = "Disconnected";

		public const string LogMessage_EntryAdded = "Entry added";

		public const string LogMessage_EntryDeleted = "Entry deleted";

		public const string LogMessage_EntryEdited = "Entry edited";

		public const string LogMessage_EntryShortcutAdded = "Entry shortcut added";

		public const string LogMessage_EntryShortcutDeleted = "Entry shortcut deleted";

		public const string LogMessage_ExportedAllDocuments = "All documents exported";

		public const string LogMessage_ExportedEntry = "Entry exported";

		public const string LogMessage_Info = "Information";

		public const string LogMessage_MacroScriptTool = "Macro/script/tool";

		public const string LogMessage_MacroScriptToolXExecuted = "Macro/script/tool {0} executed";

		public const string LogMessage_MacroScriptToolXExecutedViaRDMAgent = "Macro/script/tool {0} executed by the agent";

		public const string LogMessage_OpenVPN = "Open VPN";

		public const string LogMessage_ViewedEntry = "Entry viewed";

		public const string MB = "MB";

		public const string MinLowercase = "min";

		public const string MinsLowercase = "mins";

		public const string MonthLowercase = "month";

		public const string MonthsLowercase = "months";

		public const string NotYetOccured = "Not yet occurred";

		public const string Overdue = "Overdue";

		public const string SecLowercase = "sec";

		public const string SecsLowercase = "secs";

		public const string SkypeInstallationPathLabel = "Skype installation path";

		public const string Today = "Today";

		public const string YearLowercase = "year";

		public const string YearsLowercase = "years";
	}
}
