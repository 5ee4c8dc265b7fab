/*
 * Defines an attribute that stores one name string, set only through its constructor.
 */
using System;

namespace ObveRia.Properties.Attributes
{
    public class DisplayAttribute : Attribute
    {
        public string Name { get; private set; }
        public DisplayAttribute(string name)
        {
            this.Name = name;
        }
    }
}
