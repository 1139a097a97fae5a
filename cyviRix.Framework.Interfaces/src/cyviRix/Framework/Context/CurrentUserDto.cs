/*
 * Minimal current-user record: the user's Guid and login name.
 */
using System;

namespace cyviRix.Framework.Context
{
    public class CurrentUserDto
    {
        public Guid UserUid { get; set; }
        public string Login { get; set; }
    }
}
