/*
 * Holds one profile's name, score, Guid, dates and control settings; the constructor starts the
 * list empty, so callers can add to it without a null check.
 */
using System;
using System.Collections.Generic;

namespace ProfilesApi
{
    public class ProfileSettings
    {
        public ProfileSettings()
        {
            this.ControlSettings = new List<ControlSetting>();
        }

        public string Name { get; set; }
        public string Score { get; set; }
        public Guid Id { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime CreationDate { get; set; }
        public List<ControlSetting> ControlSettings { get; set; }
    }
}
