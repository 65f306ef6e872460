/*
 * Writes one RECGAR file from the RC segments built by ScaArquivoRecgarModulo.MontaDados. It puts
 * a trailer line count on the model and saves it in the SFTP output directory set for the
 * request's Empresa and Revenda. When the request's Ftp flag is set, the file is then sent by name
 * through EnvioSFTPCores. Exceptions propagate unchanged.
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
    public class ScaArquivoRecgarService
    {
        private readonly string tipoDocumento = "RECGAR";

        public string GeraArquivo(ScaArquivoRecgarRequest filtro)
        {
            var scaParametro = new ScaParametroModel();
            var arquivosService = new ScaArquivoService();
            var arquivosModulo = new ScaArquivoRecgarModulo();

            ScaArquivoRecgarRequest scaFiltro = new ScaArquivoRecgarRequest();

            var geralService = new ScaGeralService();

            try
            {
                var scaArquivoRecgar = new ScaArquivoRecgarModel();

                scaFiltro = filtro;
                scaArquivoRecgar.SegmentoUnh.TipoDocumento = tipoDocumento;
                scaArquivoRecgar.ListaSegmentoRc = arquivosModulo.MontaDados(scaFiltro);
                // An empty RC list leaves the trailer at "2". Otherwise each RC segment counts as
                // two lines plus 4 fixed ones, so 3 segments give 3*2+4 = "10".
                scaArquivoRecgar.SegmentoUnt.TotalLinhas = "2";

                if (scaArquivoRecgar.ListaSegmentoRc.Any())
                {
                    scaArquivoRecgar.SegmentoUnt.TotalLinhas = ((scaArquivoRecgar.ListaSegmentoRc.Count * 2) + 4).ToString();
                }

                // The parameter lookup runs only after the segments are built, so a failure in
                // MontaDados stops before any path is made.
                scaParametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
                var dirArquivo = geralService.MontaNomeArquivoCoresSaida(scaParametro.DiretorioSaidaSftp, tipoDocumento);

                arquivosService.GravaArquivo(scaArquivoRecgar, dirArquivo);

                // The file is already on disk before the send, so a failed send leaves it in place
                // and the exception reaches the caller.
                if (scaFiltro.Ftp)
                {
                    arquivosService.EnvioSFTPCores(filtro.Empresa, filtro.Revenda, Path.GetFileName(dirArquivo), "RECGAR");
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
