/*
 * Declares a settable StateList whose elements must implement IState.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IStateDetails<T> where T : IState
    {
        List<T> StateList { get; set; }
    }

}
