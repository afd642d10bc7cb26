/*
 * Implementers add PhysicalContact entries to a given list from an index.
 */
using System.Collections.Generic;

namespace VisimBox.Physics
{
    public interface IContactGenerator
    {
        int AddContact(List<PhysicalContact> List, int index);
    }
}
