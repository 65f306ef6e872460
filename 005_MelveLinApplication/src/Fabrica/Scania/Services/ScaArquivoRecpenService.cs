/*
 * Writes one RECPEN file from the RJE segments returned by ScaArquivoRecpenModulo. It counts the
 * trailer lines, saves the file in the SFTP output directory set for the request's Empresa and
 * Revenda, and sends it through EnvioSFTPCores when the Ftp flag is set. Exceptions propagate
 * unchanged.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.IO;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoRecpenService
    {
        private readonly string tipoDocumento = "RECPEN";

        /// <summary>
        /// Each call replaces this instance field with the parameter record for the request's
        /// company and dealer.
        /// </summary>
        private ScaParametroModel parametro = new ScaParametroModel();

        public string GeraArquivo(ScaArquivoRecpenRequest filtro)
        {
            var arquivoService = new ScaArquivoService();

            var arquivosModulo = new ScaArquivoRecpenModulo();

            ScaArquivoRecpenRequest scaFiltro = new ScaArquivoRecpenRequest();

            var geralService = new ScaGeralService();

            try
            {
                var scaArquivoRecpen = new ScaArquivoRecpenModel();

                scaFiltro = filtro;
                scaArquivoRecpen.SegmentoUnh.TipoDocumento = tipoDocumento;
                scaArquivoRecpen.ListaSegmentoRje = arquivosModulo.ObterListaSegmentoRje(scaFiltro);
                // The trailer counts RJE segments plus 3 fixed lines, so 2 segments give "5". A
                // null list would throw here, because Count is read without a check.
                scaArquivoRecpen.SegmentoUnt.TotalLinhas = (scaArquivoRecpen.ListaSegmentoRje.Count + 3).ToString();

                parametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
                // The path is written in full; only Path.GetFileName of it is handed to the send
                // step.
                var dirArquivo = geralService.MontaNomeArquivoCoresSaida(parametro.DiretorioSaidaSftp ,tipoDocumento);

                arquivoService.GravaArquivo(scaArquivoRecpen, dirArquivo);

                if (scaFiltro.Ftp)
                {
                    arquivoService.EnvioSFTPCores(filtro.Empresa, filtro.Revenda, Path.GetFileName(dirArquivo), "RECPEN");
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
