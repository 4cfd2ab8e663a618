namespace Evvevo.POS.Platform.Sales.ViewModel
{
    /// <summary>
    /// Discount levels allowed to the organisation (ALWDISC, AllowedOrgLevelDiscountType): item
    /// discount at 1, bill discount only at 2, both at 3.
    /// </summary>
    public enum DiscountUserPrivilege
    {
        Item = 1,
        Both = 3
    }
}
