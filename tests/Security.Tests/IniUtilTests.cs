/*
 * Tests IniUtil, which reads and writes a settings file: every typed Write round trips through the
 * matching Read, and plain Read follows Windows profile rules. Those rules are case-insensitive
 * section and key names, trimmed values with quotes removed, and "" for anything missing. Edits
 * replace a key in place, add new keys to their section and append new sections, while every other
 * line is kept. A value that fails to convert makes Read return false and leaves a message in
 * _sLastError. Each test instance works in its own folder, which Dispose deletes.
 */
using System;
using System.IO;
using GvLoader;
using Xunit;

namespace Security.Tests
{
    public class IniUtilTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance keeps each test's ini file apart from every other test's.
        /// </summary>
        private readonly string _sFolder = Path.Combine(TestEnv.RunFolder, "ini-" + Guid.NewGuid().ToString("N"));
        private readonly IniUtil _oIni;

        public IniUtilTests()
        {
            Directory.CreateDirectory(_sFolder);
            // A Windows path, as the callers pass it.
            _oIni = new IniUtil(_sFolder.Replace('/', '\\') + "\\settings.ini");
        }

        public void Dispose()
        {
            Directory.Delete(_sFolder, true);
        }

        [Fact]
        public void EveryTypedValue_RoundTrips()
        {
            // Exact equality after the read shows the written text keeps every component of this
            // value.
            DateTime dtValue = new DateTime(2026, 12, 14, 8, 30, 0);
            _oIni.Write("Typed", "bool", true);
            _oIni.Write("Typed", "i16", (short)-16);
            _oIni.Write("Typed", "i32", -32);
            _oIni.Write("Typed", "i64", -64L);
            _oIni.Write("Typed", "u16", (ushort)16);
            _oIni.Write("Typed", "u32", 32U);
            _oIni.Write("Typed", "u64", 64UL);
            // 1.5 and 2.25 are exact in binary, so comparing with == is exact.
            _oIni.Write("Typed", "float", 1.5f);
            _oIni.Write("Typed", "double", 2.25);
            _oIni.Write("Typed", "date", dtValue);
            _oIni.Write("Typed", "text", "hello world");

            bool bValue = false; short i16 = 0; int i32 = 0; long i64 = 0; ushort u16 = 0; uint u32 = 0; ulong u64 = 0;
            float fValue = 0; double dValue = 0; DateTime dtRead = default; string sText = null;
            Assert.True(_oIni.Read("Typed", "bool", ref bValue) && bValue);
            Assert.True(_oIni.Read("Typed", "i16", ref i16) && i16 == -16);
            Assert.True(_oIni.Read("Typed", "i32", ref i32) && i32 == -32);
            Assert.True(_oIni.Read("Typed", "i64", ref i64) && i64 == -64);
            Assert.True(_oIni.Read("Typed", "u16", ref u16) && u16 == 16);
            Assert.True(_oIni.Read("Typed", "u32", ref u32) && u32 == 32);
            Assert.True(_oIni.Read("Typed", "u64", ref u64) && u64 == 64);
            Assert.True(_oIni.Read("Typed", "float", ref fValue) && fValue == 1.5f);
            Assert.True(_oIni.Read("Typed", "double", ref dValue) && dValue == 2.25);
            Assert.True(_oIni.Read("Typed", "date", ref dtRead) && dtRead == dtValue);
            Assert.True(_oIni.Read("Typed", "text", ref sText));
            Assert.Equal("hello world", sText);
        }

        [Fact]
        public void Read_FollowsWindowsProfileRules()
        {
            // The file holds a comment line, a value with spaces around it, a key with a leading
            // space and a quoted value, all written raw.
            File.WriteAllText(Path.Combine(_sFolder, "settings.ini"),
                "; comment\n[Info]\nApName = Quoted \n Ver=\"1.2.3\"\n[Other]\nVer=9\n");

            // Section and key names match regardless of case, and the spaces around " Quoted " are
            // trimmed.
            Assert.Equal("Quoted", _oIni.Read("INFO", "apname"));
            Assert.Equal("1.2.3", _oIni.Read("Info", "Ver"));
            // A missing key and a missing section both give "".
            Assert.Equal("", _oIni.Read("Info", "Missing"));
            Assert.Equal("", _oIni.Read("Missing", "Ver"));

            // A new key goes into its section, an existing one is replaced in place.
            _oIni.Write("info", "ver", "2.0");
            // A new key goes at the end of its section, before "[Other]".
            _oIni.Write("Info", "Size", "10");
            // A section that does not exist is appended at the end of the file.
            _oIni.Write("New", "Key", "v");
            Assert.Equal(("2.0", "10", "9", "v"), (_oIni.Read("Info", "Ver"), _oIni.Read("Info", "Size"), _oIni.Read("Other", "Ver"), _oIni.Read("New", "Key")));
            // The comment and the ApName line come back byte for byte, trailing space included.
            Assert.Equal("; comment\n[Info]\nApName = Quoted \nver=2.0\nSize=10\n[Other]\nVer=9\n[New]\nKey=v\n", File.ReadAllText(Path.Combine(_sFolder, "settings.ini")));
        }

        [Fact]
        public void Read_TextThatDoesNotConvert_GivesFalseAndTheError()
        {
            _oIni.Write("Typed", "number", "twelve");
            int iValue = 5;
            bool bValue = true;
            // On failure the value is set to 0, not left at 5.
            Assert.False(_oIni.Read("Typed", "number", ref iValue));
            Assert.Equal(0, iValue);
            // The message begins with text naming the target type, Int32 here and bool below.
            Assert.StartsWith("字符串轉Int32錯誤", _oIni._sLastError);
            Assert.False(_oIni.Read("Typed", "number", ref bValue));
            Assert.StartsWith("字符串轉bool錯誤", _oIni._sLastError);
        }
    }
}
