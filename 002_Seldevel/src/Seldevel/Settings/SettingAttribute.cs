using System;
using Seldevel.Common;

namespace Seldevel.Settings
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SettingAttribute : Attribute
    {
        public SettingAttribute(string name, ProductOS productOS, bool sensitive) { }
    }
}
