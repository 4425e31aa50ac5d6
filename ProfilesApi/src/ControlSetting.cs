/*
 * One control's stored value, formatted text and units, its read-only and enabled flags, and the
 * Guid of the profile it belongs to.
 */
using System;

namespace ProfilesApi
{
    public struct ControlSetting
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string DisplayValue { get; set; }
        public string Units { get; set; }
        public bool ReadOnly { get; set; }
        public bool Enabled { get; set; }
        public Guid ProfileId { get; set; }
    }
}
