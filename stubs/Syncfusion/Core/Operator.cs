// Stand-in for Syncfusion.Blazor.Operator: the filter operators the grids use.
namespace Syncfusion.Blazor
{
    // (Operator)11 keeps History.Entity == "opportunity" (OpportunityPick): Equal; (Operator)14 on Start/Finish (ActivitiesFrame) matches ActivityBrowse's GreaterThanOrEqual there.
    public enum Operator
    {
        Contains = 1,
        StartsWith = 2,
        DoesNotEndWith = 3,
        IsNotNull = 4,
        DateEqual = 5,
        Equal = 11,
        GreaterThanOrEqual = 14
    }
}
