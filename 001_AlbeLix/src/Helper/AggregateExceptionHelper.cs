using System;
using System.Collections.Generic;

namespace AlbeLix.Helper
{
    public static class AggregateExceptionHelper
    {
        /// <summary>
        /// The leaf exceptions of an AggregateException, nested aggregates flattened.
        /// </summary>
        public static IEnumerable<Exception> GetInnerExceptions(AggregateException e)
        {
            return e.Flatten().InnerExceptions;
        }
    }
}
