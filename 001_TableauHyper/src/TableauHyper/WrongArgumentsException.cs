/*
 * An argument error whose message always begins with "Wrong arguments. ".
 */
using System;

namespace TableauHyper
{
    public class WrongArgumentsException : Exception
    {
        public WrongArgumentsException(string message) : base("Wrong arguments. " + message) { }
    }
}
