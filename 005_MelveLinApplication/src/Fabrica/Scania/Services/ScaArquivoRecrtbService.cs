/*
 * Writes one RECRTB file from the RQC segments returned by ScaArquivoRecrtbModulo. The trailer
 * line count is set from the segment total, and the file is saved in the SFTP output directory set
 * for the request's Empresa and Revenda. When the request's Ftp flag is set, it is also sent by
 * name through EnvioSFTPCores. Exceptions are rethrown as they are.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using System;
using System.IO;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoRecrtbService 
    { 
        private readonly string tipoDocumento = "RECRTB";
        
        /// <summary>
        /// Instance field overwritten on each call by the parameter lookup below.
        /// </summary>
        private ScaParametroModel parametro = new ScaParametroModel();

        public string GeraArquivo(ScaArquivoRecrtbRequest filtro)
        {
            var arquivoService = new ScaArquivoService();
            var arquivosModulo = new ScaArquivoRecrtbModulo();

            ScaArquivoRecrtbRequest scaFiltro = new ScaArquivoRecrtbRequest();

            var geralService = new ScaGeralService();

            try
            {
                var scaArquivoRecrtbModel = new ScaArquivoRecrtbModel();

                scaFiltro = filtro;
                scaArquivoRecrtbModel.SegmentoUnh.TipoDocumento = tipoDocumento;
                scaArquivoRecrtbModel.ListaSegmentoRqc = arquivosModulo.ObterListaSegmentoRqc(scaFiltro);
                // The trailer adds 3 fixed lines to the RQC segments: 6 segments give "9", and
                // none give "3". The list must be non-null.
                scaArquivoRecrtbModel.SegmentoUnt.TotalLinhas =
                    (scaArquivoRecrtbModel.ListaSegmentoRqc.Count + 3).ToString();

                parametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
                var dirArquivo = geralService.MontaNomeArquivoCoresSaida(parametro.DiretorioSaidaSftp, tipoDocumento);

                // Writing comes before the optional send, so the local file exists whether or not
                // the transfer succeeds.
                arquivoService.GravaArquivo(scaArquivoRecrtbModel, dirArquivo);

                if (scaFiltro.Ftp)
                {
                    arquivoService.EnvioSFTPCores(filtro.Empresa, filtro.Revenda, Path.GetFileName(dirArquivo), "RECRTB");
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
