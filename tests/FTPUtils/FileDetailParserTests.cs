/*
 * Feeds directory listing text to two parsers, one from each client library, and checks the name,
 * time, size, owner, group and directory flag they pull out of each line. Each test covers one
 * listing layout: Unix long format, Windows format, and two layouts built around day-first dates
 * with seconds. The assertions record where the two parsers differ: which date orders they accept,
 * whether the . and .. entries are dropped, and that a non-numeric size makes both throw.
 */
using System;
using Xunit;
using FtpParser = FTPUtils.Utils.FileDetailParser;
using FtpsParser = FTPSUtils.Utils.FileDetailParser;

namespace Tests.FTPUtils
{
    /// <summary>
    /// The listing parsers of the FTP and FTPS clients, one listing style at a time.
    /// </summary>
    public class FileDetailParserTests
    {
        [Fact]
        public void UnixLines()
        {
            // The leading "total 8" line yields no entry, so three lines give two details. The
            // name keeps its inner space, which means everything after the time column is taken as
            // the name.
            var ftp = FtpParser.GetFileDetails("total 8\r\n-rw-r--r-- 1 owner group 1234 2026-12-14 12:34 log file.txt\r\ndrwxr-xr-x 1 owner group 0 2026-12-13 08:00 bin\r\n");
            Assert.Equal(2, ftp.Length);
            Assert.Equal("log file.txt", ftp[0].Name);
            // The ISO date and 24-hour time map directly to 14 December 2026, 12:34.
            Assert.Equal(new DateTime(2026, 12, 14, 12, 34, 0), ftp[0].CreateTime);
            Assert.Equal("owner", ftp[0].Owner);
            Assert.Equal(1234, ftp[0].Size);
            Assert.False(ftp[0].IsDirectory);
            Assert.True(ftp[1].IsDirectory);

            // This parser gets padded ls columns, newline-only line endings, a month-name date
            // with no year, and a dd/MM/yy date with seconds.
            var ftps = FtpsParser.GetFileDetails("total 8\n-rw-r--r--   1 owner    group        1234 Dec 14 12:34 log.txt\ndrwxr-xr-x   1 owner    group           0 Dec  3 08:00 bin\n-rw-r--r--   1 owner    group          56 14/12/26 12:34:56 a.txt\n");
            Assert.Equal(3, ftps.Length);
            Assert.Equal("log.txt", ftps[0].Name);
            // A month-name date carries no year, so the expected value takes the year of the clock
            // at test time.
            Assert.Equal(new DateTime(DateTime.Now.Year, 12, 14, 12, 34, 0), ftps[0].CreateTime);
            Assert.Equal("group", ftps[0].Group);
            Assert.Equal(1234, ftps[0].Size);
            Assert.True(ftps[1].IsDirectory);
            // The space-padded day " 3" still parses as the 3rd.
            Assert.Equal(new DateTime(DateTime.Now.Year, 12, 3, 8, 0, 0), ftps[1].CreateTime);
            Assert.Equal("a.txt", ftps[2].Name);
            // 14/12/26 is read day first: 14 December 2026, 12:34:56.
            Assert.Equal(new DateTime(2026, 12, 14, 12, 34, 56), ftps[2].CreateTime);
        }

        [Fact]
        public void WindowsLines()
        {
            // For this parser the Windows date is read month first, so 12-14-26 is 14 December
            // 2026, and 01:05PM becomes 13:05.
            var ftps = FtpsParser.GetFileDetails("12-14-26  01:05PM                 1234 log.txt\r\n12-13-26  08:00AM       <DIR>          bin\r\n");
            Assert.Equal("log.txt", ftps[0].Name);
            Assert.Equal(new DateTime(2026, 12, 14, 13, 5, 0), ftps[0].CreateTime);
            Assert.False(ftps[0].IsDirectory);
            Assert.Equal("bin", ftps[1].Name);
            Assert.True(ftps[1].IsDirectory);

            // The other parser reads the same layout day first, so 14-12-26 is needed to reach the
            // same date. Its columns are separated by single spaces here.
            var ftp = FtpParser.GetFileDetails("14-12-26  01:05PM 1234 log.txt\r\n13-12-26  08:00AM <DIR> bin\r\n");
            Assert.Equal("log.txt", ftp[0].Name);
            Assert.Equal(new DateTime(2026, 12, 14, 13, 5, 0), ftp[0].CreateTime);
            Assert.False(ftp[0].IsDirectory);
            Assert.Equal("bin", ftp[1].Name);
            Assert.True(ftp[1].IsDirectory);
        }

        [Fact]
        public void IedLines()
        {
            // Each line is a name, then a size or <DIR>, then a day-first date and time. The size
            // 3000000000 lies above the int range, so the parsed size must be 64-bit.
            const string listing = ". <DIR> 14/12/26 12:00:00\r\n.. <DIR> 14/12/26 12:00:00\r\nlog.txt 3000000000 14/12/26 12:34:56\r\nbin <DIR> 13/12/26 08:00:00\r\n";
            var ftps = FtpsParser.GetFileDetails(listing);
            // This parser leaves out the . and .. entries, so only two of the four lines come
            // back.
            Assert.Equal(new[] { "log.txt", "bin" }, Array.ConvertAll(ftps, d => d.Name));
            Assert.Equal(3000000000L, ftps[0].Size);
            Assert.Equal(new DateTime(2026, 12, 14, 12, 34, 56), ftps[0].CreateTime);
            Assert.True(ftps[1].IsDirectory);

            var ftp = FtpParser.GetFileDetails(listing);
            // The other parser keeps all four lines, which puts the file at index 2 and the
            // directory at index 3.
            Assert.Equal(4, ftp.Length);
            Assert.Equal(3000000000L, ftp[2].Size);
            Assert.Equal(new DateTime(2026, 12, 14, 12, 34, 56), ftp[2].CreateTime);
            Assert.True(ftp[3].IsDirectory);

            // A size column that is neither a number nor <DIR> makes both parsers throw.
            // Assert.Throws requires exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => FtpParser.GetFileDetails("log.txt big 14/12/26 12:34:56"));
            Assert.Throws<Exception>(() => FtpsParser.GetFileDetails("log.txt big 14/12/26 12:34:56"));
        }

        [Fact]
        public void NewIedLines()
        {
            // In this layout the date and time come first, then the size or <DIR>, then the name.
            var ftp = FtpParser.GetFileDetails("14/12/26 12:34:56 3000000000 log.txt\r\n13/12/26 08:00:00 <DIR> bin\r\n");
            Assert.Equal("log.txt", ftp[0].Name);
            Assert.Equal(3000000000L, ftp[0].Size);
            Assert.Equal(new DateTime(2026, 12, 14, 12, 34, 56), ftp[0].CreateTime);
            Assert.Equal("bin", ftp[1].Name);
            Assert.True(ftp[1].IsDirectory);
        }
    }
}
