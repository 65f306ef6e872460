/*
 * Table-driven checks of the import layout utility. SeparaCampos picks a column of a delimited
 * line. ValorCampo converts one raw value by field type, decimal count and date format, and
 * reports through its ref flag whether the value is null. The flag starts opposite to the expected
 * outcome, so each test proves the method writes it.
 */
using System;
using MelveLin.Geral.LayoutArquivos.Enums;
using MelveLin.Geral.LayoutArquivos.Utils;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// Parsing rules of the file-import layouts: column split of delimited lines and the
    /// conversion of a field by its type.
    /// </summary>
    public class LayoutArquivosUtilTests
    {
        [Theory]
        [InlineData(";123;ABC;9,50", 1, "123")]
        [InlineData(";123;ABC;9,50", 2, "ABC")]
        [InlineData(";123;ABC;9,50", 3, "9,50")]
        [InlineData(";123;ABC;9,50", 4, "")]
        public void SeparaCampos_returns_the_numbered_column(string linha, int indice, string esperado)
        {
            Assert.Equal(esperado, Util.SeparaCampos(linha, indice, ';'));
        }

        [Theory]
        [InlineData("-1.234", 1234)]
        [InlineData(" 0042 ", 42)]
        public void Integer_fields_keep_only_digits(string valor, int esperado)
        {
            bool nulo = true;
            object resultado = Util.ValorCampo(ref nulo, false, false, valor, TipoCampo.Integer, 0, null);

            Assert.False(nulo);
            Assert.Equal(esperado, resultado);
        }

        [Theory]
        [InlineData("12345", 2, 123.45f)]
        [InlineData("12345", 0, 12345f)]
        [InlineData("1.234,5", 1, 1234.5f)]
        public void Float_fields_use_implied_decimals(string valor, int decimais, float esperado)
        {
            bool nulo = true;
            object resultado = Util.ValorCampo(ref nulo, false, false, valor, TipoCampo.Float, decimais, null);

            Assert.False(nulo);
            Assert.Equal(esperado, (float)(decimal)resultado, 3);
        }

        [Theory]
        [InlineData("05032024", "ddmmyyyy", 2024, 3, 5, 0, 0)]
        [InlineData("202412312359", "yyyymmddhhnn", 2024, 12, 31, 23, 59)]
        public void Date_fields_follow_the_layout_format(string valor, string formato, int ano, int mes, int dia, int hora, int minuto)
        {
            bool nulo = true;
            object resultado = Util.ValorCampo(ref nulo, false, false, valor, TipoCampo.Date, 0, formato);

            Assert.False(nulo);
            Assert.Equal(new DateTime(ano, mes, dia, hora, minuto, 0), resultado);
        }

        [Theory]
        [InlineData("  ", TipoCampo.String)]
        [InlineData("", TipoCampo.Date)]
        [InlineData("abc", TipoCampo.Integer)]
        public void Blank_or_unreadable_values_are_flagged_null(string valor, TipoCampo tipo)
        {
            bool nulo = false;
            Util.ValorCampo(ref nulo, false, false, valor, tipo, 0, "ddmmyyyy");

            Assert.True(nulo);
        }

        [Fact]
        public void String_fields_are_trimmed_and_cleaned_when_the_layout_asks()
        {
            bool nulo = true;
            object resultado = Util.ValorCampo(ref nulo, true, true, "  Peça-01/A  ", TipoCampo.String, 0, null);

            Assert.False(nulo);
            Assert.Equal("Peça01A", resultado);
        }
    }
}
