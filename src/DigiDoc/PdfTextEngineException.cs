/*
 * Defines an internal exception with a message and an optional causing exception.
 */
using System;

namespace ValroVex.DigiDoc
{
    class PdfTextEngineException : Exception
    {
        public PdfTextEngineException(string msg) : base(msg)
        {
        }
        /// <summary>
        /// Cause becomes InnerException.
        /// </summary>
        public PdfTextEngineException(string msg, Exception ex) : base(msg, ex)
        {
        }

    }
}
