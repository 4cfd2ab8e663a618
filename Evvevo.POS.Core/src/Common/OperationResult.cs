/*
 * Wraps a result of type T with an optional InternalException, and HasError reflects only whether
 * that exception is set.
 */
using Evvevo.POS.Core.Exceptions;

namespace Evvevo.POS.Core.Common
{
    public class OperationResult<T>
    {
        public T Result { get; set; }

        public InternalException InternalException { get; set; }

        public bool HasError => InternalException != null;
    }
}
