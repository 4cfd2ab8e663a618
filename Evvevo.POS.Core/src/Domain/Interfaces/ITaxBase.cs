/*
 * Declares a settable minimal tax with a long Id, unlike the int Id on ITax, and a long GroupPk.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ITaxBase
    {
        long Id { get; set; }
        string Name { get; set; }
        double Value { get; set; }
        string Type { get; set; }
        long GroupPk { get; set; }
    }
}
