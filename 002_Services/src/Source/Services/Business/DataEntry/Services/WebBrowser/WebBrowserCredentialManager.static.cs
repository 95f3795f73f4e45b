/*
 * Fills the class's two static catalogs once, from the static constructor at the bottom. It first
 * adds the built-in data entry descriptors, then the built-in web login templates, and then sorts
 * the templates by name. Each category method calls AddWebLogin once per template, and AddWebLogin
 * wraps its arguments in a LoginTemplate and appends it to m_listWebLogin. Every text and HTML
 * field value is read from StringTable by numeric id, and every image comes from ImageLoader, all
 * eagerly when the class is initialized. Because the static constructor runs before any static
 * member is first used, ConnectionTypeDescriptors, LoginTemplates, FindConnectionTypeDescriptor
 * and RegisterAddOn always see these built-ins already in place, and descriptors from
 * RegisterAddOn are appended after them.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    /// <summary>
    /// Registry of the data entry descriptors and the built-in web login templates
    /// </summary>
    internal static partial class ConnectionRegistry
    {
        #region Built-in Web login

        /// <summary>
        /// Banking and credit card web logins
        /// </summary>
        private static void AddWebLoginBanking()
        {
            // Arguments go in this order: name, display name, URL, template group, image, then the
            // HTML user name, password and submit field names or IDs. This entry passes null for
            // the password field but a value for the submit field, and AddWebLogin stores each of
            // them exactly as given.
            AddWebLogin(StringTable.ReadString(45730), StringTable.ReadString(45761), StringTable.ReadString(45788), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.BankofAmericaLarge), StringTable.ReadString(45913), null, StringTable.ReadString(45930));
            // Here the submit field is string.Empty rather than null. AddWebLogin does not
            // normalize its arguments, so this template keeps an empty string where the entry
            // above keeps null.
            AddWebLogin(StringTable.ReadString(45957), StringTable.ReadString(45986), StringTable.ReadString(46013), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.BarclaysLarge), StringTable.ReadString(46140), null, string.Empty);
            // Name and display name read the same string id, so both hold the same text. In
            // entries where the two ids differ, the shown text can differ from the Name that the
            // sort uses.
            AddWebLogin(StringTable.ReadString(46153), StringTable.ReadString(46153), StringTable.ReadString(46164), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.ChaseLarge), StringTable.ReadString(46209), StringTable.ReadString(46226), string.Empty);
            AddWebLogin(StringTable.ReadString(46251), StringTable.ReadString(46251), StringTable.ReadString(46260), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.CIBCLarge), StringTable.ReadString(46398), StringTable.ReadString(46425), StringTable.ReadString(46448));
            AddWebLogin(StringTable.ReadString(46473), StringTable.ReadString(46473), StringTable.ReadString(46492), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.CitigroupLarge), StringTable.ReadString(46593), StringTable.ReadString(46610), StringTable.ReadString(46617));
            // Only the submit field is null here, while both the user name and password fields get
            // values.
            AddWebLogin(StringTable.ReadString(46640), StringTable.ReadString(46667), StringTable.ReadString(46692), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.GoldmanSachsLarge), StringTable.ReadString(46763), StringTable.ReadString(46774), null);
            // All three HTML fields are null, so this template carries only its name, display
            // name, URL, group and image.
            AddWebLogin(StringTable.ReadString(46789), StringTable.ReadString(46789), StringTable.ReadString(46798), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.HSBCLarge), null, null, null);
            AddWebLogin(StringTable.ReadString(47014), StringTable.ReadString(47014), StringTable.ReadString(47021), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.INGLarge), StringTable.ReadString(47211), null, StringTable.ReadString(47218));
            AddWebLogin(StringTable.ReadString(47229), StringTable.ReadString(47229), StringTable.ReadString(47244), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.MetlifeLarge), null, null, null);
            // Reads three separate ids for the user name, password and submit fields, so no other
            // template's field values change this one.
            AddWebLogin(StringTable.ReadString(47363), StringTable.ReadString(47392), StringTable.ReadString(47419), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.MorganStanleyLarge), StringTable.ReadString(47500), StringTable.ReadString(47523), StringTable.ReadString(47546));
            AddWebLogin(StringTable.ReadString(47563), StringTable.ReadString(47563), StringTable.ReadString(47576), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.PaypalLarge), StringTable.ReadString(47621), StringTable.ReadString(47644), StringTable.ReadString(47673));
            AddWebLogin(StringTable.ReadString(47690), StringTable.ReadString(47711), StringTable.ReadString(47730), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.RoyalBankLarge), StringTable.ReadString(47962), StringTable.ReadString(47967), string.Empty);
            AddWebLogin(StringTable.ReadString(47972), StringTable.ReadString(47987), StringTable.ReadString(48000), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.TDBankLarge), StringTable.ReadString(48117), StringTable.ReadString(48150), StringTable.ReadString(48185));
            // The 14 banking entries stay in this call order only until the static constructor
            // sorts the whole list by Name, so their position here does not decide their order in
            // LoginTemplates.
            AddWebLogin(StringTable.ReadString(48208), StringTable.ReadString(48231), StringTable.ReadString(48252), DataEntryTemplateGroup.BankingCreditCard, ImageLoader.LoadImage(ImageKeys.WellsFargoLarge), StringTable.ReadString(48307), StringTable.ReadString(48320), StringTable.ReadString(48337));
        }

        /// <summary>
        /// Network and business web logins
        /// </summary>
        private static void AddWebLoginNetwork()
        {
            // The three HTML field ids used here reappear in later mail, entertainment and social
            // network entries. Changing one of those table strings changes the field names of
            // every template that reads it.
            AddWebLogin(StringTable.ReadString(48352), StringTable.ReadString(48352), StringTable.ReadString(48367), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.AdsenseLarge), StringTable.ReadString(48797), StringTable.ReadString(48808), StringTable.ReadString(48821));
            // Password id 48320 is shared by many templates across groups, and user name id 48928
            // reappears in several other entries too.
            AddWebLogin(StringTable.ReadString(48834), StringTable.ReadString(48834), StringTable.ReadString(48843), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.DellLarge), StringTable.ReadString(48928), StringTable.ReadString(48320), string.Empty);
            AddWebLogin(StringTable.ReadString(48939), StringTable.ReadString(48939), StringTable.ReadString(48954), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.GoDaddyLarge), StringTable.ReadString(49204), StringTable.ReadString(49279), StringTable.ReadString(49354));
            AddWebLogin(StringTable.ReadString(49431), StringTable.ReadString(49431), StringTable.ReadString(49450), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.GoogleAppsLarge), StringTable.ReadString(49499), StringTable.ReadString(49516), string.Empty);
            AddWebLogin(StringTable.ReadString(49533), StringTable.ReadString(49533), StringTable.ReadString(49548), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.SessionLogMeInLarge), StringTable.ReadString(48928), StringTable.ReadString(48320), StringTable.ReadString(49621));
            // The same three HTML field ids are used again by the next entry and by later mail and
            // social network entries.
            AddWebLogin(StringTable.ReadString(49638), StringTable.ReadString(49667), StringTable.ReadString(49676), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.AdsenseLarge), StringTable.ReadString(50088), StringTable.ReadString(50099), StringTable.ReadString(50110));
            AddWebLogin(StringTable.ReadString(50133), StringTable.ReadString(50174), StringTable.ReadString(50193), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.Office365Large), StringTable.ReadString(50088), StringTable.ReadString(50099), StringTable.ReadString(50110));
            // Submit id 46763 here is read as the user name id by other entries in this file, so
            // one table string can fill different field roles in different templates.
            AddWebLogin(StringTable.ReadString(50244), StringTable.ReadString(50289), StringTable.ReadString(50302), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.RegnowLarge), StringTable.ReadString(50397), StringTable.ReadString(48320), StringTable.ReadString(46763));
            AddWebLogin(StringTable.ReadString(50412), StringTable.ReadString(50412), StringTable.ReadString(50433), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.SalesforceLarge), StringTable.ReadString(46593), StringTable.ReadString(48320), StringTable.ReadString(50492));
            AddWebLogin(StringTable.ReadString(50503), StringTable.ReadString(50550), StringTable.ReadString(50565), DataEntryTemplateGroup.Network, ImageLoader.LoadImage(ImageKeys.ShareitLarge), StringTable.ReadString(50646), StringTable.ReadString(50685), StringTable.ReadString(50716));
        }

        /// <summary>
        /// Mail and news web logins
        /// </summary>
        private static void AddWebLoginMailNews()
        {
            // The mail and news group holds four templates. Like every call in this file, it
            // passes all eight arguments, so the optional null default for the submit field is
            // never used here.
            AddWebLogin(StringTable.ReadString(50749), StringTable.ReadString(50792), StringTable.ReadString(50799), DataEntryTemplateGroup.MailNews, ImageLoader.LoadImage(ImageKeys.AolLarge), StringTable.ReadString(50860), StringTable.ReadString(50873), StringTable.ReadString(50886));
            AddWebLogin(StringTable.ReadString(50903), StringTable.ReadString(50942), StringTable.ReadString(50953), DataEntryTemplateGroup.MailNews, ImageLoader.LoadImage(ImageKeys.GMailLarge), StringTable.ReadString(48797), StringTable.ReadString(48808), StringTable.ReadString(48821));
            AddWebLogin(StringTable.ReadString(50996), StringTable.ReadString(51055), StringTable.ReadString(51072), DataEntryTemplateGroup.MailNews, ImageLoader.LoadImage(ImageKeys.LiveMailLarge), StringTable.ReadString(50088), StringTable.ReadString(50099), StringTable.ReadString(50110));
            // Its password and submit ids are shared with the first entertainment entry.
            AddWebLogin(StringTable.ReadString(51119), StringTable.ReadString(51140), StringTable.ReadString(51159), DataEntryTemplateGroup.MailNews, ImageLoader.LoadImage(ImageKeys.YahooLarge), StringTable.ReadString(46593), StringTable.ReadString(51234), StringTable.ReadString(51247));
        }

        /// <summary>
        /// Entertainment web logins
        /// </summary>
        private static void AddWebLoginEntertainment()
        {
            // The group value given here is stored on the template for its consumers. The sort in
            // the static constructor ignores it and orders by Name alone, so templates of
            // different groups end up interleaved.
            AddWebLogin(StringTable.ReadString(51258), StringTable.ReadString(51258), StringTable.ReadString(51271), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.FlickrLarge), StringTable.ReadString(46593), StringTable.ReadString(51234), StringTable.ReadString(51247));
            AddWebLogin(StringTable.ReadString(51330), StringTable.ReadString(51330), StringTable.ReadString(51353), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.DailyMotionLarge), StringTable.ReadString(51418), StringTable.ReadString(51457), StringTable.ReadString(51496));
            AddWebLogin(StringTable.ReadString(51555), StringTable.ReadString(51555), StringTable.ReadString(51570), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.DropBoxLarge), StringTable.ReadString(47621), StringTable.ReadString(47644), StringTable.ReadString(51627));
            AddWebLogin(StringTable.ReadString(51658), StringTable.ReadString(51658), StringTable.ReadString(51675), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.EvernoteLarge), StringTable.ReadString(46593), StringTable.ReadString(48320), StringTable.ReadString(46763));
            AddWebLogin(StringTable.ReadString(51800), StringTable.ReadString(51800), StringTable.ReadString(51813), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.ItuneLarge), StringTable.ReadString(51878), StringTable.ReadString(51901), StringTable.ReadString(51932));
            AddWebLogin(StringTable.ReadString(51953), StringTable.ReadString(51953), StringTable.ReadString(51968), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.LastFmLarge), StringTable.ReadString(46593), StringTable.ReadString(48320), StringTable.ReadString(46763));
            AddWebLogin(StringTable.ReadString(52019), StringTable.ReadString(52019), StringTable.ReadString(52034), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.NetflixLarge), StringTable.ReadString(48928), StringTable.ReadString(48320), StringTable.ReadString(52099));
            AddWebLogin(StringTable.ReadString(52136), StringTable.ReadString(52136), StringTable.ReadString(52151), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.PandoraLarge), StringTable.ReadString(52230), StringTable.ReadString(47644), string.Empty);
            AddWebLogin(StringTable.ReadString(52259), StringTable.ReadString(52292), StringTable.ReadString(52307), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.PicasaLarge), StringTable.ReadString(48797), StringTable.ReadString(48808), StringTable.ReadString(48821));
            // The submit field is string.Empty, not null, in this last entertainment entry.
            AddWebLogin(StringTable.ReadString(52364), StringTable.ReadString(52364), StringTable.ReadString(52375), DataEntryTemplateGroup.Entertainment, ImageLoader.LoadImage(ImageKeys.VimeoLarge), StringTable.ReadString(52422), StringTable.ReadString(52435), string.Empty);
        }

        /// <summary>
        /// Social network web logins
        /// </summary>
        private static void AddWebLoginSocialNetwork()
        {
            // Starts the social network group, the largest here with 17 templates. Several of its
            // entries pass string.Empty for the submit field.
            AddWebLogin(StringTable.ReadString(52448), StringTable.ReadString(52473), StringTable.ReadString(52486), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.ICloudLarge), StringTable.ReadString(52533), StringTable.ReadString(52546), string.Empty);
            AddWebLogin(StringTable.ReadString(52559), StringTable.ReadString(52559), StringTable.ReadString(52574), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.BloggerLarge), StringTable.ReadString(48797), StringTable.ReadString(48808), StringTable.ReadString(48821));
            AddWebLogin(StringTable.ReadString(52900), StringTable.ReadString(52900), StringTable.ReadString(52921), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.CraigslistLarge), StringTable.ReadString(52986), StringTable.ReadString(53019), string.Empty);
            AddWebLogin(StringTable.ReadString(53024), StringTable.ReadString(53024), StringTable.ReadString(53033), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.DiggLarge), StringTable.ReadString(53076), StringTable.ReadString(53099), StringTable.ReadString(53128));
            AddWebLogin(StringTable.ReadString(53141), StringTable.ReadString(53141), StringTable.ReadString(53160), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.DeliciousLarge), StringTable.ReadString(53215), StringTable.ReadString(48320), string.Empty);
            AddWebLogin(StringTable.ReadString(53236), StringTable.ReadString(53236), StringTable.ReadString(53253), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.FacebookLarge), StringTable.ReadString(48928), StringTable.ReadString(53302), StringTable.ReadString(53311));
            AddWebLogin(StringTable.ReadString(53328), StringTable.ReadString(53328), StringTable.ReadString(53337), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.ImdbLarge), StringTable.ReadString(46763), StringTable.ReadString(48320), string.Empty);
            AddWebLogin(StringTable.ReadString(53424), StringTable.ReadString(53424), StringTable.ReadString(53441), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.LinkedInLarge), StringTable.ReadString(53490), StringTable.ReadString(53525), StringTable.ReadString(53570));
            AddWebLogin(StringTable.ReadString(53583), StringTable.ReadString(53612), StringTable.ReadString(53621), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.LiveLarge), StringTable.ReadString(50088), StringTable.ReadString(50099), StringTable.ReadString(50110));
            AddWebLogin(StringTable.ReadString(53666), StringTable.ReadString(53666), StringTable.ReadString(53681), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.MySpaceLarge), StringTable.ReadString(53748), StringTable.ReadString(53779), StringTable.ReadString(53816));
            AddWebLogin(StringTable.ReadString(53833), StringTable.ReadString(53833), StringTable.ReadString(53844), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.OrkutLarge), StringTable.ReadString(48797), StringTable.ReadString(48808), StringTable.ReadString(48821));
            AddWebLogin(StringTable.ReadString(54260), StringTable.ReadString(54260), StringTable.ReadString(54273), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.RedditLarge), StringTable.ReadString(54326), StringTable.ReadString(54347), string.Empty);
            AddWebLogin(StringTable.ReadString(54372), StringTable.ReadString(54372), StringTable.ReadString(54383), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.SkypeLarge), StringTable.ReadString(54432), StringTable.ReadString(54451), StringTable.ReadString(54478));
            AddWebLogin(StringTable.ReadString(54517), StringTable.ReadString(54517), StringTable.ReadString(54528), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.SteamLarge), StringTable.ReadString(54631), StringTable.ReadString(54660), string.Empty);
            AddWebLogin(StringTable.ReadString(54689), StringTable.ReadString(54689), StringTable.ReadString(54712), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.StumbleUponLarge), StringTable.ReadString(54779), StringTable.ReadString(53302), StringTable.ReadString(46763));
            AddWebLogin(StringTable.ReadString(54788), StringTable.ReadString(54788), StringTable.ReadString(54801), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.TumblrLarge), StringTable.ReadString(47621), StringTable.ReadString(47644), string.Empty);
            // Submit id 49621 is also used by an entry in the network group, so both templates
            // read the same value.
            AddWebLogin(StringTable.ReadString(54858), StringTable.ReadString(54858), StringTable.ReadString(54873), DataEntryTemplateGroup.SocialNetwork, ImageLoader.LoadImage(ImageKeys.TwitterLarge), StringTable.ReadString(54924), StringTable.ReadString(54977), StringTable.ReadString(49621));
        }

        /// <summary>
        /// Shopping web logins
        /// </summary>
        private static void AddWebLoginShopping()
        {
            // Starts the shopping group of three templates.
            AddWebLogin(StringTable.ReadString(55012), StringTable.ReadString(55012), StringTable.ReadString(55025), DataEntryTemplateGroup.Shopping, ImageLoader.LoadImage(ImageKeys.AmazonLarge), StringTable.ReadString(56053), StringTable.ReadString(56070), StringTable.ReadString(56093));
            // All three HTML fields are null, like the other two such entries earlier in this
            // file.
            AddWebLogin(StringTable.ReadString(56118), StringTable.ReadString(56118), StringTable.ReadString(56141), DataEntryTemplateGroup.Shopping, ImageLoader.LoadImage(ImageKeys.AppleLarge), null, null, null);
            // User name id 48307 is also used by the last banking entry.
            AddWebLogin(StringTable.ReadString(56188), StringTable.ReadString(56188), StringTable.ReadString(56197), DataEntryTemplateGroup.Shopping, ImageLoader.LoadImage(ImageKeys.EbayLarge), StringTable.ReadString(48307), StringTable.ReadString(53302), StringTable.ReadString(56357));
        }

        /// <summary>
        /// Adds all the built-in web logins
        /// </summary>
        private static void AddBuiltInWebLogins()
        {
            // The call order fixes the list order only until the sort in the static constructor.
            // List.Sort is not stable, so templates with equal names may end up in any relative
            // order.
            AddWebLoginBanking();
            AddWebLoginNetwork();
            AddWebLoginMailNews();
            AddWebLoginEntertainment();
            AddWebLoginSocialNetwork();
            // Shopping is added last. After this the list holds 58 templates, and the static
            // constructor sorts them next.
            AddWebLoginShopping();
        }

        /// <summary>
        /// Built-in web login method wrapper
        /// </summary>
        /// <param name="name">Web login name</param>
        /// <param name="displayName">Web login display name</param>
        /// <param name="url">Web login url</param>
        /// <param name="templateGroup">Web login template group</param>
        /// <param name="image">Web login image</param>
        /// <param name="htmlUserNameOrID">HTML user name or ID</param>
        /// <param name="htmlPasswordNameOrID">HTML password name or ID</param>
        /// <param name="htmlSubmitNameOrID">HTML submit name or ID</param>
        private static void AddWebLogin(
            string name,
            string displayName,
            string url,
            DataEntryTemplateGroup templateGroup,
            ImageResource image,
            string htmlUserNameOrID,
            string htmlPasswordNameOrID,
            string htmlSubmitNameOrID = null
            )
        {
            // Only the five identifying values go through the constructor. The three HTML field
            // values are set afterwards as properties.
            LoginTemplate webLoginInfo = new LoginTemplate(name, displayName, url, templateGroup, image);

            // Values are assigned as given, with no trimming and no null-to-empty conversion, so
            // null and string.Empty stay distinct on the template.
            webLoginInfo.HtmlUserNameOrID = htmlUserNameOrID;
            webLoginInfo.HtmlPasswordNameOrID = htmlPasswordNameOrID;
            webLoginInfo.HtmlSubmitNameOrID = htmlSubmitNameOrID;

            // Appended with no duplicate check. Two calls with the same name add two templates,
            // and LoginTemplates returns both.
            m_listWebLogin.Add(webLoginInfo);
        }

        #endregion

        #region Descriptor

        /// <summary>
        /// Adds the built in data entry descriptor
        /// </summary>
        private static void AddBuiltInDataEntryDescriptor()
        {
            // Descriptor order matters. FindConnectionTypeDescriptor returns the first descriptor
            // whose type and upper-cased description match, and GetClipboardActions collects
            // actions in this same order. These built-ins therefore come before any later
            // RegisterAddOn entry with the same type and description.
            m_listDataEntryDescriptor.Add(new LoginPageUrlDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new DomainSuffixDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new GenericCredentialDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new ActiveDirectoryDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new HttpBasicAccessDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new ChangeMasterPasswordDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new AppleAppIDDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new RemoteConnectionDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new FormFillDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new WindowsVaultFormFillDataEntryDescriptor());
            m_listDataEntryDescriptor.Add(new CommandLineAppDataEntryDescriptor());
            // The twelfth and last built-in descriptor. RegisterAddOn appends add-on descriptors
            // after it.
            m_listDataEntryDescriptor.Add(new InfoOnlyDataEntryDescriptor());
        }

        #endregion

        #region Helper method

        /// <summary>
        /// Sort method
        /// </summary>
        /// <param name="x">First operand</param>
        /// <param name="y">Second operand</param>
        /// <returns>Comparison result</returns>
        private static int CompareWebLoginInfoFunctionName(LoginTemplate x, LoginTemplate y)
        {
            // Ordinal comparison works on UTF-16 code units, so it is case sensitive and culture
            // independent. For example, "Zeta" sorts before "alpha" because 'Z' is 90 and 'a' is
            // 97. A null Name sorts before any non-null name.
            return string.CompareOrdinal(x.Name, y.Name);
        }

        #endregion

        /// <summary>
        /// Static constructor
        /// </summary>
        static ConnectionRegistry()
        {
            // Static field initializers run before this body, so both lists already exist here.
            // Descriptors are added before web logins, though neither step reads the other's list.
            AddBuiltInDataEntryDescriptor();

            // Every template's strings and image are loaded here, at the class's first use, not
            // when LoginTemplates is read. The next line sorts the list in place, and
            // LoginTemplates then returns array copies in that sorted order.
            AddBuiltInWebLogins();

            // Sort by name
            m_listWebLogin.Sort(CompareWebLoginInfoFunctionName);
        }
    }
}
