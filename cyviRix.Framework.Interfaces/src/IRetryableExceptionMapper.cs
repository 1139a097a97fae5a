/*
 * Maps one exception to another; HandledException names the type it concerns.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    public interface IRetryableExceptionMapper
    {
        Exception MapException(Exception ex);
        Type HandledException { get; }
    }
}
