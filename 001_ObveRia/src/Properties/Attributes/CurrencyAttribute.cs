/*
 * Defines an attribute that carries no data and takes no arguments.
 */
using System;

namespace ObveRia.Properties.Attributes
{
    public class CurrencyAttribute : Attribute
    {
        public CurrencyAttribute() {
        }
    }
}
