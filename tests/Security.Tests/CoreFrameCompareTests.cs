/*
 * Pins Compare's version and date rules with table-driven xUnit rows, each giving a local value,
 * an online value, the flags and whether an update is offered. Three patterns recur across the
 * methods. A null local value counts as needing the update. The over flag lets an older online
 * value through in some cases. An open flag of false turns the answer off, except that a null
 * local value still yields true in the methods whose rows check it.
 */
using System;
using CoreFrame;
using Xunit;

namespace Security.Tests
{
    public class CoreFrameCompareTests
    {
        /// <summary>
        /// Segments read as hex: 1.9.F against 1.A.0 is true because 9 &lt; A. A shorter local 1
        /// against 1.A is true, and a non-hex local segment such as Z gives false. With over, 1.B
        /// against an older 1.A is true, but 1.A.7 against 1.A stays false.
        /// </summary>
        [Theory]
        [InlineData("1.9.F", "1.A.0", false, true, true)]
        [InlineData("1.B", "1.A", false, true, false)]
        [InlineData("1.B", "1.A", true, true, true)]
        [InlineData("1.A.7", "1.A", true, true, false)]
        [InlineData("1.9", "1.A", false, false, false)]
        [InlineData(null, "1.A", false, false, true)]
        [InlineData("1", "1.A", false, true, true)]
        [InlineData("1.Z", "1.A", false, true, false)]
        public void Common_ComparesHexSegments(string local, string online, bool over, bool open, bool expected)
        {
            Assert.Equal(expected, Compare.Common(local, online, over, open));
        }

        /// <summary>
        /// The device names matter. When the net and local devices differ, an older online 1.A is
        /// still offered over local 1.B, but an equal version is not. With null devices the plain
        /// comparison applies, so 1.9 against 1.A is true, and a non-hex local 1.x gives false.
        /// </summary>
        [Theory]
        [InlineData("1.B", "1.A", "GPU", "GPU", false, false)]
        [InlineData("1.B", "1.A", "GPU", "GPU", true, true)]
        [InlineData("1.B", "1.A", "GPU2", "GPU", false, true)]
        [InlineData("1.A", "1.A", "GPU2", "GPU", false, false)]
        [InlineData("1.9", "1.A", null, null, false, true)]
        [InlineData(null, "x", null, null, false, true)]
        [InlineData("1.x", "1.A", null, null, false, false)]
        public void Common1_OffersAnOlderVersionForAnotherDevice(string local, string online, string devNet, string devLocal, bool over, bool expected)
        {
            Assert.Equal(expected, Compare.Common1(local, online, devNet, devLocal, over, true));
            // With open false every row reduces to whether the local value is null.
            Assert.Equal(local == null, Compare.Common1(local, online, devNet, devLocal, over, false));
        }

        /// <summary>
        /// Each value is read as one hex number, so 1A &lt; 1B. With over, an older online value is
        /// accepted but an equal one is not, and a non-hex local 1G gives false.
        /// </summary>
        [Theory]
        [InlineData("1A", "1B", false, true, true)]
        [InlineData("1B", "1A", false, true, false)]
        [InlineData("1B", "1A", true, true, true)]
        [InlineData("1A", "1A", true, true, false)]
        [InlineData("1A", "1B", false, false, false)]
        [InlineData(null, "1A", false, false, true)]
        [InlineData("1G", "1A", true, true, false)]
        public void DateCode_ComparesWholeHexValues(string local, string online, bool over, bool open, bool expected)
        {
            Assert.Equal(expected, Compare.DateCode(local, online, over, open));
        }

        /// <summary>
        /// For bios the online value is a compact date and the local one has slashes; an online
        /// value that is not a date, such as 2023-1, gives false. For ec, local FF12 against online
        /// 13 is true, and online FF12 against local 12 stays false even with over. Any other obj,
        /// such as me, gives false unless the local value is null.
        /// </summary>
        [Theory]
        [InlineData("bios", "20230102", "2023/01/01", false, true)]
        [InlineData("bios", "20230101", "2023/01/02", false, false)]
        [InlineData("bios", "20230101", "2023/01/02", true, true)]
        [InlineData("bios", "20230101", "2023/01/01", true, false)]
        [InlineData("ec", "13", "FF12", false, true)]
        [InlineData("ec", "FF12", "12", true, false)]
        [InlineData("ec", "11", "F12", true, true)]
        [InlineData("me", "2", "1", false, false)]
        [InlineData("bios", "2023-1", "1", false, false)]
        [InlineData("me", "2", null, false, true)]
        public void BiosEc_ComparesBiosDatesAndEcVersions(string obj, string online, string local, bool over, bool expected)
        {
            // Each row also runs with open false, where only a null local value gives true.
            Assert.Equal(expected, Compare.BiosEc(obj, online, local, over, true));
            Assert.Equal(local == null, Compare.BiosEc(obj, online, local, over, false));
        }

        /// <summary>
        /// Dates decide first when they differ, including across a year change. On equal dates the
        /// BIOS versions decide. The rows show R105T1 below R106, R105 below the dotted 1.0.05, and
        /// 1.0.R05T2 below 1.0.06, while 1.0.05R against 1.0.06 is false.
        /// </summary>
        [Theory]
        [InlineData("01/01/2023", "02/01/2023", "1.0.0512", "1.0.0512", false, true)]
        [InlineData("02/01/2023", "01/01/2023", "1.0.0512", "1.0.0512", false, false)]
        [InlineData("02/01/2023", "01/01/2023", "1.0.0512", "1.0.0512", true, true)]
        [InlineData("12/15/2026", "01/10/2027", "1.0.0512", "1.0.0512", false, true)]
        [InlineData("01/01/2023", "01/01/2023", "1.0.0512", "1.0.0513", false, true)]
        [InlineData("01/01/2023", "01/01/2023", "1.0.0513", "1.0.0512", true, false)]
        [InlineData("01/01/2023", "01/01/2023", "1.0.R05T2", "1.0.06", false, true)]
        [InlineData("01/01/2023", "01/01/2023", "1.0.05R", "1.0.06", false, false)]
        [InlineData("01/01/2023", "01/01/2023", "R105", "R106", false, true)]
        [InlineData("01/01/2023", "01/01/2023", "R105", "R105", false, false)]
        [InlineData("01/01/2023", "01/01/2023", "R105T1", "R105T2", false, true)]
        [InlineData("01/01/2023", "01/01/2023", "R105T1", "R105T1", false, false)]
        [InlineData("01/01/2023", "01/01/2023", "R105", "1.0.05", false, true)]
        [InlineData("01/01/2023", "01/01/2023", "R105T1", "R106", false, true)]
        public void IsFirmwareNewer_ComparesTheBiosByDateThenVersion(string dateLocal, string dateNet, string biosLocal, string biosNet, bool over, bool expected)
        {
            // Both sides get the same EC, so only date and BIOS decide. With open false the answer
            // is always false, whatever the versions.
            Assert.Equal(expected, Compare.IsFirmwareNewer(dateLocal, dateNet, biosLocal, biosNet, "E105", "E105", over, true));
            Assert.False(Compare.IsFirmwareNewer(dateLocal, dateNet, biosLocal, biosNet, "E105", "E105", over, false));
        }

        /// <summary>
        /// With the date and BIOS equal, the EC decides. E105 is below E106, a T part counts (E1T2
        /// &lt; E1T3, and a bare E1 &lt; E1T2), and R12 against E12 is true. A null local EC gives
        /// false here, unlike the null rule of the other methods.
        /// </summary>
        [Theory]
        [InlineData("E105", "E106", false, true)]
        [InlineData("E106", "E105", false, false)]
        [InlineData("E106", "E105", true, true)]
        [InlineData("E1T2", "E1T3", false, true)]
        [InlineData("E1T2", "E1T2", false, false)]
        [InlineData("E1", "E1T2", false, true)]
        [InlineData("R1T2", "R1T3", false, true)]
        [InlineData("R1T2", "R1T2", false, false)]
        [InlineData("R12", "R12", false, false)]
        [InlineData("R12", "E12", false, true)]
        [InlineData(null, "E12", false, false)]
        public void IsFirmwareNewer_ComparesTheEcWhenTheBiosMatches(string ecLocal, string ecNet, bool over, bool expected)
        {
            Assert.Equal(expected, Compare.IsFirmwareNewer("01/01/2023", "01/01/2023", "1.0.0512", "1.0.0512", ecLocal, ecNet, over, true));
        }

        /// <summary>
        /// Malformed input is not caught. A non-numeric date part or a dotted R version throws
        /// FormatException, and a date with an oversized extra part throws OverflowException.
        /// </summary>
        [Fact]
        public void IsFirmwareNewer_ThrowsOnMalformedInput()
        {
            Assert.Throws<FormatException>(() => Compare.IsFirmwareNewer("01/aa/2023", "01/01/2023", "1.0.0512", "1.0.0512", "E1", "E1", false, true));
            Assert.Throws<FormatException>(() => Compare.IsFirmwareNewer("01/01/2023", "01/01/2023", "R1.0", "R1.1", "E1", "E1", false, true));
            Assert.Throws<OverflowException>(() => Compare.IsFirmwareNewer("2023/12/31/999", "2023/12/31/998", "R1", "R1", "E1", "E1", false, true));
        }

        /// <summary>
        /// The match is case-sensitive: only the exact lower-case text false switches off, while
        /// False and null both count as on.
        /// </summary>
        [Theory]
        [InlineData("false", false)]
        [InlineData("False", true)]
        [InlineData(null, true)]
        public void Pantone_OnlyTheTextFalseSwitchesOff(string active, bool expected)
        {
            Assert.Equal(expected, Compare.Pantone(active));
        }
    }
}
