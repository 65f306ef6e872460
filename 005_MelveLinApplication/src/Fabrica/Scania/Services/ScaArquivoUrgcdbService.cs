using MelveLin.Fabrica.Ixrano.Modulos;
using System.IO;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Results.Fabrica.Scania;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Generates the scheduled Cores file URGCDB (customer base: the RMA segments of
    /// ScaArquivoUrgcdbModulo) into the branch's SFTP output folder and sends it to the Cores SFTP.
    /// </summary>
    public class ScaArquivoUrgcdbService
    {
        /// <summary>
        /// Document type written into the UUU and UNH segments and passed to the SFTP send.
        /// </summary>
        readonly string tipoDocumento = "URGCDB";

        public ScaErroResult GeraArquivo(ScaParametroModel parametro)
        {
            ScaArquivoService servico = new ScaArquivoService();
            ScaArquivoUrgcdbModulo modulo = new ScaArquivoUrgcdbModulo();
            ScaGeralService geralService = new ScaGeralService();

            ScaArquivoUrgcdbModel beltaroModelo = new ScaArquivoUrgcdbModel();
            beltaroModelo.SegmentoUuu.TipoDocumento = this.tipoDocumento;
            beltaroModelo.SegmentoUnh.TipoDocumento = this.tipoDocumento;
            beltaroModelo.ListaSegmentoRma = modulo.ObterListaSegmentoRma(parametro);
            // Line count for the UNT trailer: the RMA segments plus the UNH, BGM and UNT lines,
            // as in the other Cores output files.
            beltaroModelo.SegmentoUnt.TotalLinhas = (beltaroModelo.ListaSegmentoRma.Count + 3).ToString();

            string nomeArquivo = geralService.MontaNomeArquivoCoresSaida(parametro.DiretorioSaidaSftp, tipoDocumento);
            servico.GravaArquivo(beltaroModelo, nomeArquivo);

            servico.EnvioSFTPCores(parametro.Empresa, parametro.Revenda, Path.GetFileName(nomeArquivo), tipoDocumento);

            return new ScaErroResult
            {
                StatusCode = "200",
                Mensagem = "Arquivo gerado com sucesso: " + nomeArquivo
            };
        }
    }
}
