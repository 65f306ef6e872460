/*
 * Imports ENVGAC warranty-critique files for the dealer in the request, using the same SFTP file
 * service, parameter setup and log service as the other Scania imports. For each EDG segment, it
 * finds the parameter record whose dealer number matches the segment. It then requires that the
 * segment's service order resolves to a contact for that company and dealer. A warranty-critique
 * record keyed by company, dealer and head-office claim number is inserted or updated from the
 * segment. Segments with no matching service order are logged, each file is passed to
 * CopiaArquivoLidos and logged, and failures are logged and rethrown.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// The processing method is static, so callers use it without creating an instance of this
    /// class.
    /// </summary>
    public class ScaArquivoEnvgacService : BaseModulo
    {
        /// <summary>
        /// The result text goes out through messageRetorno, which is set only when the run
        /// completes; on an exception the caller gets the rethrown error instead.
        /// </summary>
        public static void ProcessaArquivoEnvgac(ScaArquivoEnvgacRequest filtro, out String messageRetorno)
        {
            ScaArquivoCoresDadosService scaArquivoService = new ScaArquivoCoresDadosService();
            ScaSislogService sislogServico = new ScaSislogService();
            ScaParametroService scaParametroService = new ScaParametroService();
            ScaCriticaGarantiaService scaCriticaGarantiaService = new ScaCriticaGarantiaService();
            //Cria um novo servico de cores que será utilizado por outros processos
            ScaArquivoCoresSftpService<ScaArquivoEnvgacRequest> scaService = new ScaArquivoCoresSftpService<ScaArquivoEnvgacRequest>(filtro, "ENVGAC", "CRITICA GARANTIA", 'E');

            ScaParametroBaseModel scaParametroEntity = new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda };
            // The password and paths are stored on this model before RetornaListaArquivos reads
            // them, so this setup must come first.
            ScaParametroModel scaParametroModel = new ScaParametroService().ObterRegistroScaParametro(scaParametroEntity);

            //Busca senha do SFTP na SRC
            scaParametroModel.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            //Controi movimentos SFTP e LOCAL.
            scaParametroService.VerificaParametrosCores(scaParametroModel, filtro.Ftp);

            // Both lists are loaded once, before any file is read; claims inserted during this
            // run are added to the claim list as they are created.
            List<ScaParametroModel> lstscaParametroModel = new ScaParametroService().ObterListaScaParametro();
            List<ScaCriticaGarantiaModel> lstScaCriticaGarantiaModel = new ScaCriticaGarantiaService().ObterListaScaCriticaGarantia();

            // Only the file listing and processing are guarded; errors while loading parameters or
            // lists are not written to the error log.
            try
            {
                List<ScaArquivoModel> listaIsot015 = scaService.RetornaListaArquivos(scaParametroModel);
                if (listaIsot015 != null && listaIsot015.Count > 0)
                {
                    foreach (ScaArquivoModel arquivo in listaIsot015)
                    {
                        // Only lines of type EDG become segments.
                        foreach (ScaSegmentoEdgModel segEdg in ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEdgModel>(arquivo, "EDG"))
                        {
                            // Compares the segment's dealer code as text with NumeroDn across all
                            // parameter records; with no match the segment is dropped silently.
                            ScaParametroModel validaParametro = lstscaParametroModel.Find(x => x.NumeroDn == segEdg.CodigoRevenda.ToString());

                            if (validaParametro != null)
                            {
                                // The claim lookup uses company, dealer and head-office claim
                                // number, the same three fields used for the update below.
                                ScaCriticaGarantiaModel criticaGarantiaEntity = lstScaCriticaGarantiaModel.Find(x => x.Empresa == validaParametro.Empresa && x.Revenda == validaParametro.Revenda && x.NroReclamacaoMatriz == segEdg.NroReclamacaoMatriz);

                                //Busca se o contato já existe em outra base
                                long codigoContato = new OfiOrdemServicoModulo().ObterContato(validaParametro.Empresa, validaParametro.Revenda, segEdg.NroOs);

                                // A positive contact code is the only check on the service order;
                                // the code itself is not stored. A return of 0 sends the segment
                                // to the not-found log.
                                if (codigoContato > 0)
                                {
                                    //Monta entity - Aqui será validado se é inclusao ou alteração

                                    ScaCriticaGarantiaModel entity = new ScaCriticaGarantiaModel();
                                    // Company and dealer come from the matched parameter record,
                                    // not from the request, so one file can write rows for several
                                    // dealers.
                                    entity.Empresa = validaParametro.Empresa;
                                    entity.Revenda = validaParametro.Revenda;
                                    entity.NroReclamacaoMatriz = segEdg.NroReclamacaoMatriz;
                                    entity.AnoReclamacaoMatriz = segEdg.AnoReclamacaoMatriz;
                                    entity.NroReclamacaoRevenda = segEdg.NroReclamacaoRevenda;
                                    entity.AnoReclamacaoRevenda = segEdg.AnoReclamacaoRevenda;
                                    entity.NroOs = segEdg.NroOs;
                                    entity.Chassi = segEdg.Chassi;
                                    entity.Motor = segEdg.Motor;
                                    entity.CodCritica = segEdg.CodigoCritica;
                                    entity.DescCritica = segEdg.DescricaoCritica;

                                    // CRUD
                                    if (criticaGarantiaEntity != null)
                                    {
                                        // On update, the list entry is not replaced; the list only
                                        // serves to decide between insert and update.
                                        ScaCriticaGarantiaBaseModel findScaCriticaGarantiaModel = new ScaCriticaGarantiaBaseModel();
                                        findScaCriticaGarantiaModel.Empresa = validaParametro.Empresa;
                                        findScaCriticaGarantiaModel.Revenda = validaParametro.Revenda;
                                        findScaCriticaGarantiaModel.NroReclamacaoMatriz = segEdg.NroReclamacaoMatriz;
                                        scaCriticaGarantiaService.AlteraRegistroScaCriticaGarantia(entity, findScaCriticaGarantiaModel);
                                    }
                                    else
                                    {
                                        // Adding the new claim to the list makes a repeat of the
                                        // same claim later in this run take the update path.
                                        scaCriticaGarantiaService.CriaRegistroScaCriticaGarantia(entity);
                                        lstScaCriticaGarantiaModel.Add(entity);
                                    }
                                }
                                else
                                {

                                    // Overwrites the shared description so this log entry names
                                    // the missing service order.
                                    scaService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CRITICA GARANTIA - Ordem de Serviço " + segEdg.NroOs + " não encontrada.";
                                    sislogServico.GravaLogCores(scaService.scaDadosArquivoCores, scaParametroModel, 5); // 5-DMS
                                }
                            }
                        }
                        // Runs after all segments of the file, whether or not any were logged as
                        // not found.
                        scaArquivoService.CopiaArquivoLidos(arquivo, scaParametroModel);
                        //Grava Log
                        sislogServico.GravaLogCores(scaService.scaDadosArquivoCores, scaParametroModel, 5);
                    }
                    messageRetorno = "Arquivo(s) (ENVGAC) processado(s) com sucesso!";
                }
                else
                {
                    // A null or empty file list ends here without any log entry.
                    messageRetorno = "Nenhum Arquivo (ENVGAC) foi encontrado!";
                }
            }
            catch (Exception e)
            {
                // The log gets a wrapped copy holding only the prefixed message; the original
                // exception is rethrown unchanged.
                string descricao = "Erro processamento: " + e.Message;
                sislogServico.GravaLogCoresErro(scaService.scaDadosArquivoCores, scaParametroModel, new Exception(descricao), 5);
                throw;
            }
        }
    }
}
