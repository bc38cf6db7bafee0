using System;

namespace BeltaVan
{
    /// <summary>
    /// The result of an operation: Return tells whether it succeeded; Object holds the exception
    /// of a failure.
    /// </summary>
    public class ReturnFunc
    {
        public bool Return { get; set; }

        public object Object { get; set; }

        public ReturnFunc(bool bReturn)
        {
            Return = bReturn;
        }

        public ReturnFunc(Exception ex)
        {
            Return = false;
            Object = ex;
        }
    }
}
