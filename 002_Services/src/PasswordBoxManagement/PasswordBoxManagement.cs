/*
 * Exposes one fixed GUID as a static read-only field, which can be read without creating an
 * instance of the class.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;
using Daldevel.Utils;
using RestSharp;

namespace App.Connections
{
    public class AddOnIdentifiers
    {
        public AddOnIdentifiers() { }

        public static readonly Guid AddOnGuid = new Guid("0a3a7a43-ed7f-45a2-8827-5079d42a1ec9");
    }
}
