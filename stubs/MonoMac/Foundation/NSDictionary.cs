// Stand-in for MonoMac's Foundation.NSDictionary: macOS Cocoa is the host and is not rebuilt.
// It holds its entries; FromFile reads an XML property list.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using MonoMac.ObjCRuntime;

namespace MonoMac.Foundation
{
	public class NSDictionary : NSObject
	{
		readonly Dictionary<NSObject, NSObject> entries = new Dictionary<NSObject, NSObject>();

		public NSDictionary()
		{
		}

		/// <summary>Wraps the dictionary known under <paramref name="handle"/> (empty when the handle names no dictionary).</summary>
		public NSDictionary(IntPtr handle)
			: base(handle)
		{
			NSDictionary known = Runtime.GetNSObject(handle) as NSDictionary;
			if (known != null)
			{
				foreach (KeyValuePair<NSObject, NSObject> entry in known.entries)
				{
					entries[entry.Key] = entry.Value;
				}
			}
		}

		public static NSDictionary FromObjectAndKey(NSObject obj, NSObject key)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			if (key == null)
			{
				throw new ArgumentNullException("key");
			}

			NSDictionary dictionary = new NSDictionary();
			dictionary.entries[key] = obj;
			return dictionary;
		}

		/// <summary>Reads a property list file whose root is a dictionary; null when the file is missing or is not such a list.</summary>
		public static NSDictionary FromFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}

			try
			{
				XDocument document;
				XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
				using (XmlReader reader = XmlReader.Create(path, settings))
				{
					document = XDocument.Load(reader);
				}

				XElement root = document.Root;
				if (root == null || root.Name.LocalName != "plist")
				{
					return null;
				}

				return ReadValue(root.Elements().FirstOrDefault()) as NSDictionary;
			}
			catch (XmlException)
			{
				return null;
			}
			catch (FormatException)
			{
				return null;
			}
			catch (ArgumentException)
			{
				return null;
			}
			catch (OverflowException)
			{
				return null;
			}
			catch (IOException)
			{
				return null;
			}
			catch (UnauthorizedAccessException)
			{
				return null;
			}
		}

		public NSObject ObjectForKey(NSObject key)
		{
			NSObject value;
			if (key != null && entries.TryGetValue(key, out value))
			{
				return value;
			}

			return null;
		}

		public int Count
		{
			get { return entries.Count; }
		}

		public bool ContainsKey(NSObject key)
		{
			return key != null && entries.ContainsKey(key);
		}

		public NSObject ValueForKey(NSString key)
		{
			return ObjectForKey(key);
		}

		public bool TryGetValue(NSObject key, out NSObject value)
		{
			value = null;
			return key != null && entries.TryGetValue(key, out value);
		}

		static NSObject ReadValue(XElement element)
		{
			if (element == null)
			{
				return null;
			}

			switch (element.Name.LocalName)
			{
				case "dict":
					NSDictionary dictionary = new NSDictionary();
					NSString key = null;
					foreach (XElement child in element.Elements())
					{
						if (child.Name.LocalName == "key")
						{
							key = new NSString(child.Value);
						}
						else if (key != null)
						{
							dictionary.entries[key] = ReadValue(child);
							key = null;
						}
					}

					return dictionary;
				case "array":
					return new NSArray(element.Elements().Select(ReadValue));
				case "string":
					return new NSString(element.Value);
				case "integer":
					return new NSNumber(long.Parse(element.Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture));
				case "real":
					return new NSNumber(double.Parse(element.Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture));
				case "true":
					return new NSNumber(true);
				case "false":
					return new NSNumber(false);
				case "data":
					return new NSData(element.Value, NSDataBase64DecodingOptions.IgnoreUnknownCharacters);
				case "date":
					return new NSDate(DateTime.Parse(element.Value.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
				default:
					throw new FormatException("Unknown property list element: " + element.Name.LocalName);
			}
		}
	}
}
