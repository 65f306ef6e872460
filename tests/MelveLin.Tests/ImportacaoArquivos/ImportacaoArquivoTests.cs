/*
 * Reads an imported file, given as bytes, into typed records by following a layout. The layout is
 * either fixed width or delimited, and each column names the record property it fills. The tests
 * cover files that end with a newline, and a record identifier that is empty or null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MelveLin.Modulos.ImportacaoArquivos;
using MelveLin.Utils.ImportacaoArquivos;
using Xunit;

namespace MelveLin.Tests.ImportacaoArquivos
{
    /// <summary>
    /// Reading of an imported file into records by its layout (no database).
    /// </summary>
    public class ImportacaoArquivoTests
    {
        /// <summary>
        /// Layout columns fill the properties whose names match DesPropriedade.
        /// </summary>
        public class Registro
        {
            public string Codigo { get; set; }
            public string Nome { get; set; }
        }

        /// <summary>
        /// When the last line passed in is an empty string, the file ends with a newline after its
        /// last real line.
        /// </summary>
        private static byte[] Arquivo(params string[] linhas)
            => Encoding.Default.GetBytes(string.Join(Environment.NewLine, linhas));

        [Theory]
        [InlineData("")]
        [InlineData(null)]
        public void A_fixed_width_file_ending_with_a_newline_is_read_without_its_blank_last_line(string identificador)
        {
            // In fixed-width files Posicao is the zero-based start and Tamanho the length.
            // "001ABCD" gives Codigo from characters 0 to 2, "001", and Nome from characters 3 to
            // 6, "ABCD".
            var layout = new LayoutArquivo
            {
                Tipo = TipoArquivo.ColunasFixas,
                IdentificadorRegistro = identificador,
                Colunas = new List<ColunaArquivo>
                {
                    new ColunaArquivo { DesPropriedade = "Codigo", Posicao = 0, Tamanho = 3 },
                    new ColunaArquivo { DesPropriedade = "Nome", Posicao = 3, Tamanho = 4 }
                }
            };

            var registros = new ImportacaoArquivoModulo().ObterListaCadastro<Registro>(Arquivo("001ABCD", "002EFGH", ""), layout);

            // There are two records and not three, so the empty text after the last newline was
            // skipped.
            Assert.Equal(new[] { "001", "002" }, registros.ConvertAll(r => r.Codigo));
            Assert.Equal(new[] { "ABCD", "EFGH" }, registros.ConvertAll(r => r.Nome));
        }

        [Fact]
        public void A_delimited_line_without_record_identifier_keeps_its_first_character()
        {
            // In delimited files Posicao is the 1-based field number, so "10;ABC" gives field 1,
            // "10", and field 2, "ABC".
            var layout = new LayoutArquivo
            {
                Tipo = TipoArquivo.Delimitado,
                Delimitador = ";",
                IdentificadorRegistro = "",
                Colunas = new List<ColunaArquivo>
                {
                    new ColunaArquivo { DesPropriedade = "Codigo", Posicao = 1 },
                    new ColunaArquivo { DesPropriedade = "Nome", Posicao = 2 }
                }
            };

            var registros = new ImportacaoArquivoModulo().ObterListaCadastro<Registro>(Arquivo("10;ABC", "20;DEF", ""), layout);

            // If the first character were removed as a record identifier, Codigo would read "0"
            // and "0" here.
            Assert.Equal(new[] { "10", "20" }, registros.ConvertAll(r => r.Codigo));
            Assert.Equal(new[] { "ABC", "DEF" }, registros.ConvertAll(r => r.Nome));
        }
    }
}
