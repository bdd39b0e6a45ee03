/*
 * Orders episodes by Index, ascending. OrderBy is stable and deferred: equal indexes keep their
 * input order, and the sort runs on enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using WelreZa.Core.Model;

namespace WelreZa.Core.Logic
{
    public static class EpisodeLogic
    {
        /// <summary>
        /// 按Index升序(稳定)
        /// </summary>
        public static IEnumerable<Episode> SortAscending(this IEnumerable<Episode> episodes)
        {
            return episodes.OrderBy(e => e.Index);
        }
    }
}
