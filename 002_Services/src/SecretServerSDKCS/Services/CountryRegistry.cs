/*
 * Builds one process-wide list of country entries when the type is first used, and answers
 * case-insensitive lookups between a country's name and its code. A static constructor fills the
 * list once. It pairs text read from StringTable by numeric key with constants from CountryCodes,
 * and the Add order fixes the final order. The Countries property hands out that same list
 * instance. GetCodeByName and GetNameByCode both scan it from the start through that property.
 * Each lookup returns a field of the first matching entry, and returns an empty string for null or
 * empty input and when nothing matches.
 */
namespace App.Connections
{
		using System;
		using Daldevel.RemoteDesktopManager.Business;
		/// <summary>
		/// Static, so there is no per-instance state. Every caller shares the single list held in
		/// the countries field, and the public members all reach it through the Countries property.
		/// Nothing here has to be called in any set order, because the runtime builds the list
		/// before any of them runs.
		/// </summary>
		public static class CountryRegistry
		{
		/// <summary>
		/// Assigned only in the static constructor. readonly stops the field from being pointed at
		/// another list afterwards. The list it refers to can still grow through its Add method,
		/// both here and through the instance that Countries returns.
		/// </summary>
		private static readonly ItemList<CountryEntry> countries;

		/// <summary>
		/// The runtime runs this once, before the first access to Countries or either lookup
		/// method, so a lookup never sees an empty or half-built list. The runtime also serializes
		/// this run, so threads that touch the class at the same moment all wait for the one
		/// finished list. Every StringTable.ReadString call happens here: the text is captured at
		/// initialization and is not read again by the lookups. If any of these calls throws, type
		/// initialization fails, and every later use of CountryRegistry throws
		/// TypeInitializationException.
		/// </summary>
		static CountryRegistry()
		{
		// The list is created before the first Add, so the field is never null once initialization
		// completes. Entries end up in exactly the order of the Add calls below, and that is the
		// order Countries exposes to callers and the order both lookups scan.
		countries = new ItemList<CountryEntry>();
        // This first entry has a different shape from all the others. string.Empty is its first
        // argument and the string-table text its second, whereas every later entry passes the
        // string-table text first and a CountryCodes constant second. It sits at index 0, ahead of
        // every country, so it is the first entry each lookup examines.
        countries.Add(new CountryEntry(string.Empty, StringTable.ReadString(66905)));
        // These five entries come before the alphabetical run that starts at Afghanistan: United
        // States, Germany, Netherlands, Canada and United Kingdom, by their CountryCodes constant
        // names. None of these five constants is added again further down, so each appears once,
        // near the top. Because both lookups stop at the first match, an entry placed here is
        // found before any later entry that compares equal to it.
        countries.Add(new CountryEntry(StringTable.ReadString(66924), CountryCodes.CountryUnitedStates));
        countries.Add(new CountryEntry(StringTable.ReadString(25290), CountryCodes.CountryGermany));
        countries.Add(new CountryEntry(StringTable.ReadString(25330), CountryCodes.CountryNetherlands));
        countries.Add(new CountryEntry(StringTable.ReadString(66929), CountryCodes.CountryCanada));
        countries.Add(new CountryEntry(StringTable.ReadString(25687), CountryCodes.CountryUnitedKingdom));
        // From here to the end, the entries follow the alphabetical order of their CountryCodes
        // constant names, Afghanistan through Zimbabwe. Nothing in this class sorts the list. A
        // new country therefore has to be inserted by hand at its alphabetical place to keep that
        // order; an Add appended at the end would put it after Zimbabwe.
        countries.Add(new CountryEntry(StringTable.ReadString(66934), CountryCodes.CountryAfghanistan));
        countries.Add(new CountryEntry(StringTable.ReadString(66939), CountryCodes.CountryAlandIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(66944), CountryCodes.CountryAlbania));
        countries.Add(new CountryEntry(StringTable.ReadString(66949), CountryCodes.CountryAlgeria));
        countries.Add(new CountryEntry(StringTable.ReadString(66954), CountryCodes.CountryAmericanSamoa));
        countries.Add(new CountryEntry(StringTable.ReadString(66959), CountryCodes.CountryAndorra));
        countries.Add(new CountryEntry(StringTable.ReadString(66964), CountryCodes.CountryAngola));
        countries.Add(new CountryEntry(StringTable.ReadString(66969), CountryCodes.CountryAnguilla));
        countries.Add(new CountryEntry(StringTable.ReadString(66974), CountryCodes.CountryAntarctica));
        countries.Add(new CountryEntry(StringTable.ReadString(66979), CountryCodes.CountryAntiguaAndBarbuda));
        countries.Add(new CountryEntry(StringTable.ReadString(66984), CountryCodes.CountryArgentina));
        countries.Add(new CountryEntry(StringTable.ReadString(66989), CountryCodes.CountryArmenia));
        countries.Add(new CountryEntry(StringTable.ReadString(66994), CountryCodes.CountryAruba));
        countries.Add(new CountryEntry(StringTable.ReadString(66999), CountryCodes.CountryAustralia));
        countries.Add(new CountryEntry(StringTable.ReadString(67004), CountryCodes.CountryAustria));
        countries.Add(new CountryEntry(StringTable.ReadString(67009), CountryCodes.CountryAzerbaijan));
        countries.Add(new CountryEntry(StringTable.ReadString(67014), CountryCodes.CountryBahamas));
        countries.Add(new CountryEntry(StringTable.ReadString(67019), CountryCodes.CountryBahrain));
        countries.Add(new CountryEntry(StringTable.ReadString(67024), CountryCodes.CountryBangladesh));
        countries.Add(new CountryEntry(StringTable.ReadString(67029), CountryCodes.CountryBarbados));
        countries.Add(new CountryEntry(StringTable.ReadString(67034), CountryCodes.CountryBelarus));
        countries.Add(new CountryEntry(StringTable.ReadString(67039), CountryCodes.CountryBelgium));
        countries.Add(new CountryEntry(StringTable.ReadString(67044), CountryCodes.CountryBelize));
        countries.Add(new CountryEntry(StringTable.ReadString(67049), CountryCodes.CountryBenin));
        countries.Add(new CountryEntry(StringTable.ReadString(67054), CountryCodes.CountryBermuda));
        countries.Add(new CountryEntry(StringTable.ReadString(67059), CountryCodes.CountryBhutan));
        countries.Add(new CountryEntry(StringTable.ReadString(67064), CountryCodes.CountryBolivia));
        countries.Add(new CountryEntry(StringTable.ReadString(67069), CountryCodes.CountryBosniaAndHerzegovina));
        countries.Add(new CountryEntry(StringTable.ReadString(67074), CountryCodes.CountryBotswana));
        countries.Add(new CountryEntry(StringTable.ReadString(67079), CountryCodes.CountryBouvetIsland));
        countries.Add(new CountryEntry(StringTable.ReadString(67084), CountryCodes.CountryBrazil));
        countries.Add(new CountryEntry(StringTable.ReadString(67089), CountryCodes.CountryBritishIndianOceanTerritory));
        countries.Add(new CountryEntry(StringTable.ReadString(67094), CountryCodes.CountryBruneiDarussalam));
        countries.Add(new CountryEntry(StringTable.ReadString(67099), CountryCodes.CountryBulgaria));
        countries.Add(new CountryEntry(StringTable.ReadString(67104), CountryCodes.CountryBurkinaFaso));
        countries.Add(new CountryEntry(StringTable.ReadString(67109), CountryCodes.CountryBurundi));
        countries.Add(new CountryEntry(StringTable.ReadString(67114), CountryCodes.CountryCambodia));
        countries.Add(new CountryEntry(StringTable.ReadString(67119), CountryCodes.CountryCameroon));
        countries.Add(new CountryEntry(StringTable.ReadString(67124), CountryCodes.CountryCapeVerde));
        countries.Add(new CountryEntry(StringTable.ReadString(67129), CountryCodes.CountryCaymanIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(67134), CountryCodes.CountryCentralAfricanRepublic));
        countries.Add(new CountryEntry(StringTable.ReadString(67139), CountryCodes.CountryChad));
        countries.Add(new CountryEntry(StringTable.ReadString(67144), CountryCodes.CountryChile));
        countries.Add(new CountryEntry(StringTable.ReadString(67149), CountryCodes.CountryChina));
        countries.Add(new CountryEntry(StringTable.ReadString(67154), CountryCodes.CountryChristmasIsland));
        countries.Add(new CountryEntry(StringTable.ReadString(67159), CountryCodes.CountryCocoskeelingIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(67164), CountryCodes.CountryColombia));
        countries.Add(new CountryEntry(StringTable.ReadString(67169), CountryCodes.CountryComoros));
        countries.Add(new CountryEntry(StringTable.ReadString(67174), CountryCodes.CountryCongo));
        countries.Add(new CountryEntry(StringTable.ReadString(67179), CountryCodes.CountryCongoRepublic));
        countries.Add(new CountryEntry(StringTable.ReadString(67184), CountryCodes.CountryCookIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(67189), CountryCodes.CountryCosta_Rica));
        countries.Add(new CountryEntry(StringTable.ReadString(67194), CountryCodes.CountryCoteIvoire));
        countries.Add(new CountryEntry(StringTable.ReadString(67199), CountryCodes.CountryCroatia));
        countries.Add(new CountryEntry(StringTable.ReadString(67204), CountryCodes.CountryCuba));
        countries.Add(new CountryEntry(StringTable.ReadString(67209), CountryCodes.CountryCyprus));
        countries.Add(new CountryEntry(StringTable.ReadString(67214), CountryCodes.CountryCzechRepublic));
        countries.Add(new CountryEntry(StringTable.ReadString(67219), CountryCodes.CountryDenmark));
        countries.Add(new CountryEntry(StringTable.ReadString(67224), CountryCodes.CountryDjibouti));
        countries.Add(new CountryEntry(StringTable.ReadString(67229), CountryCodes.CountryDominica));
        countries.Add(new CountryEntry(StringTable.ReadString(67234), CountryCodes.CountryDominicanRepublic));
        countries.Add(new CountryEntry(StringTable.ReadString(67239), CountryCodes.CountryEcuador));
        countries.Add(new CountryEntry(StringTable.ReadString(67244), CountryCodes.CountryEgypt));
        // The string key here comes from a different numeric range than its neighbours: 25350,
        // between 67244 and 67249. Position in the list comes only from the order of the Add
        // calls, not from the key, so keys need not rise. The same holds for the other keys in the
        // 25000 range and for the one in the 7000 range.
        countries.Add(new CountryEntry(StringTable.ReadString(25350), CountryCodes.CountryElSalvador));
        countries.Add(new CountryEntry(StringTable.ReadString(67249), CountryCodes.CountryEquatorialGuinea));
        countries.Add(new CountryEntry(StringTable.ReadString(67254), CountryCodes.CountryEritrea));
        countries.Add(new CountryEntry(StringTable.ReadString(67259), CountryCodes.CountryEstonia));
        countries.Add(new CountryEntry(StringTable.ReadString(67264), CountryCodes.CountryEthiopia));
        countries.Add(new CountryEntry(StringTable.ReadString(67269), CountryCodes.CountryFalklandIslandsMalvinas));
        countries.Add(new CountryEntry(StringTable.ReadString(67274), CountryCodes.CountryFaroeIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(67279), CountryCodes.CountryFiji));
        countries.Add(new CountryEntry(StringTable.ReadString(67284), CountryCodes.CountryFinland));
        countries.Add(new CountryEntry(StringTable.ReadString(25300), CountryCodes.CountryFrance));
        countries.Add(new CountryEntry(StringTable.ReadString(67289), CountryCodes.CountryFrenchGuiana));
        countries.Add(new CountryEntry(StringTable.ReadString(67294), CountryCodes.CountryFrenchPolynesia));
        countries.Add(new CountryEntry(StringTable.ReadString(67299), CountryCodes.CountryFrenchSouthernTerritories));
        countries.Add(new CountryEntry(StringTable.ReadString(67304), CountryCodes.CountryGabon));
        countries.Add(new CountryEntry(StringTable.ReadString(67309), CountryCodes.CountryGambia));
        countries.Add(new CountryEntry(StringTable.ReadString(67314), CountryCodes.CountryGeorgia));
        countries.Add(new CountryEntry(StringTable.ReadString(67319), CountryCodes.CountryGhana));
        countries.Add(new CountryEntry(StringTable.ReadString(67324), CountryCodes.CountryGibraltar));
        countries.Add(new CountryEntry(StringTable.ReadString(67329), CountryCodes.CountryGreece));
        countries.Add(new CountryEntry(StringTable.ReadString(67334), CountryCodes.CountryGreenland));
        countries.Add(new CountryEntry(StringTable.ReadString(67339), CountryCodes.CountryGrenada));
        countries.Add(new CountryEntry(StringTable.ReadString(67344), CountryCodes.CountryGuadeloupe));
        countries.Add(new CountryEntry(StringTable.ReadString(67349), CountryCodes.CountryGuam));
        countries.Add(new CountryEntry(StringTable.ReadString(67354), CountryCodes.CountryGuatemala));
        countries.Add(new CountryEntry(StringTable.ReadString(67359), CountryCodes.CountryGuernsey));
        countries.Add(new CountryEntry(StringTable.ReadString(67364), CountryCodes.CountryGuinea));
        countries.Add(new CountryEntry(StringTable.ReadString(67369), CountryCodes.CountryGuineaBissau));
        countries.Add(new CountryEntry(StringTable.ReadString(67374), CountryCodes.CountryGuyana));
        countries.Add(new CountryEntry(StringTable.ReadString(67379), CountryCodes.CountryHaiti));
        countries.Add(new CountryEntry(StringTable.ReadString(67384), CountryCodes.CountryHeardIslandAndMcdonaldIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(67389), CountryCodes.CountryHonduras));
        countries.Add(new CountryEntry(StringTable.ReadString(67394), CountryCodes.CountryHongKong));
        countries.Add(new CountryEntry(StringTable.ReadString(25315), CountryCodes.CountryHungary));
        countries.Add(new CountryEntry(StringTable.ReadString(67399), CountryCodes.CountryIceland));
        countries.Add(new CountryEntry(StringTable.ReadString(67404), CountryCodes.CountryIndia));
        // Another key outside the main numeric range. It is passed to StringTable.ReadString
        // unchanged, like every other key, and has no effect on the entry's position.
        countries.Add(new CountryEntry(StringTable.ReadString(7052), CountryCodes.CountryIndonesia));
        countries.Add(new CountryEntry(StringTable.ReadString(67409), CountryCodes.CountryIranIslamicRepublicOf));
        countries.Add(new CountryEntry(StringTable.ReadString(67414), CountryCodes.CountryIraq));
        countries.Add(new CountryEntry(StringTable.ReadString(67419), CountryCodes.CountryIreland));
        countries.Add(new CountryEntry(StringTable.ReadString(67424), CountryCodes.CountryIsleOfMan));
        countries.Add(new CountryEntry(StringTable.ReadString(67429), CountryCodes.CountryIsrael));
        countries.Add(new CountryEntry(StringTable.ReadString(25320), CountryCodes.CountryItaly));
        countries.Add(new CountryEntry(StringTable.ReadString(67434), CountryCodes.CountryJamaica));
        countries.Add(new CountryEntry(StringTable.ReadString(67439), CountryCodes.CountryJapan));
        countries.Add(new CountryEntry(StringTable.ReadString(67444), CountryCodes.CountryJersey));
        countries.Add(new CountryEntry(StringTable.ReadString(67449), CountryCodes.CountryJordan));
        countries.Add(new CountryEntry(StringTable.ReadString(67454), CountryCodes.CountryKazakhstan));
        countries.Add(new CountryEntry(StringTable.ReadString(67459), CountryCodes.CountryKenya));
        countries.Add(new CountryEntry(StringTable.ReadString(67464), CountryCodes.CountryKiribati));
        countries.Add(new CountryEntry(StringTable.ReadString(67469), CountryCodes.CountryKoreaDemocraticPeopleRepublicOf));
        countries.Add(new CountryEntry(StringTable.ReadString(67474), CountryCodes.CountryKoreaRepublicOf));
        countries.Add(new CountryEntry(StringTable.ReadString(67479), CountryCodes.CountryKuwait));
        countries.Add(new CountryEntry(StringTable.ReadString(67484), CountryCodes.CountryKyrgyzstan));
        countries.Add(new CountryEntry(StringTable.ReadString(67489), CountryCodes.CountryLaoPeopleDemocraticRepublic));
        countries.Add(new CountryEntry(StringTable.ReadString(67494), CountryCodes.CountryLatvia));
        countries.Add(new CountryEntry(StringTable.ReadString(67499), CountryCodes.CountryLebanon));
        countries.Add(new CountryEntry(StringTable.ReadString(67504), CountryCodes.CountryLesotho));
        countries.Add(new CountryEntry(StringTable.ReadString(67509), CountryCodes.CountryLiberia));
        countries.Add(new CountryEntry(StringTable.ReadString(67514), CountryCodes.CountryLibyanArabJamahiriya));
        countries.Add(new CountryEntry(StringTable.ReadString(67519), CountryCodes.CountryLiechtenstein));
        countries.Add(new CountryEntry(StringTable.ReadString(67524), CountryCodes.CountryLithuania));
        countries.Add(new CountryEntry(StringTable.ReadString(67529), CountryCodes.CountryLuxembourg));
        countries.Add(new CountryEntry(StringTable.ReadString(67534), CountryCodes.CountryMacao));
        countries.Add(new CountryEntry(StringTable.ReadString(67539), CountryCodes.CountryMacedoniaTheFormerYugoslavRepublicOf));
        countries.Add(new CountryEntry(StringTable.ReadString(67544), CountryCodes.CountryMadagascar));
        countries.Add(new CountryEntry(StringTable.ReadString(67549), CountryCodes.CountryMalawi));
        countries.Add(new CountryEntry(StringTable.ReadString(67554), CountryCodes.CountryMalaysia));
        countries.Add(new CountryEntry(StringTable.ReadString(67559), CountryCodes.CountryMaldives));
        countries.Add(new CountryEntry(StringTable.ReadString(67564), CountryCodes.CountryMali));
        countries.Add(new CountryEntry(StringTable.ReadString(67569), CountryCodes.CountryMalta));
        countries.Add(new CountryEntry(StringTable.ReadString(67574), CountryCodes.CountryMarshallIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(67579), CountryCodes.CountryMartinique));
        countries.Add(new CountryEntry(StringTable.ReadString(67584), CountryCodes.CountryMauritania));
        countries.Add(new CountryEntry(StringTable.ReadString(67589), CountryCodes.CountryMauritius));
        countries.Add(new CountryEntry(StringTable.ReadString(67594), CountryCodes.CountryMayotte));
        countries.Add(new CountryEntry(StringTable.ReadString(67599), CountryCodes.CountryMexico));
        countries.Add(new CountryEntry(StringTable.ReadString(67604), CountryCodes.CountryMicronesiaFederatedStatesOf));
        countries.Add(new CountryEntry(StringTable.ReadString(67609), CountryCodes.CountryMoldova));
        countries.Add(new CountryEntry(StringTable.ReadString(67614), CountryCodes.CountryMonaco));
        countries.Add(new CountryEntry(StringTable.ReadString(67619), CountryCodes.CountryMongolia));
        countries.Add(new CountryEntry(StringTable.ReadString(67624), CountryCodes.CountryMontenegro));
        countries.Add(new CountryEntry(StringTable.ReadString(67629), CountryCodes.CountryMontserrat));
        countries.Add(new CountryEntry(StringTable.ReadString(67634), CountryCodes.CountryMorocco));
        countries.Add(new CountryEntry(StringTable.ReadString(67639), CountryCodes.CountryMozambique));
        countries.Add(new CountryEntry(StringTable.ReadString(67644), CountryCodes.CountryMyanmar));
        countries.Add(new CountryEntry(StringTable.ReadString(67649), CountryCodes.CountryNamibia));
        countries.Add(new CountryEntry(StringTable.ReadString(67654), CountryCodes.CountryNauru));
        countries.Add(new CountryEntry(StringTable.ReadString(67659), CountryCodes.CountryNepal));
        countries.Add(new CountryEntry(StringTable.ReadString(67664), CountryCodes.CountryNetherlandsAntilles));
        countries.Add(new CountryEntry(StringTable.ReadString(67669), CountryCodes.CountryNewCaledonia));
        countries.Add(new CountryEntry(StringTable.ReadString(67674), CountryCodes.CountryNewZealand));
        countries.Add(new CountryEntry(StringTable.ReadString(67679), CountryCodes.CountryNicaragua));
        countries.Add(new CountryEntry(StringTable.ReadString(67684), CountryCodes.CountryNiger));
        countries.Add(new CountryEntry(StringTable.ReadString(67689), CountryCodes.CountryNigeria));
        countries.Add(new CountryEntry(StringTable.ReadString(67694), CountryCodes.CountryNiue));
        countries.Add(new CountryEntry(StringTable.ReadString(67699), CountryCodes.CountryNorfolkIsland));
        countries.Add(new CountryEntry(StringTable.ReadString(67704), CountryCodes.CountryNorthernMarianaIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(67709), CountryCodes.CountryNorway));
        countries.Add(new CountryEntry(StringTable.ReadString(67714), CountryCodes.CountryOman));
        countries.Add(new CountryEntry(StringTable.ReadString(67719), CountryCodes.CountryPakistan));
        countries.Add(new CountryEntry(StringTable.ReadString(67724), CountryCodes.CountryPalau));
        countries.Add(new CountryEntry(StringTable.ReadString(67729), CountryCodes.CountryPalestinianTerritoryOccupied));
        countries.Add(new CountryEntry(StringTable.ReadString(67734), CountryCodes.CountryPanama));
        countries.Add(new CountryEntry(StringTable.ReadString(67739), CountryCodes.CountryPapuaNewGuinea));
        countries.Add(new CountryEntry(StringTable.ReadString(67744), CountryCodes.CountryParaguay));
        countries.Add(new CountryEntry(StringTable.ReadString(67749), CountryCodes.CountryPeru));
        countries.Add(new CountryEntry(StringTable.ReadString(67754), CountryCodes.CountryPhilippines));
        countries.Add(new CountryEntry(StringTable.ReadString(67759), CountryCodes.CountryPitcairn));
        countries.Add(new CountryEntry(StringTable.ReadString(25335), CountryCodes.CountryPoland));
        countries.Add(new CountryEntry(StringTable.ReadString(25340), CountryCodes.CountryPortugal));
        countries.Add(new CountryEntry(StringTable.ReadString(67764), CountryCodes.CountryPuertoRico));
        countries.Add(new CountryEntry(StringTable.ReadString(67769), CountryCodes.CountryQatar));
        countries.Add(new CountryEntry(StringTable.ReadString(67774), CountryCodes.CountryReunion));
        countries.Add(new CountryEntry(StringTable.ReadString(67779), CountryCodes.CountryRomania));
        countries.Add(new CountryEntry(StringTable.ReadString(25345), CountryCodes.CountryRussia));
        countries.Add(new CountryEntry(StringTable.ReadString(67784), CountryCodes.CountryRwanda));
        countries.Add(new CountryEntry(StringTable.ReadString(67789), CountryCodes.CountrySaintBarthelemy));
        countries.Add(new CountryEntry(StringTable.ReadString(67794), CountryCodes.CountrySaintHelena));
        countries.Add(new CountryEntry(StringTable.ReadString(67799), CountryCodes.CountrySaintKittsAndNevis));
        countries.Add(new CountryEntry(StringTable.ReadString(67804), CountryCodes.CountrySaintLucia));
        countries.Add(new CountryEntry(StringTable.ReadString(67809), CountryCodes.CountrySaintMartin));
        countries.Add(new CountryEntry(StringTable.ReadString(67814), CountryCodes.CountrySaintPierreAndMiquelon));
        countries.Add(new CountryEntry(StringTable.ReadString(67819), CountryCodes.CountrySaintVincentAndTheGrenadines));
        countries.Add(new CountryEntry(StringTable.ReadString(67824), CountryCodes.CountrySamoa));
        countries.Add(new CountryEntry(StringTable.ReadString(67829), CountryCodes.CountrySanMarino));
        countries.Add(new CountryEntry(StringTable.ReadString(67834), CountryCodes.CountrySaoTomeAndPrincipe));
        countries.Add(new CountryEntry(StringTable.ReadString(67839), CountryCodes.CountrySaudiArabia));
        countries.Add(new CountryEntry(StringTable.ReadString(67844), CountryCodes.CountrySenegal));
        countries.Add(new CountryEntry(StringTable.ReadString(67849), CountryCodes.CountrySerbia));
        countries.Add(new CountryEntry(StringTable.ReadString(67854), CountryCodes.CountrySeychelles));
        countries.Add(new CountryEntry(StringTable.ReadString(67859), CountryCodes.CountrySierraLeone));
        countries.Add(new CountryEntry(StringTable.ReadString(67864), CountryCodes.CountrySingapore));
        countries.Add(new CountryEntry(StringTable.ReadString(67869), CountryCodes.CountrySlovakia));
        countries.Add(new CountryEntry(StringTable.ReadString(67874), CountryCodes.CountrySlovenia));
        countries.Add(new CountryEntry(StringTable.ReadString(67879), CountryCodes.CountrySolomonIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(67884), CountryCodes.CountrySomalia));
        countries.Add(new CountryEntry(StringTable.ReadString(67889), CountryCodes.CountrySouthAfrica));
        countries.Add(new CountryEntry(StringTable.ReadString(67894), CountryCodes.CountrySouthGeorgiaAndTheSouthSandwichIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(25295), CountryCodes.CountrySpain));
        countries.Add(new CountryEntry(StringTable.ReadString(67899), CountryCodes.CountrySriLanka));
        countries.Add(new CountryEntry(StringTable.ReadString(67904), CountryCodes.CountrySudan));
        countries.Add(new CountryEntry(StringTable.ReadString(67909), CountryCodes.CountrySuriname));
        countries.Add(new CountryEntry(StringTable.ReadString(67914), CountryCodes.CountrySvalbardAndJanMayen));
        countries.Add(new CountryEntry(StringTable.ReadString(67919), CountryCodes.CountrySwaziland));
        countries.Add(new CountryEntry(StringTable.ReadString(67924), CountryCodes.CountrySweden));
        countries.Add(new CountryEntry(StringTable.ReadString(67929), CountryCodes.CountrySwitzerland));
        countries.Add(new CountryEntry(StringTable.ReadString(67934), CountryCodes.CountrySyrianArabRepublic));
        countries.Add(new CountryEntry(StringTable.ReadString(67939), CountryCodes.CountryTaiwan));
        countries.Add(new CountryEntry(StringTable.ReadString(67944), CountryCodes.CountryTajikistan));
        countries.Add(new CountryEntry(StringTable.ReadString(67949), CountryCodes.CountryTanzaniaUnitedRepublicOf));
        countries.Add(new CountryEntry(StringTable.ReadString(67954), CountryCodes.CountryThailand));
        countries.Add(new CountryEntry(StringTable.ReadString(67959), CountryCodes.CountryTimorLeste));
        countries.Add(new CountryEntry(StringTable.ReadString(67964), CountryCodes.CountryTogo));
        countries.Add(new CountryEntry(StringTable.ReadString(67969), CountryCodes.CountryTokelau));
        countries.Add(new CountryEntry(StringTable.ReadString(67974), CountryCodes.CountryTonga));
        countries.Add(new CountryEntry(StringTable.ReadString(67979), CountryCodes.CountryTrinidadAndTobago));
        countries.Add(new CountryEntry(StringTable.ReadString(67984), CountryCodes.CountryTunisia));
        countries.Add(new CountryEntry(StringTable.ReadString(25355), CountryCodes.CountryTurkey));
        countries.Add(new CountryEntry(StringTable.ReadString(67989), CountryCodes.CountryTurkmenistan));
        countries.Add(new CountryEntry(StringTable.ReadString(67994), CountryCodes.CountryTurksAndCaicosIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(67999), CountryCodes.CountryTuvalu));
        countries.Add(new CountryEntry(StringTable.ReadString(68004), CountryCodes.CountryUganda));
        countries.Add(new CountryEntry(StringTable.ReadString(68009), CountryCodes.CountryUkraine));
        countries.Add(new CountryEntry(StringTable.ReadString(68014), CountryCodes.CountryUnitedArabEmirates));
        countries.Add(new CountryEntry(StringTable.ReadString(68019), CountryCodes.CountryUnitedStatesMinorOutlyingIslands));
        countries.Add(new CountryEntry(StringTable.ReadString(68024), CountryCodes.CountryUruguay));
        countries.Add(new CountryEntry(StringTable.ReadString(68029), CountryCodes.CountryUzbekistan));
        countries.Add(new CountryEntry(StringTable.ReadString(68034), CountryCodes.CountryVanuatu));
        countries.Add(new CountryEntry(StringTable.ReadString(68039), CountryCodes.CountryVaticanCityState));
        countries.Add(new CountryEntry(StringTable.ReadString(68044), CountryCodes.CountryVenezuela));
        countries.Add(new CountryEntry(StringTable.ReadString(68049), CountryCodes.CountryVietNam));
        countries.Add(new CountryEntry(StringTable.ReadString(68054), CountryCodes.CountryVirginIslandsBritish));
        countries.Add(new CountryEntry(StringTable.ReadString(68059), CountryCodes.CountryVirginIslandsUs));
        countries.Add(new CountryEntry(StringTable.ReadString(68064), CountryCodes.CountryWallisAndFutuna));
        countries.Add(new CountryEntry(StringTable.ReadString(68069), CountryCodes.CountryWesternSahara));
        countries.Add(new CountryEntry(StringTable.ReadString(68074), CountryCodes.CountryYemen));
        countries.Add(new CountryEntry(StringTable.ReadString(68079), CountryCodes.CountryZambia));
        // The final Add. The constructor makes 247 Add calls in all: the special entry at index 0,
        // the five leading countries and the alphabetical run. It does no duplicate check of its
        // own before adding.
        countries.Add(new CountryEntry(StringTable.ReadString(68084), CountryCodes.CountryZimbabwe));
		}
        /// <summary>
        /// Returns the field itself, not a copy, so every caller receives the same list instance.
        /// An Add made through it changes what GetCodeByName and GetNameByCode scan from then on,
        /// because both iterate this property.
        /// </summary>
        public static ItemList<CountryEntry> Countries
        {
            get { return countries; }
        }

        /// <summary>
        /// Case-insensitive lookup from a name to a code. It walks Countries from index 0 and
        /// returns the CountryCode of the first entry whose CountryName matches. When two entries
        /// have names that compare equal, the earlier one wins and the later one can never be
        /// returned by this method.
        /// </summary>
        public static string GetCodeByName(string name)
        {
            // Null and empty input end here with string.Empty, before any entry is compared. This
            // guard also keeps a null name away from the ToUpper call inside the loop, where
            // calling it on null would throw NullReferenceException.
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            // Linear scan in list order with an early return. A name that matches nothing is
            // compared against every entry before the method falls through to the final return.
            foreach (var country in Countries)
            {
                // Both sides are upper-cased with the current culture's rules before the ordinal
                // == comparison, so case differences are ignored. For example, if an entry's name
                // is "Canada", the inputs "canada" and "CANADA" both become "CANADA" and match.
                // Whitespace is not trimmed, so " Canada" becomes " CANADA" and does not match.
                // The input is upper-cased again for each entry compared.
                if (country.CountryName.ToUpper() == name.ToUpper())
                {
                    // Returns on the first hit without looking further, which is why list order
                    // decides the result when names repeat.
                    return country.CountryCode;
                }
            }
            // Reached only when no entry matched. This is the same string.Empty returned for null
            // or empty input, so the result alone cannot tell a caller which of the two cases
            // happened.
            return string.Empty;
        }
        /// <summary>
        /// Mirror of GetCodeByName with the roles swapped: the same guard, scan order and case
        /// rule, but it compares CountryCode and returns the CountryName of the first matching
        /// entry.
        /// </summary>
        public static string GetNameByCode(string code)
        {
            // Stops null and empty codes before the loop. Like the other lookup, this keeps
            // ToUpper from being called on a null input.
            if (string.IsNullOrEmpty(code))
            {
                return string.Empty;
            }
            // Iterates through the Countries property rather than the field. Both refer to the
            // same list, so entries added through the property are included here too.
            foreach (var country in Countries)
            {
                // Codes are upper-cased with current-culture rules on both sides before comparing.
                // A code whose only difference from an entry's code is letter case still matches;
                // for example, "de" and "DE" both become "DE". Leading or trailing spaces are kept
                // and prevent a match.
                if (country.CountryCode.ToUpper() == code.ToUpper())
                {
                    // The first entry whose code matches supplies the name. If two entries carry
                    // codes that compare equal, only the earlier one's name is ever returned.
                    return country.CountryName;
                }
            }
            // No entry's code matched. Returns string.Empty, the same value as for null or empty
            // input, so callers cannot tell an unknown code from a missing one by the result.
            return string.Empty;
        }
		}
}
