/*
 * Supplies a read-only Guid Token that identifies the implementing object for messaging.
 */
using System;

namespace GALNOTIA.ViewModelInterfaces
{
    public interface IMessageTokenProvider
    {
        Guid Token { get; }
    }
}
