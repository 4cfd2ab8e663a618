using Evvevo.POS.Core.Domain.Models;
using System.Collections.Generic;
using System.Linq;
using ThinkSharp.FeatureTouring.Models;

namespace Evvevo.POS.WPF.Shared.Helpers
{
    /// <summary>
    /// Starts the feature tours of the sales screen.
    /// </summary>
    public static class TutorialHelper
    {
        /// <summary>
        /// The tour launched last by LaunchTour.
        /// </summary>
        public static TourRepository TourRepository { get; private set; }

        /// <summary>
        /// Starts the standard tour of the sales screen for the cart type.
        /// </summary>
        public static void LaunchTour(CartType cartType)
        {
            TourRepository = new TourRepository(cartType.ToString(), TourRepository.SalesScreenElements);
            TourRepository.Tour.Start();
        }

        /// <summary>
        /// Starts a tour over the given elements, in that order.
        /// </summary>
        public static void LaunchCustomTour(List<string> elementIds)
        {
            if (elementIds == null || elementIds.Count == 0)
            {
                return;
            }
            new TourRepository("Custom", elementIds).Tour.Start();
        }
    }

    /// <summary>
    /// A tour and its steps, one per element ID (the x:Name of the element in the view).
    /// </summary>
    public class TourRepository
    {
        /// <summary>
        /// The elements of the sales screen that the standard tour passes, in order.
        /// </summary>
        public static readonly IReadOnlyList<string> SalesScreenElements = new[] { "ItemSearch", "selectCustomerButton", "SalesCart", "BillView" };

        public TourRepository(string name, IEnumerable<string> elementIds)
        {
            Tour = new Tour
            {
                Name = name,
                Steps = elementIds.Select(id => new Step(id, id, null)).ToArray()
            };
        }

        public Tour Tour { get; }
    }
}
