/*
 * Imports ENVESC repurchase-authorization files for the company and dealer in the request. It
 * first loads that dealer's parameters and SFTP password and prepares the SFTP and local paths. It
 * then reads the ESC segments of every listed file. Each segment is matched to a parameter record
 * by dealer number and has its stock item resolved. An ideal-classification record keyed by
 * company, dealer and classification id is then inserted or updated. Segments with an unknown item
 * are logged and skipped, and each finished file is passed to CopiaArquivoLidos and logged, while
 * any failure is logged as an error and rethrown.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvescService
    {
        /// <summary>
        /// The protected constructor blocks outside instantiation; the work is done through the
        /// static method alone.
        /// </summary>
        protected ScaArquivoEnvescService() { }
        /// <summary>
        /// Returns a status text only when the run completes; finding no files yields the "Nenhum
        /// Arquivo" text, and failures are rethrown rather than returned.
        /// </summary>
        public static String ImportarArquivo(ScaArquivoCoresBaseRequest filtro)
        {
            // Every service here is created per call, so nothing is kept between runs except what
            // the services persist.
            ScaParametroService scaParametroService = new ScaParametroService();
            ScaSislogService sislogServico = new ScaSislogService();
            ScaArquivoCoresDadosService scaArquivoService = new ScaArquivoCoresDadosService();
            ScaClassificacaoIdealPecaService scaClassificacaoIdealPecaService = new ScaClassificacaoIdealPecaService();
            //Cria um novo servico de cores que será utilizado por outros processos
            ScaArquivoCoresSftpService<ScaArquivoCoresBaseRequest> scaService = new ScaArquivoCoresSftpService<ScaArquivoCoresBaseRequest>(filtro, "ENVESC", "AUTORIZAÇÃO RECOMPRA", 'E');

            // Both lists are loaded once, before any file is read; records created while this run
            // goes on are added to the classification list, so the lookups below find them.
            List<ScaClassificacaoIdealPecaModel> lstScaClassificacaoIdealPecaModel = scaClassificacaoIdealPecaService.ObterListaScaClassificacaoIdealPeca();
            List<ScaParametroModel> lstscaParametroModel = new ScaParametroService().ObterListaScaParametro();

            // Obtem parametros
            ScaParametroBaseModel scaParametroBaseModel = new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda };
            // The password and the paths set by VerificaParametrosCores are stored on this model,
            // so both steps must run before RetornaListaArquivos reads it.
            ScaParametroModel scaParametroModel = scaParametroService.ObterRegistroScaParametro(scaParametroBaseModel);

            //Busca senha do SFTP na SRC
            scaParametroModel.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda});
            //Controi movimentos SFTP e LOCAL.
            scaParametroService.VerificaParametrosCores(scaParametroModel, filtro.Ftp);

            // Only the work from file listing onward is guarded; failures while loading parameters
            // reach the caller without an error log entry.
            try
            {
                List<ScaArquivoModel> listaIsot015 = scaService.RetornaListaArquivos(scaParametroModel);
                // A null or empty list falls through to the "Nenhum Arquivo" message without
                // touching the log.
                if (listaIsot015 != null && listaIsot015.Count > 0)
                {
                    foreach (ScaArquivoModel arquivo in listaIsot015)
                    {
                        // Only lines of type ESC are turned into segments; other lines in the file
                        // are ignored here.
                        foreach (ScaSegmentoEscModel segmentoEsc in ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEscModel>(arquivo, "ESC"))
                        {
                            // The segment's dealer code is compared as text against every
                            // parameter record, not only the requesting dealer. For example,
                            // CodConc 4021 matches NumeroDn "4021". When nothing matches, the
                            // segment is skipped with no log entry.
                            ScaParametroModel validaParametro = lstscaParametroModel.Find(x => (x.NumeroDn == segmentoEsc.CodConc.ToString()));
                            if (validaParametro != null)
                            {
                                ScaClassificacaoIdealPecaModel scaClassificacaoIdealPecaEntity = lstScaClassificacaoIdealPecaModel.Find(x => x.Empresa == validaParametro.Empresa && x.Revenda == validaParametro.Revenda && x.IdClassificacaoIdeal == segmentoEsc.IdClassificacaoIdeal);

                                int numeroItemEstoque = 0;

                                // Turns the file's item code into the stock item number for the
                                // matched company; a value of zero or less routes the segment to
                                // the not-found log below.
                                numeroItemEstoque = ScaArquivoService.buscaItemEstoque(validaParametro.Empresa, segmentoEsc.ItemEstoque);

                                if (numeroItemEstoque > 0)
                                {
                                    ScaClassificacaoIdealPecaModel entity = new ScaClassificacaoIdealPecaModel();
                                    entity.Empresa = validaParametro.Empresa;
                                    entity.Revenda = validaParametro.Revenda;
                                    entity.IdClassificacaoIdeal = segmentoEsc.IdClassificacaoIdeal;
                                    entity.IdClassificacaoIdeal = segmentoEsc.IdClassificacaoIdeal;
                                    entity.DataMovto = segmentoEsc.DataMovto;
                                    entity.ItemEstoque = numeroItemEstoque;
                                    entity.TipoClassificacao = segmentoEsc.TipoClassificacao;
                                    entity.QtdEstoqueIdeal = segmentoEsc.QtdEstoqueIdeal;

                                    // A null lookup means insert. The new record is also added to
                                    // the in-memory list, so a later segment in this run with the
                                    // same company, dealer and classification id updates it
                                    // instead of inserting it again.
                                    if (scaClassificacaoIdealPecaEntity == null)
                                    {
                                        scaClassificacaoIdealPecaService.CriaRegistroScaClassificacaoIdealPeca(entity);
                                        lstScaClassificacaoIdealPecaModel.Add(entity);
                                    }
                                    else
                                    {
                                        // The update is located by company, dealer and
                                        // classification id, and it writes the freshly built
                                        // entity with the resolved item number.
                                        ScaClassificacaoIdealPecaBaseModel findScaClassificacaoIdealPecaEntity = new ScaClassificacaoIdealPecaBaseModel();
                                        findScaClassificacaoIdealPecaEntity.Empresa = validaParametro.Empresa;
                                        findScaClassificacaoIdealPecaEntity.Revenda = validaParametro.Revenda;
                                        findScaClassificacaoIdealPecaEntity.IdClassificacaoIdeal = segmentoEsc.IdClassificacaoIdeal;
                                        scaClassificacaoIdealPecaService.AlteraRegistroScaScaClassificacaoIdealPeca(entity, findScaClassificacaoIdealPecaEntity);
                                    }
                                }
                                else
                                {
                                    // This description object is shared with the later log calls,
                                    // which is why it is reset after each file.
                                    scaService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "AUTORIZAÇÃO RECOMPRA Item " + segmentoEsc.ItemEstoque + " não encontrado.";
                                    sislogServico.GravaLogCores(scaService.scaDadosArquivoCores, scaParametroModel, 5); // 5-DMS
                                }
                            }

                        }

                        // Runs once per file after all its segments, even when some were skipped
                        // or logged as not found.
                        scaArquivoService.CopiaArquivoLidos(arquivo, scaParametroModel);

                        // Restores the plain description, which a not-found segment may have
                        // overwritten with its item message.
                        scaService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "AUTORIZAÇÃO RECOMPRA";
                        sislogServico.GravaLogCores(scaService.scaDadosArquivoCores, scaParametroModel, 5);
                    }

                    return "Arquivo(s) ENVESC processado(s) com sucesso!";
                }
                return "Nenhum Arquivo (ENVESC) foi encontrado!";
            }
            catch (Exception e)
            {
                // The log receives a new exception carrying only the prefixed message, while the
                // bare throw passes the original exception and stack trace to the caller.
                string descricao = "Erro processamento: " + e.Message;
                scaService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "AUTORIZAÇÃO RECOMPRA";
                sislogServico.GravaLogCoresErro(scaService.scaDadosArquivoCores, scaParametroModel, new Exception(descricao), 5);
                throw;
            }
        }
        
    }
}
