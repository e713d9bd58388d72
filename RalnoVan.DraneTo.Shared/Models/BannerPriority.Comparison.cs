/*
 * Builds banner priorities, either empty or from a number, and orders them by that number.
 */
namespace RalnoVan.DraneTo.Shared.Models
{
    public partial class BannerPriority
    {
        public BannerPriority()
        {
        }

        public BannerPriority(int priority)
        {
            ItsPriority = priority;
        }

        /// <summary>
        /// Orders banners by their priority
        /// </summary>
        public int CompareTo(BannerPriority other)
        {
            // A null other ranks below any priority, so the result is 1 in that case.
            return other == null ? 1 : ItsPriority.CompareTo(other.ItsPriority);
        }
    }
}
