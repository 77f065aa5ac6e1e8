/*
 * Keeps the destination table names as constants, so each bulk copy refers to one spelling.
 */
namespace LogicTier.Models
{
    /// <summary>Names of the tables the pages bulk-copy into.</summary>
    public static class Table
    {
        public const string TargetForIncentive = "TargetForincentive";
        public const string OutletByMonth = "OutletByMonth";
        public const string ProductTarget = "ProductTarget";
        /// <summary>
        /// Holds the same table name as ProductTarget, so outlet targets are written into that
        /// table.
        /// </summary>
        public const string TargetForOutlet = "ProductTarget";
        public const string OutletActivity = "OutletActivity";
        public const string ListedPrice = "ListedPrice";
    }
}
