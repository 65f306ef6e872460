/*
 * HonBaixaTitulosGarantiaModulo reads an uploaded comma-separated file of eight fields per line
 * and keeps only the lines with status P. PreparaCadastroHonMovimento turns one title line into a
 * movement, ObterParametroBaixaTituloGarantia picks a title parameter by action, status and debit
 * or credit, and ObterBrirazoSegunda moves a date to a Monday. The module is built without a
 * context, so the upload checks must fail before any data access.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Lorneren.Modulo;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The Lorneren warranty-title file (comma lines, status P) and the rules that turn a line into a movement.</summary>
    public class LornerenBaixaTitulosGarantiaTests
    {
        private static IFormFileCollection Arquivo(string conteudo)
        {
            // The text's UTF-8 bytes become a single form file, which is the shape the upload
            // reads from a request.
            var bytes = Encoding.UTF8.GetBytes(conteudo);
            return new FormFileCollection { new FormFile(new MemoryStream(bytes), 0, bytes.Length, "arquivo", "titulos.csv") };
        }

        /// <summary>
        /// ThrowsAny also accepts types derived from BeltaroException.
        /// </summary>
        private static BeltaroException Erro(string conteudo) =>
            Assert.ThrowsAny<BeltaroException>(() => new HonBaixaTitulosGarantiaModulo().UploadArqBaixaTitulosGarantia(Arquivo(conteudo)));

        [Fact]
        public void Upload_rejects_empty_files_short_lines_and_files_without_paid_titles()
        {
            var vazio = Erro("");
            // An empty text gives a zero-length file, which is refused with 412.
            Assert.Equal("Nenhum arquivo enviado ou arquivo vazio.", vazio.Message);
            Assert.Equal(412, vazio.GetStatusCode());

            // A line with fewer than the eight fields rejects the whole upload.
            Assert.Equal(500, Erro("1234,20240310,55012-3,PAGTO,100.00,C,20240315\n").GetStatusCode());

            // Only status "P" lines are imported; blank lines are skipped.
            var semPagos = Erro("1234,20240310,55012-3,PAGTO,100.00,C,20240315,N\n\n1234,20240310,55013-1,PAGTO,50.00,D,20240315,X\n");
            // Neither N nor X is P, and the blank line is skipped, so no title is left to import.
            Assert.Equal("Não exitem Títulos a serem baixados.", semPagos.Message);
            Assert.Equal(412, semPagos.GetStatusCode());
        }

        [Fact]
        public void A_title_line_becomes_a_movement_with_invoice_number_and_series_from_the_document()
        {
            var cultura = CultureInfo.CurrentCulture;
            // Under pt-BR the comma is the decimal separator, so reading "1500.75" as 1500.75
            // shows that the value is parsed with a point whatever the culture.
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");   // the culture Startup sets
            try
            {
                var modulo = new HonBaixaTitulosGarantiaModulo();
                var titulo = new HonBaixaTituloGarantia2RModel
                {
                    DealerNumber = "1234", DataMovimento = "20240310", Documento = "55012-3/01", Historico = "PAGTO GARANTIA",
                    Valor = "1500.75", DebitoCredito = "C", DataPagamento = "20240315", Status = "P"
                };

                // Empresa 1 and revenda 2 come from the caller, the history code is copied as
                // given, and the dealer number text 1234 becomes NumeroDn.
                var movimento = modulo.PreparaCadastroHonMovimento(titulo, "PAGTOGARANTIA", 1, 2);

                Assert.Equal((1, 2, 1234), (movimento.Empresa, movimento.Revenda, movimento.NumeroDn));
                Assert.Equal("55012-3", movimento.Documento);            // the "/" suffix is cut
                Assert.Equal(55012m, movimento.NumeroNotaFiscal);         // before the "-"
                Assert.Equal("3", movimento.SerieNotaFiscal);             // after the "-"
                Assert.Equal(1500.75m, movimento.Valor);                  // "." is the decimal point
                Assert.Equal('C', movimento.Dc);
                // Both dates are read as yyyyMMdd, so 20240315 becomes 15 March 2024.
                Assert.Equal(new DateTime(2024, 3, 15), movimento.DtaPagamento);
                Assert.Equal(new DateTime(2024, 3, 10), movimento.DtaMovimento);
                Assert.Equal("PAGTOGARANTIA", movimento.CodHistorico);

                // Without "-" the whole document is the invoice, series "0"; dates not in yyyyMMdd stay empty.
                var semSerie = modulo.PreparaCadastroHonMovimento(new HonBaixaTituloGarantia2RModel
                {
                    DealerNumber = "1234", DataMovimento = "10/03/2024", Documento = "77881", Historico = "H",
                    Valor = "20", DebitoCredito = "D", DataPagamento = "2024-03-15", Status = "P"
                }, "H", 1, 2);

                Assert.Equal((77881m, "0"), (semSerie.NumeroNotaFiscal, semSerie.SerieNotaFiscal));
                Assert.Null(semSerie.DtaPagamento);
                Assert.Null(semSerie.DtaMovimento);
            }
            finally
            {
                // Restoring the culture keeps later tests in this process from running under
                // pt-BR.
                CultureInfo.CurrentCulture = cultura;
            }
        }

        [Fact]
        public void Payment_release_falls_on_the_next_monday_or_the_same_monday()
        {
            var modulo = new HonBaixaTitulosGarantiaModulo();

            // 17, 13 and 16 March 2024 fall on a Sunday, a Wednesday and a Saturday, and all move
            // to Monday the 18th; the 18th itself stays as it is.
            Assert.Equal(new DateTime(2024, 3, 18), modulo.ObterBrirazoSegunda(new DateTime(2024, 3, 17)));   // Sunday
            Assert.Equal(new DateTime(2024, 3, 18), modulo.ObterBrirazoSegunda(new DateTime(2024, 3, 13)));   // Wednesday
            Assert.Equal(new DateTime(2024, 3, 18), modulo.ObterBrirazoSegunda(new DateTime(2024, 3, 16)));   // Saturday
            Assert.Equal(new DateTime(2024, 3, 18), modulo.ObterBrirazoSegunda(new DateTime(2024, 3, 18)));   // Monday
        }

        [Fact]
        public void Title_parameters_map_advances_and_BC_by_debit_or_credit()
        {
            // There is one parameter per document type, so each lookup is identified by the
            // TipoDocumento it returns.
            var parametros = new List<HonParametrosTitulosBaixarModel>();
            foreach (var tipo in new[] { "AR", "AP", "BR", "BP", "AD" })
                parametros.Add(new HonParametrosTitulosBaixarModel { TipoDocumento = tipo });
            var modulo = new HonBaixaTitulosGarantiaModulo();

            Assert.Equal("AR", modulo.ObterParametroBaixaTituloGarantia(parametros, "BC", 'G', 'C').TipoDocumento);   // status G wins over the action
            Assert.Equal("AP", modulo.ObterParametroBaixaTituloGarantia(parametros, "AR", 'G', 'D').TipoDocumento);
            // Under any status other than G, action BC chooses BR on credit and BP on debit.
            Assert.Equal("BR", modulo.ObterParametroBaixaTituloGarantia(parametros, "BC", 'C', 'C').TipoDocumento);
            Assert.Equal("BP", modulo.ObterParametroBaixaTituloGarantia(parametros, "BC", 'P', 'D').TipoDocumento);
            // AD maps to itself, while an unknown action finds nothing and gives null.
            Assert.Equal("AD", modulo.ObterParametroBaixaTituloGarantia(parametros, "AD", 'P', 'C').TipoDocumento);
            Assert.Null(modulo.ObterParametroBaixaTituloGarantia(parametros, "XX", 'P', 'C'));
        }
    }
}
