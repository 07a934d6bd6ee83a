/*
 * Bundles the details of a comment change into one mutable object implementing ICommentChangeArgs:
 * the affected comment, the action applied to it and a collector identifier, each kept in a
 * private field behind a plain get/set property.
 */
using System;
using Seldevel.Model;
using Remoting;
using System.Reflection;

namespace Seldevel.Controller
{
    [ConstructClass(ConstructType.Structure)]
    [Obfuscation(ApplyToMembers = true)]
    public class CommentChangedArgs : ICommentChangeArgs
    {
        private IComment fldComment;
        private CommentAction fldAction;
        private string collectorID;

        public IComment Comment
        {
            get
            {
                return this.fldComment;
            }
            set
            {
                this.fldComment = value;
            }
        }

        public CommentAction Action
        {
            get
            {
                return this.fldAction;
            }
            set
            {
                this.fldAction = value;
            }
        }

        public string CollectorID
        {
            get
            {
                return this.collectorID;
            }
            // No validation is done here, so a null or empty identifier is stored and later
            // returned unchanged.
            set
            {
                this.collectorID = value;
            }
        }
    }
}
