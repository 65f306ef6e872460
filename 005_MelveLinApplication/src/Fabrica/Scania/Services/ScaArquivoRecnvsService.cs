/*
 * Writes one RECNVS file from the RJF segments returned by ScaArquivoRecnvsModulo. The trailer
 * line count is taken straight from the list size, and the file is saved in the SFTP output
 * directory set for the request's Empresa and Revenda. When the Ftp flag is set, the saved file is
 * sent by name through EnvioSFTPCores. Exceptions are rethrown unchanged.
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
    public class ScaArquivoRecnvsService
    {
        private readonly string tipoDocumento = "RECNVS";
        
        /// <summary>
        /// Instance state that each call overwrites with the parameter record for that request's
        /// Empresa and Revenda.
        /// </summary>
        private ScaParametroModel parametro = new ScaParametroModel();

        public string GeraArquivo(ScaArquivoRecnvsRequest filtro)
        {
            var arquivoService = new ScaArquivoService();
            var arquivosModulo = new ScaArquivoRecnvsModulo();

            ScaArquivoRecnvsRequest scaFiltro = new ScaArquivoRecnvsRequest();

            var geralService = new ScaGeralService();

            try
            {
                var scaArquivoRecnvsModel = new ScaArquivoRecnvsModel();

                scaFiltro = filtro;
                scaArquivoRecnvsModel.SegmentoUnh.TipoDocumento = tipoDocumento;
                scaArquivoRecnvsModel.ListaSegmentoRjf = arquivosModulo.ObterListaSegmentoRjf(scaFiltro);
                // The trailer is the RJF segments plus 3, with no empty-list branch: 0 segments
                // give "3" and 4 give "7". The list must not be null, since Count is read
                // directly.
                scaArquivoRecnvsModel.SegmentoUnt.TotalLinhas =
                    (scaArquivoRecnvsModel.ListaSegmentoRjf.Count + 3).ToString();

                parametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
                var dirArquivo = geralService.MontaNomeArquivoCoresSaida(parametro.DiretorioSaidaSftp, tipoDocumento);

                // The file is written before any send, so it stays on disk even if the SFTP step
                // fails.
                arquivoService.GravaArquivo(scaArquivoRecnvsModel, dirArquivo);

                if (scaFiltro.Ftp)
                {
                    arquivoService.EnvioSFTPCores(filtro.Empresa, filtro.Revenda, Path.GetFileName(dirArquivo), "RECNVS");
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
