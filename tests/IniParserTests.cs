using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using Zallevia.CPX.IniParser;

namespace AP_Tool.Tests
{
    /// <summary>
    /// The catalogue parser's jobs on data/catalogue.ini, a code page 1252 file.
    /// </summary>
    public class IniParserTests
    {
        static readonly string catalogue_file = Path.Combine(AppContext.BaseDirectory, "data", "catalogue.ini");

        static CPXIniParser Parse(bool developer = false)
        {
            return new CPXIniParser(catalogue_file, developer);
        }

        static CPXIniParser ParseText(string text)
        {
            return new CPXIniParser(new MemoryStream(Encoding.ASCII.GetBytes(text)), false);
        }

        [Fact]
        public void VersionCatalogAndSystem()
        {
            CPXIniParser parser = new CPXIniParser(File.OpenRead(catalogue_file), false);

            Assert.Equal("1234", parser.Version);
            Assert.Equal(2, parser.Catalog.Classes.Count);
            CPXIniClass inputs = parser.Catalog.GetById(1);
            Assert.Equal("Eingänge", inputs.Name["de"]);
            Assert.Equal("Inputs", inputs.Name["gb"]);
            Assert.Equal(new[] { 100, 199 }, new[] { inputs.Start, inputs.Stop });
            Assert.Null(parser.Catalog.GetById(5));

            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x00 }, parser.CpxSystem.SystemParamDefaults);
            Assert.Equal(new byte[] { 0x01, 0x02 }, parser.CpxSystem.TraceParamDefaults);
            Assert.Equal(2, parser.CpxSystem.TraceParameters.Count);
            CPXIniParamAddress trace = parser.CpxSystem.TraceParameters[1];
            Assert.Equal(CPXIniParameterGroup.ParamT, trace.Group);
            Assert.Equal(new[] { 11, 1, 0, 16 }, new[] { trace.Number, trace.StartByte, trace.StartBit, trace.Length });
        }

        [Fact]
        public void ModulesFilteredByStatusAndObsolete()
        {
            Assert.Equal(new[] { 1, 4 }, Parse().Modules.Select(m => m.Id));
            Assert.Equal(new[] { 1, 2, 4 }, Parse(true).Modules.Select(m => m.Id));
            Assert.Equal(new Version(4, 30), Parse().Modules[1].Obsolete);
        }

        [Fact]
        public void ModuleEntries()
        {
            CPXIniModule module = Parse().Modules[0];

            Assert.Equal(150, module.Code);
            Assert.Equal("CPX-8DE", module.Type["gb"]);
            Assert.Equal("8 Eingänge", module.Text["de"]);
            Assert.Equal("8 inputs", module.Text["gb"]);
            Assert.Equal(new[] { "m1.bmp", "m1b.bmp" }, module.Bitmaps);
            Assert.Equal(1, module.ClassID);
            Assert.Equal(CPXModuleSystem.MPX, module.System);

            Assert.Equal(2, module.Channels.Count);
            Assert.Equal("Ein 1", module.Channels[0].Description["de"]);
            Assert.Equal("In 1", module.Channels[0].Description["gb"]);
            Assert.Equal(8, module.Channels[0].InputWidth);
            Assert.Equal("Out", module.Channels[1].Description["de"]);
            Assert.Equal(4, module.Channels[1].OutputCount);

            Assert.Equal(new[] { 0, 1, 0 }, module.AdditionalChannelInfo.Select(a => a.Number));
            Assert.Equal(new[] { CPXIniModuleChannelType.Output, CPXIniModuleChannelType.Output, CPXIniModuleChannelType.Input },
                module.AdditionalChannelInfo.Select(a => a.Type));
            Assert.Equal(5, module.AdditionalChannelInfo[2].ChannelSection);

            Assert.Equal(new byte[] { 0x01, 0x02, 0x00, 0x00 }, module.ParamDefaults);
            Assert.Equal(CPXIniParamType.Module, module.ParamAddresses[0].Type);
            Assert.Equal(-1, module.ParamAddresses[0].Channel);
            Assert.Equal(CPXIniParamType.Input, module.ParamAddresses[1].Type);
            Assert.Equal(2, module.ParamAddresses[1].Channel);
            Assert.Equal(CPXIniParamType.Output, module.ReadOnlyParamAddresses[0].Type);
            Assert.Equal(3, module.ReadOnlyParamAddresses[0].Channel);
            Assert.Equal(CPXIniParameterGroup.ParamS, module.SysParamAddresses[0].Group);
            Assert.Equal(CPXIniParamType.Other, module.SysParamAddresses[0].Type);

            CPXIniModule bare = Parse().Modules[1];
            Assert.Equal("-", bare.Channels.Single().Description["gb"]);
            Assert.Empty(bare.ParamDefaults);
            Assert.Equal(CPXModuleSystem.CPX, bare.System);
        }

        [Fact]
        public void CPIModules()
        {
            CPXIniParser parser = Parse();

            Assert.Equal(new[] { 0, 1 }, parser.CPIModules.Select(m => m.Id));
            CPXIniCPModule module = parser.CPIModules[1];
            Assert.Equal("CP-E16", module.Text["gb"]);
            Assert.Equal("CP In", module.Channel.Description["de"]);
            Assert.Equal(16, module.Channel.InputCount);
            Assert.Equal(12, module.ParamAddresses.Single().Number);
        }

        [Fact]
        public void Parameters()
        {
            CPXIniParameterCollection parameters = Parse().Parameters;

            Assert.Equal(new[] { 10, 11, 12 }, parameters.Items.Select(p => p.Id));
            Assert.Equal(1, parameters.ItemsS.Single().Id);
            Assert.Equal(2, parameters.ItemsT.Single().Id);
            Assert.Equal(CPXIniParamFormat.CPX_FORMAT_BINARY, parameters.Get(CPXIniParameterGroup.ParamC, 3).Format);

            CPXIniParameter mode = parameters.Get(CPXIniParameterGroup.Param, 10);
            Assert.Equal("Modus", mode.Text["de"]);
            Assert.Equal(CPXIniParamFormat.CPX_FORMAT_TEXT, mode.Format);
            Assert.Equal(CPXIniParamRangeType.ParameterBased, mode.RangeType);
            Assert.Equal(new long[] { 5, 0, 100 }, new[] { mode.Default, mode.RangeMin, mode.RangeMax });
            Assert.Equal("mm", mode.UnitAddress.Unit.Infos[0].Unit);
            Assert.Equal(new[] { 0, 2, 3, 8 }, new[] { mode.UnitAddress.Reserved, mode.UnitAddress.StartByte, mode.UnitAddress.StartBit, mode.UnitAddress.Length });
            Assert.Equal(7, mode.TextNumber);
            Assert.Equal(10, mode.SubParameterAddresses.Single().Number);

            CPXIniParameter offset = parameters.Get(CPXIniParameterGroup.Param, 11);
            Assert.Equal(new long[] { 0, -10, 10 }, new[] { offset.Default, offset.RangeMin, offset.RangeMax });
            CPXIniParameter filter = parameters.Get(CPXIniParameterGroup.Param, 12);
            Assert.Equal(CPXIniParamRangeType.ModuleBased, filter.RangeType);
            Assert.Equal(3, filter.Default);
            Assert.Equal(-1, filter.TextNumber);
            Assert.Equal(CPXIniParamRangeType.ModuleBased, parameters.Get(CPXIniParameterGroup.ParamS, 1).RangeType);

            Assert.Same(mode, parameters.Get(Parse().Modules[0].ParamAddresses[0]));
            Assert.Null(parameters.Get(CPXIniParameterGroup.Param, 99));

            CPXIniParamText texts = parameters.Texts.Single();
            Assert.Equal(7, texts.Id);
            Assert.Equal(new uint[] { 0, 1, 2, 3, 9 }, texts.Items.Select(t => t.Index));
            Assert.Equal("Aus", texts.Items[0].Text["de"]);
            Assert.Equal("Off", texts.Items[0].Text["gb"]);
        }

        [Fact]
        public void ChannelsUnitsAndErrorCodes()
        {
            CPXIniParser parser = Parse();

            CPXIniChannel pressure = parser.Channels[0];
            Assert.True(pressure.HasText && pressure.HasFormat && pressure.HasUnit);
            Assert.Equal("Druck", pressure.Text["de"]);
            Assert.Equal(CPXIniParamFormat.CPX_FORMAT_UNSIGNED, pressure.Format);
            Assert.Equal(16, pressure.UnitAddress.Length);
            CPXIniChannel bare = parser.Channels[1];
            Assert.False(bare.HasText || bare.HasFormat || bare.HasUnit);

            CPXIniUnit unit = parser.Units.Single();
            Assert.Equal(new[] { "mm", "m" }, unit.Infos.Select(i => i.Unit));
            Assert.Equal(-3, unit.Infos[0].Resolution);

            Assert.Equal(new[] { 0, 450 }, parser.ErrorCodes.Select(e => e.Id));
            Assert.Equal("Kein Fehler", parser.ErrorCodes[0].Messages["de"]);
            Assert.Equal("Late", parser.ErrorCodes[1].Messages["de"]);
        }

        [Fact]
        public void ModuleInfoAndTextLanguage()
        {
            CPXIniModule module = Parse().Modules[0];
            CPXModuleInfo info = CPXModuleInfo.FromIniItem(module);

            Assert.Equal(1, info.CatalogId);
            Assert.Equal("m1.bmp", info.Bitmap);
            Assert.Equal(CPXModuleBehaviour.Sgl, info.Behaviour);
            Assert.Equal(CPXModuleSystem.MPX, info.System);
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? "de" : "gb";
            Assert.Equal(module.Text[language], info.Text.ToString());
        }

        [Theory]
        [InlineData("[Other]\nKey=1\n", "Necessary section not found in given ini file: Catalog")]
        [InlineData("[Catalog]\n", "Section 'catalog' does not contain an entry for 'version'.")]
        [InlineData("[Catalog]\nVersion=1\n[System]\nTrace(1)=1, x\n", "Malformed entry 'Trace(1)' in section 'system'.")]
        [InlineData("[Catalog]\nVersion=1\n[Module5]\nText=\"M\"\nParam(1)=1, 2\n", "Malformed entry 'Param(1)' in section 'module5'.")]
        [InlineData("[Catalog]\nVersion=1\n[Param5]\nText=\"P\"\nFormat=0\nRange=1 a-b\n", "Parsing error in 'Range' of 'param5'.")]
        public void MalformedEntriesRaiseTheirMessage(string text, string message)
        {
            Exception ex = Assert.ThrowsAny<Exception>(() =>
            {
                CPXIniParser parser = ParseText(text);
                _ = parser.Modules.Count + parser.Parameters.Items.Count + parser.CpxSystem.TraceParameters.Count;
            });
            Assert.Equal(message, ex.Message);
        }
    }
}
