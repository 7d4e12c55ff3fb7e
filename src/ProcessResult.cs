/*
 * Carries the outcome of processing a file: either the output file name or the exception that
 * stopped it.
 */
using System;

namespace gartetia.VirtualPrinter.App
{
    public class ProcessResult
    {
        public ProcessResult()
        {
            OutputFileName = null;
            HasException = false;
            Exception = null;
        }

        /// <summary>
        /// Values are stored as given, so HasException and Exception are not checked against each
        /// other.
        /// </summary>
        public ProcessResult(string outputFileName,bool hasException,Exception exception)
        {
            OutputFileName = outputFileName;
            HasException = hasException;
            Exception = exception;
        }

        /// <summary>
        /// Marks a failure: HasException is true and there is no output name.
        /// </summary>
        public ProcessResult(Exception exception)
        {
            OutputFileName = null;
            HasException = true;
            Exception = exception;
        }

        public string OutputFileName { get; set; }

        public bool HasException { get; set; }

        public Exception Exception { get; set; }
    }
}
