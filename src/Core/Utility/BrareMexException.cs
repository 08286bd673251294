using System;
using DraveTo.Core.Infras;

namespace DraveTo.Core.Utility
{
    /// <summary>
    /// An error the app shows to the user: the text comes from Messages by its code
    /// </summary>
    public class BrareMexException : Exception
    {
        public int Code { get; }

        public BrareMexException(int code) : base(Messages.GetMessage(code))
        {
            Code = code;
        }

        /// <summary>
        /// Takes any enum member, such as BrareMexResonseCode.NULLRESPONSE, by its numeric value.
        /// </summary>
        public BrareMexException(Enum code) : this(Convert.ToInt32(code))
        {
        }
    }
}
