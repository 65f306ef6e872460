/*
 * Imports ENVGAV files fetched over SFTP. The static entry point loads the company/branch
 * parameters and SFTP password, lists the pending files and splits each file into EFI segments. It
 * stores each segment whose dealer number resolves to a company and branch. After a file's
 * segments are handled, the file is copied through CopiaArquivoLidos and a Cores log is written.
 * Errors raised inside the file loop are logged and returned as the message rather than thrown.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Generics;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using System;
using MelveLin.Utils.Enums;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvgavService
    {
        /// <summary>
        /// Database module used for the dealer lookup and the segment insert. The static method can
        /// reach it only through an instance it creates itself.
        /// </summary>
        private ScaArquivoEnvgavModulo scaArquivoEnvgavBDModulo { get; set; }
        /// <summary>
        /// Protected, so outside callers can't build the service. The static entry point builds its
        /// own instance to get at the module.
        /// </summary>
        protected ScaArquivoEnvgavService()
        {
            this.scaArquivoEnvgavBDModulo = new ScaArquivoEnvgavModulo();
        }
        public static void ProcessaArquivoEnvgav(ScaArquivoEnvgavRequest filtro, out string messageRetorno)
        {
            ScaArquivoCoresSftpService<ScaArquivoEnvgavRequest> scaArquivoCoresSftp = new ScaArquivoCoresSftpService<ScaArquivoEnvgavRequest>(filtro, "ENVGAV", "RECLAMACAO GARANTIA", 'E');            ScaArquivoCoresDadosService scaArquivoCoresDadosModulo = new ScaArquivoCoresDadosService();
            ScaSislogService scaSislogService = new ScaSislogService();
            ScaArquivoEnvgavEmpresaRevendaResult revendaResult = new ScaArquivoEnvgavEmpresaRevendaResult();
            ScaParametroService conf = new ScaParametroService();
            // Parameter loading and checking run before the try block, so a failure here
            // propagates to the caller instead of being logged as a Cores error.
            ScaParametroModel parametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel() { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            parametro.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            conf.VerificaParametrosCores(parametro, filtro.Ftp);
            ScaArquivoEnvgavService scaArquivoEnvgavModulo = new ScaArquivoEnvgavService();

            try
            {
                var ListaArquivos = scaArquivoCoresSftp.RetornaListaArquivos(parametro);
                if (ListaArquivos != null && ListaArquivos.Count > 0)
                {
                    foreach (var arquivo in ListaArquivos)
                    {
                        var listaSegmentos = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEfiModel>(arquivo, "EFI");
                        foreach (var segmento in listaSegmentos)
                        {
                            string numeroDN = segmento.CodConcMatriz.ToString();
                            // Each segment is looked up separately by its CodConcMatriz text. A
                            // null result skips the segment silently, so only segments whose
                            // dealer resolves are stored.
                            revendaResult = scaArquivoEnvgavModulo.ObterEmpresaRevenda(numeroDN);
                            if (revendaResult != null)
                            {
                                segmento.Empresa = revendaResult.Empresa;
                                segmento.Revenda = revendaResult.Revenda;
                                scaArquivoEnvgavModulo.scaArquivoEnvgavBDModulo.CriaRegistroScaSegmentoEnvgav(segmento);
                            }
                        }
                        // Runs once per file, after all its segments. A file that throws midway is
                        // neither copied nor logged as read.
                        scaArquivoCoresDadosModulo.CopiaArquivoLidos(arquivo, parametro);
                        scaSislogService.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, 5);
                    }
                    messageRetorno = "Arquivo(s) (ENVGAV) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (ENVGAV) foi encontrado!";
                }

            }
            catch (Exception e)
            {
                // Only the exception message is kept. The exception is swallowed, so the caller
                // sees the failure only through messageRetorno.
                scaSislogService.GravaLogCoresErro(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, new Exception(e.Message), 5);
                messageRetorno = e.Message;
            }
        }
        /// <summary>
        /// Pass-through to the database module; the caller treats a null result as an unknown
        /// dealer and skips the segment.
        /// </summary>
        public ScaArquivoEnvgavEmpresaRevendaResult ObterEmpresaRevenda(string numeroDN)
        {
            return this.scaArquivoEnvgavBDModulo.ObterEmpresaRevenda(numeroDN);
        }
    }
}
