/*
 * Imports ENVCAT files for a company and branch: it loads the SFTP and color parameters, lists the
 * files to process, reads each file's EWH segments and creates or updates one warranty campaign
 * record per segment. After a file's segments are handled, the file is copied and a success log
 * entry is written. Any failure inside the loop is logged as an error and then rethrown to the
 * caller.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvcatService : BaseModulo
    {
        /// <summary>
        /// The constructor is protected, so the public static ProcessaArquivoEnvcat is the way into
        /// this class.
        /// </summary>
        protected ScaArquivoEnvcatService()
        {
        }

        public static void ProcessaArquivoEnvcat(ScaArquivoEnvcatRequest filtro, out string messageRetorno)
        {
            var scaArquivoCoresSftpSrv = new ScaArquivoCoresSftpService<ScaArquivoEnvcatRequest>(filtro, "ENVCAT", "CAMPANHA GARANTIA", 'E');
            var scaArquivoCoresDadosSrv = new ScaArquivoCoresDadosService();
            var scaSislogSrv = new ScaSislogService();
            var scaCampanhaGarantiaSrv = new ScaCampanhaGarantiaService();
            var scaParametroSrv = new ScaParametroService();
            // The parameter record and its SFTP password come from separate queries on new service
            // instances, and both run before the try block. A failure here or in the check below
            // is not written to the error log.
            var scaParametroModel = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            scaParametroModel.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });

            scaParametroSrv.VerificaParametrosCores(scaParametroModel, filtro.Ftp);
            // The existing campaigns for the company and branch are loaded once, before any file
            // is listed.
            var lstScaCampanhaGarantiaModel = new ScaCampanhaGarantiaService().ObterListaScaCampanhaGarantia(filtro.Empresa, filtro.Revenda);
            try
            {
                //Verificar os "EWH"
                var arquivosAProcessar = scaArquivoCoresSftpSrv.RetornaListaArquivos(scaParametroModel);
                // A null or empty file list ends with the "none found" message and writes no log.
                if (arquivosAProcessar != null && arquivosAProcessar.Count > 0)
                {
                    foreach (var oScaArquivoModel in arquivosAProcessar)
                    {
                        // Only lines of the EWH segment type become models. Each one carries the
                        // campaign and product codes used as the key below.
                        var lstEWH = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEwhModel>(oScaArquivoModel, "EWH");
                        foreach (ScaSegmentoEwhModel segEwh in lstEWH)
                        {
                            var ScaCampanhaGarantiaModel = new ScaCampanhaGarantiaModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda, CodCampanha = segEwh.CodCampanha, CodProduto = segEwh.CodProduto };
                            // The lookup runs against the list loaded once before any file is
                            // read; campaigns created earlier in this same run are added to it
                            // so they are updated rather than created again.
                            var oScaCampanhaGarantiaModel = lstScaCampanhaGarantiaModel.Find(x => x.Empresa == filtro.Empresa && x.CodCampanha == segEwh.CodCampanha && x.CodProduto == segEwh.CodProduto);
                            // The match key is company, campaign code and product code. The update
                            // filter on the next lines uses the same three fields.
                            if (oScaCampanhaGarantiaModel != null)
                            {
                                var filter = new ScaCampanhaGarantiaBaseModel { Empresa = filtro.Empresa, CodCampanha = segEwh.CodCampanha, CodProduto = segEwh.CodProduto };
                                scaCampanhaGarantiaSrv.AlteraRegistroScaCampanhaGarantia(ScaCampanhaGarantiaModel, filter);
                            }
                            else
                            {
                                scaCampanhaGarantiaSrv.CriaRegistroScaCampanhaGarantia(ScaCampanhaGarantiaModel);
                                lstScaCampanhaGarantiaModel.Add(ScaCampanhaGarantiaModel);
                            }
                        }
                        // This runs once per file, after all of its segments are saved. If a
                        // segment fails, the file is not copied and no success log is written for
                        // it.
                        scaArquivoCoresDadosSrv.CopiaArquivoLidos(oScaArquivoModel, scaParametroModel);
                        scaArquivoCoresSftpSrv.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CAMPANHA GARANTIA";
                        scaSislogSrv.GravaLogCores(scaArquivoCoresSftpSrv.scaDadosArquivoCores, scaParametroModel, 5);
                    }
                    messageRetorno = "Arquivo(s) (ENVCAT) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (ENVCAT) foi encontrado!";
                }
            }
            catch (System.Exception ex)
            {
                // The file description is set again so the error log entry carries the same label
                // as the success entry.
                scaArquivoCoresSftpSrv.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CAMPANHA GARANTIA";
                scaSislogSrv.GravaLogCoresErro(scaArquivoCoresSftpSrv.scaDadosArquivoCores, scaParametroModel, new System.Exception("Erro processamento: " + ex.Message), 5);
                messageRetorno = ex.Message;
                // A bare throw rethrows the original exception with its stack trace.
                throw;
            }
        }
    }
}
