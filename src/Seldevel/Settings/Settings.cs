/*
 * Client-side settings types: a property attribute that takes a name, a product OS and a
 * sensitivity flag without storing them, and the hub client settings.
 */
using System;
using System.Collections.Generic;
using Seldevel.Common;
using Seldevel.Model;

namespace Seldevel.Settings
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SettingAttribute : Attribute
    {
        public SettingAttribute(string name, ProductOS productOS, bool sensitive) { }
    }

    public class MagHubClientSettings
    {
        /// <summary>
        /// Starts empty, so a newly created settings object never has a null list.
        /// </summary>
        public List<ClientSentinelInfo> SentinelInfos { get; set; } = new List<ClientSentinelInfo>();
        public string ConfigUrl { get; set; }
    }
}
