/*
 * Exception signalling that the application is shutting down; only code in this assembly can
 * create it.
 */
using System;

namespace CoreLib
{
    public class ApplicationShutdownException :Exception
    {
        internal ApplicationShutdownException()
            : base("The application is shutting down.")
        {
        }
    }
}
