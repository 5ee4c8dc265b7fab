/*
 * Holds a customer's password rule flags and expiry day count as plain properties. No check or
 * enforcement happens here.
 */
using System;

namespace ObveRia.Models.Local
{
    class PasswordPolicy
    {
        public bool upppercase { get; set; }
        public bool lowercase { get; set; }
        public bool numericvalue { get; set; }
        public bool specialcharacter { get; set; }
        public bool passwordexpire { get; set; }
        public int expiredays { get; set; }
        public int CustomerID { get; set; }
        public DateTime LastModifiedDate { get; set; }
    }
}
