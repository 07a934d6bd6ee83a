/*
 * Holds a host's numeric ID and whether that host has an alert, as a mutable object implementing
 * IHostHasAlertChangedArgs whose properties only read and write their backing fields.
 */
using System;
using Remoting;
using System.Reflection;

namespace Seldevel.Controller
{
    [ConstructClass(ConstructType.Structure)]
    [Obfuscation(ApplyToMembers = true)]
    public class HostHasAlertChangedArgs : IHostHasAlertChangedArgs
    {
        /// <summary>
        /// Nothing assigns these at construction, so they stay 0 and false until set.
        /// </summary>
        private Int32 fldHostID;
        private Boolean fldHasAlert;

        public Int32 HostID
        {
            get
            {
                return this.fldHostID;
            }
            set
            {
                this.fldHostID = value;
            }
        }

        public Boolean HasAlert
        {
            get
            {
                return this.fldHasAlert;
            }
            set
            {
                this.fldHasAlert = value;
            }
        }
    }
}
