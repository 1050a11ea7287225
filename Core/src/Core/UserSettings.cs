/*
 * Holds a user identifier and two boolean flags, without behavior.
 */
using System;

namespace Core
{
    public class UserSettings
    {
        public String user_id;
        public bool ShowSetup;
        public bool ShowTips;
    }
}
