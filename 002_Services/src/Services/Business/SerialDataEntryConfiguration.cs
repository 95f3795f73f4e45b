/*
 * Holds serial-number registration data and converts it to and from XML with one XmlSerializer,
 * built on first use and shared by FromXml and ToXml. Every string starts empty, and Serial passes
 * each assigned value through NormalizeLineBreaks so that stored serials use one separator form.
 * FromXml turns a null or empty string into a default instance and parses anything else with DTDs
 * prohibited and no resolver.
 */
using App.Connections;
using Daldevel.Utils;
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    [Serializable]
    public class SerialDataEntryConfiguration
    {
        private static XmlSerializer serializer;
        private string serial;

        public SerialDataEntryConfiguration()
        {
            Serial = string.Empty;
            RegistrationName = string.Empty;
            Software = string.Empty;
            Version = string.Empty;
        }

        public string FirstSerial
        {
            get
            {
                return StringUtils.FirstLine(Serial);
            }
        }

        public string RegistrationName
        {
            get;
            set;
        }

        /// <summary>
        /// XmlSerializer leaves out a property whose value equals its DefaultValue, so an empty
        /// Serial, Software or Version is not written, and reading it back keeps the constructor's
        /// empty string. RegistrationName has no such attribute and is written even when it is
        /// empty.
        /// </summary>
        [DefaultValue("")]
        public string Serial
        {
            get
            {
                return serial;
            }
            set
            {
                serial = NormalizeLineBreaks(value);
            }
        }

        [DefaultValue("")]
        public string Software
        {
            get;
            set;
        }

        [DefaultValue("")]
        public string Version
        {
            get;
            set;
        }

        private static XmlSerializer Serializer
        {
            get
            {
                if (serializer == null)
                {
                    serializer = new XmlSerializer(typeof(SerialDataEntryConfiguration));
                }
                return serializer;
            }
        }

        public static SerialDataEntryConfiguration FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new SerialDataEntryConfiguration();
            }

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                return (SerialDataEntryConfiguration)Serializer.Deserialize(reader);
            }
        }

        public string ToXml()
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, this);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Leaves the value unchanged when it is null or empty, when it already contains the
        /// StringTable 9477 text anywhere, or when it holds neither the 77663 nor the 77660 text.
        /// Otherwise, the chained replacements turn every 77663 and 77660 occurrence into the 9477
        /// text.
        /// </summary>
        private static string NormalizeLineBreaks(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (value.Contains(StringTable.Get(9477)))
            {
                return value;
            }

            if (value.IndexOf(StringTable.Get(77663)) < 0 && value.IndexOf(StringTable.Get(77660)) < 0)
            {
                return value;
            }

            return value.Replace(StringTable.Get(9477), StringTable.Get(77660))
                .Replace(StringTable.Get(77663), StringTable.Get(77660))
                .Replace(StringTable.Get(77660), StringTable.Get(9477));
        }
    }
}
