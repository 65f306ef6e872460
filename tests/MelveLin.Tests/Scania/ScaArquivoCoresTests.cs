/*
 * Writes a Cores file model to a temporary path with ScaArquivoService, reads the lines back and
 * parses each one with its own segment model, so the writer and the readers are checked against
 * each other.
 */
using System.IO;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using Xunit;

namespace MelveLin.Tests.Scania
{
    /// <summary>The Cores files the dealer sends: what ScaArquivoService writes, the segment readers read back.</summary>
    public class ScaArquivoCoresTests
    {
        [Fact]
        public void A_written_file_reads_back_through_the_segment_readers()
        {
            var arquivo = new ScaArquivoUrgr01Model();
            arquivo.SegmentoUnh.Concessionaria = "123";
            arquivo.SegmentoUnh.TipoDocumento = "R01";
            arquivo.SegmentoBgm.DataHora = "24030510153000";
            arquivo.SegmentoBgm.Data = "240305";
            arquivo.SegmentoUnt.TotalLinhas = "3";
            // GetTempFileName creates an empty file and the service writes over it. The file is
            // deleted right after it is read and before the asserts, so a failed assert leaves no
            // file behind.
            var caminho = Path.GetTempFileName();

            new ScaArquivoService().GravaArquivo(arquivo, caminho);
            var linhas = File.ReadAllLines(caminho);
            File.Delete(caminho);

            // There is one line per segment, UNH, BGM and UNT, in that order, which is why each
            // index is parsed with its own model.
            Assert.Equal(3, linhas.Length);
            var unh = new ScaSegmentoUnhModel(linhas[0]);
            // The reader gives back the dealer code with S in front and N behind, and the line
            // total padded with zeros to six digits, so these asserts expect the read forms and
            // not the values set above.
            Assert.Equal("S123N", unh.Concessionaria);
            Assert.Equal("R01", unh.TipoDocumento);
            Assert.Equal("24030510153000", new ScaSegmentoBgmModel(linhas[1]).DataHora);
            Assert.Equal("000003", new ScaSegmentoUntModel(linhas[2]).TotalLinhas);
        }
    }
}
