namespace Evvevo.POS.Core.Common
{
    /// <summary>
    /// Loyalty Calculation Constants
    /// </summary>
    public static class LoyaltyCalculationConstants
    {
        /// <summary>
        /// Total Amount = totalAmount
        /// </summary>
        public const string TotalAmount = "totalAmount";

        /// <summary>
        /// Type = type
        /// </summary>
        public const string Type = "type";

        /// <summary>
        /// Category Details = categoryDetails
        /// </summary>
        public const string CategoryDetails = "categoryDetails";

        /// <summary>
        /// Item Details = itemDetails
        /// </summary>
        public const string ItemDetails = "itemDetails";

        /// <summary>
        /// Start Amount = startAmount
        /// </summary>
        public const string StartAmount = "startAmount";

        /// <summary>
        /// End Amount = endAmount
        /// </summary>
        public const string EndAmount = "endAmount";

        /// <summary>
        /// For Each Point = forEachPoint
        /// </summary>
        public const string ForEachPoint = "forEachPoint";

        /// <summary>
        /// Previous Level Loyalty Points = PreviousLevelLoyaltyPoints
        /// </summary>
        public const string PreviousLevelLoyaltyPoints = "PreviousLevelLoyaltyPoints";

        /// <summary>
        /// Accumulate Balance Points = accumuateBalancePoints
        /// </summary>
        public const string AccumuateBalancePoints = "accumuateBalancePoints";

        /// <summary>
        /// Points = points
        /// </summary>
        public const string Points = "points";

        /// <summary>
        /// Is Active = isActive
        /// </summary>
        public const string IsActive = "isActive";

        /// <summary>
        /// Loyalty Code = loyaltyCode
        /// </summary>
        public const string LoyaltyCode = "loyaltyCode";

        /// <summary>
        /// Is Point Based = isPointBased
        /// </summary>
        public const string IsPointBased = "isPointBased";
    }
}
