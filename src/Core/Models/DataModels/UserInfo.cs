using System;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// Used  for user information 
    /// </summary>
    public class UserInfo
    {
        public int UserId { set; get; }
        /// <summary>
        /// This is nullable, so callers must allow for no token.
        /// </summary>
        public Guid? ActivationToken { get; set; }
        public string Instance { get; set; }
    }
}
