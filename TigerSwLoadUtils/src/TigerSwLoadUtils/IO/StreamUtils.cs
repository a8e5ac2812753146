/*
 * Opens a file and retries after a fixed pause whenever access is refused, until the given number
 * of retries is used up.
 */
using System;
using System.IO;
using System.Threading;

namespace TigerSwLoadUtils.IO
{
    public static class StreamUtils
    {
        public static FileStream GetFileStream(string filePath, FileMode fileMode, FileAccess fileAccess, FileShare fileShare, int attempts, int attemptWaitInMilliseconds)
        {
            try
            {
                return File.Open(filePath, fileMode, fileAccess, fileShare);
            }
            catch (UnauthorizedAccessException)
            {
                // attempts counts retries after the first try: with attempts 2, File.Open runs up
                // to three times before the exception propagates. Only UnauthorizedAccessException
                // is retried; an IOException, such as a sharing violation, propagates at once.
                if (attempts == 0)
                {
                    throw;
                }
                Thread.Sleep(attemptWaitInMilliseconds);
                attempts--;
                return GetFileStream(filePath, fileMode, fileAccess, fileShare, attempts, attemptWaitInMilliseconds);
            }
        }
    }
}
