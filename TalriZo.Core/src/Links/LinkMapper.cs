using System;
using System.Linq;
using TalriZo.Links.Dto;

namespace TalriZo.Links
{
    public static class LinkMapper
    {
        /// <summary>
        /// A null link array or an incomplete link throws, so the caller falls back to its
        /// default.
        /// </summary>
        public static LinkCollection Map(LinksRootDto dto)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));

            return new LinkCollection(dto.Links.Select(Map));
        }

        public static Link Map(LinkDto dto)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));

            return new Link(dto.Title, dto.Subtitle, dto.Url);
        }
    }
}
