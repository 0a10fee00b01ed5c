/*
 * Holds a user's ID and a string-keyed table of integer counts.
 */
using System.Collections.Generic;

namespace TELVILIO

{
    public class UserCollective
    {
        public string UserID;
        public Dictionary<string, int> CollNews;

        public UserCollective()
        {

        }
    }
}
