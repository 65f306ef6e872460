/*
 * Writes one RECDSM file. The model gets its header document type and its RJD segments from
 * ScaArquivoRecdsmModulo, and a trailer line count is worked out from them. The file is then saved
 * in the SFTP output directory set for the request's Empresa and Revenda, and sent by name through
 * EnvioSFTPCores when the Ftp flag is set. Any exception is rethrown unchanged.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using System;
using System.IO;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoRecdsmService
    {
        /// <summary>
        /// Used as the header document type and also when building the output file name.
        /// </summary>
        private readonly string tipoDocumento = "RECDSM";

        public string GeraArquivo(ScaArquivoRecdsmRequest filtro)
        {
            var arquivoModulo = new ScaArquivoRecdsmModulo();

            ScaArquivoRecdsmRequest scaFiltro = new ScaArquivoRecdsmRequest();

            var geralService = new ScaGeralService();
            var arquivoService = new ScaArquivoService();

            try
            {
                var scaArquivoRecdsm = new ScaArquivoRecdsmModel();

                scaFiltro = filtro;
                scaArquivoRecdsm.SegmentoUnh.TipoDocumento = tipoDocumento;
                scaArquivoRecdsm.ListaSegmentoRjd = arquivoModulo.ObterListaSegmentoRjd(scaFiltro);
                // The trailer counts the RJD segments plus 3 fixed lines: 5 segments give "8", and
                // an empty list keeps "3".
                scaArquivoRecdsm.SegmentoUnt.TotalLinhas = "3";

                if (scaArquivoRecdsm.ListaSegmentoRjd.Any())
                {
                    scaArquivoRecdsm.SegmentoUnt.TotalLinhas =
                        (scaArquivoRecdsm.ListaSegmentoRjd.Count + 3).ToString();
                }
                
                var parametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
                // The full path is used for writing; only its file name is passed to the send
                // step.
                var dirArquivo = geralService.MontaNomeArquivoCoresSaida(parametro.DiretorioSaidaSftp, tipoDocumento);

                arquivoService.GravaArquivo(scaArquivoRecdsm, dirArquivo);

                if (scaFiltro.Ftp)
                {
                    arquivoService.EnvioSFTPCores(filtro.Empresa, filtro.Revenda, Path.GetFileName(dirArquivo), "RECDSM");
                }

                return $"Arquivo gerado com sucesso: {dirArquivo}";
            }
            catch (Exception e)
            {
                throw;
            }
        }
    }
}
