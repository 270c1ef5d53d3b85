/*
 * A mutable Collection of Link items that can start empty or be filled from a sequence, which is
 * how LinkMapper builds it from the links DTO.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalriZo.Common;

namespace TalriZo.Links
{
    public class LinkCollection : Collection<Link>
    {
        public LinkCollection()
        {
        }

        public LinkCollection(IEnumerable<Link> links)
        {
            this.AddRange(links);
        }
    }
}
