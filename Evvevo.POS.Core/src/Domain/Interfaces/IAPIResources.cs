namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// One page of sync resources (APIResources, AccountAPIResource); T is the resource row type.
    /// </summary>
    public interface IAPIResources<T>
    {
    }
}
