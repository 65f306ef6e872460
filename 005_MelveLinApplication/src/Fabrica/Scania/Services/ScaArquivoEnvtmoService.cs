/*
 * Imports Scania labour-time data into the workshop catalogue, from either a line-based ENVTMO
 * file or a Reflex XML file. The ENVTMO path runs synchronously, while the Reflex path is first
 * queued with the uploaded file stored as Base64 and later run by ExecutarImportacaoArquivoReflex,
 * which mails the outcome to the requesting user. Both paths share the same order: build the SFTP
 * helper, load and check the parameters, load the per-company caches, then handle each file, copy
 * it as read and write a log entry. Each record upserts labour, service-model and service rows,
 * and each insert is added to the cache lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

using RestSharp;

using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;

using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;

using MelveLin.Seguranca;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils;

using Newtonsoft.Json;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvtmoService : BaseModulo
    {
        private readonly ScaArquivoCoresDadosService scaArquivoCoresDadosService;
        private readonly ScaSislogService scaSislogService;
        private readonly OfiMaoDeObraModulo ofiMaodeobraModulo;
        private readonly OfiServicoModulo ofiServico;
        private readonly OfiModeloServicoModulo ofiModeloServicoModulo;
        private readonly ScaMaodeobraService scaMaodeobraService;
        private readonly ScaParametroService scaParametroService;
        private readonly FuncoesGerais funcoesGerais;
        private readonly ScaServicoEspecificacaoService scaServicoEspecificacaoService;
        private readonly GerFilaProcessoModulo gerFilaProcessoModulo;
        private readonly GerFilaProcessoItemModulo gerFilaProcessoItemModulo;
        private readonly GerMensagemModulo gerMensagemModulo;

        /// <summary>
        /// Helper built anew at the start of each import run, with the file type label and flow;
        /// its scaDadosArquivoCores feeds every log call, so it must exist before any record is
        /// handled.
        /// </summary>
        private ScaArquivoCoresSftpService<ScaArquivoEnvtmoRequest> scaArquivoCoresSftp = null;
        /// <summary>
        /// Per-company caches filled by PreparaListas before any file is read. Every insert also
        /// appends here, so a code that repeats later in the same run is found and not inserted
        /// twice.
        /// </summary>
        private List<OfiMaoDeObraModel> listaOfiMaodeobra;
        private List<ScaMaodeobraModel> listaScaMaodeobra;
        private List<OfiServicoModel> listaOfiServico;
        private List<OfiModeloServicoModel> listaOfiModeloServico;

        /// <summary>
        /// Passes a null context on to the main constructor, so BaseModulo receives null.
        /// </summary>
        public ScaArquivoEnvtmoService() : this(null)
        {
        }

        /// <summary>
        /// The helper services are created here and not injected; only the base class receives
        /// dbContext.
        /// </summary>
        public ScaArquivoEnvtmoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaArquivoCoresDadosService = new ScaArquivoCoresDadosService();
            scaSislogService = new ScaSislogService();
            ofiMaodeobraModulo = new OfiMaoDeObraModulo();
            ofiServico = new OfiServicoModulo();
            ofiModeloServicoModulo = new OfiModeloServicoModulo();
            scaMaodeobraService = new ScaMaodeobraService();
            scaParametroService = new ScaParametroService();
            funcoesGerais = new FuncoesGerais();
            scaServicoEspecificacaoService = new ScaServicoEspecificacaoService();
            gerFilaProcessoModulo = new GerFilaProcessoModulo();
            gerFilaProcessoItemModulo = new GerFilaProcessoItemModulo();
            gerMensagemModulo = new GerMensagemModulo();
        }

        /// <summary>
        /// Synchronous ENVTMO import. It rejects requests flagged for Reflex with status 412, and
        /// mensagemRetorno reports either success or that no file was found.
        /// </summary>
        public void ProcessaArquivoEnvtmo(ScaArquivoEnvtmoRequest filtro, out string mensagemRetorno)
        {
            ScaParametroModel parametro = null;

            if (filtro.ProcessarArquivoReflex)
            {
                throw new BeltaroException("Para o processamento do arquivo ENVTMO, não pode estar marcado a opção de 'Processar Arquivo Reflex'!",
                                        statusCode: 412);
            }

            try
            {
                // The helper must be created before PreparaParametros and before
                // RetornaListaArquivos, which takes the checked parameters.
                scaArquivoCoresSftp = new ScaArquivoCoresSftpService<ScaArquivoEnvtmoRequest>(filtro, "ENVTMO", "ATUALIZA TMO", 'E');

                parametro = PreparaParametros(filtro);

                // The caches must be loaded before ProcessaArquivo, because the record handlers
                // only look up these lists and do not query the database.
                PreparaListas(filtro.Empresa);

                List<ScaArquivoModel> lstArquivos = scaArquivoCoresSftp.RetornaListaArquivos(parametro);
                if (lstArquivos != null && lstArquivos.Count > 0)
                {
                    // For each file, the steps run in order: process, copy as read, then write a
                    // success log. An exception in any file stops the loop, and files already
                    // handled stay copied and logged.
                    lstArquivos.ForEach(arquivo =>
                    {
                        ProcessaArquivo(parametro, arquivo);

                        scaArquivoCoresDadosService.CopiaArquivoLidos(arquivo, parametro);

                        scaSislogService.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, 5);
                    });

                    mensagemRetorno = "Arquivo(s) (ENVTMO) processado(s) com sucesso!";
                }
                else
                {
                    mensagemRetorno = "Nenhum Arquivo (ENVTMO) foi encontrado!";
                }

            }
            catch (Exception ex)
            {
                // On failure, an error log is written with the helper's data, mensagemRetorno
                // takes the exception text, and the exception is rethrown to the caller.
                scaSislogService.GravaLogCoresErro(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, new Exception("Erro processamento: " + ex.Message), 5);
                mensagemRetorno = ex.Message;

                throw;
            }
        }

        /// <summary>
        /// Queues a Reflex import instead of running it. The call fails with 412 when the flag is
        /// not set, or when a run for the same function is already queued ('P') or running ('R').
        /// </summary>
        public void AgendaProcessoArquivoReflex(ScaArquivoEnvtmoRequest filtro, out string mensagemRetorno)
        {
            if (!filtro.ProcessarArquivoReflex)
            {
                throw new BeltaroException("Para o processamento do arquivo REFLEX, deve estar marcado a opção de 'Processar Arquivo Reflex'!",
                                        statusCode: 412);
            }

            // The same string is used to look up a pending run and to register the new one, so
            // both checks refer to the same queue entry type.
            string nomeFuncao = "MelveLin.Application.Fabrica.Scania.Services.ScaArquivoEnvtmoService.ExecutarImportacaoArquivoReflex";

            ConsultaProcessoItemModel processoEmExecucao = gerFilaProcessoModulo.ConsultaExecucaoPendente(nomeFuncao, "MelveLinPrincipal");
            if (processoEmExecucao != null)
            {
                if (processoEmExecucao.Status == 'P')
                    throw new BeltaroException("Processo de Importação do arquivo Reflex está atualmente na fila para ser processado e será executado em breve!",
                                            statusCode: 412);

                if (processoEmExecucao.Status == 'R')
                    throw new BeltaroException("Processo de Importação do arquivo Reflex está em execução!",
                                            statusCode: 412);
            }

            // Copy of the request that is serialized as JSON into the queue. Ftp is forced to
            // false, so the later parameter check treats the source as a local upload, and Arquivo
            // is null because the file bytes travel separately in the queue item.
            var filtroProcesso = new ScaArquivoEnvtmoRequest()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,

                Ftp = false,
                NomeArquivo = filtro.NomeArquivo,
                ProcessarArquivoReflex = filtro.ProcessarArquivoReflex,
                Menu = filtro.Menu,
                Contador = filtro.Contador,
                Arquivo = null
            };

            // The Status "P" written here matches the 'P' state that the check above treats as
            // queued.
            var processo = new GerFilaProcessoModel()
            {
                NomeDll = "MelveLinPrincipal",
                NomeFuncao = nomeFuncao,
                DataSolicitacao = DateTime.Now,
                DataExecucao = null,
                Status = "P",
                Usuario = Convert.ToInt32(ContextRequest.ContextUser()),
                Item = new GerFilaProcessoItemModel
                {
                    // Irá armazenar o arquivo reflex em Base64
                    Arquivo = Convert.ToBase64String(filtro.Arquivo),
                },
                NomeRelatorio = null,
                ParametroRelatorio = JsonConvert.SerializeObject(filtroProcesso)
            };

            gerFilaProcessoModulo.Insere(processo);

            mensagemRetorno = "Processo de Importação do arquivo Reflex foi agendado! Ao finalizar a importação, você receberá uma mensagem no correio.";
        }

        /// <summary>
        /// Runs a queued Reflex import. It restores the uploaded bytes from the queue item,
        /// processes them like the ENVTMO path but with the XML handler, and then mails the result
        /// to processo.Usuario.
        /// </summary>
        public void ExecutarImportacaoArquivoReflex(ScaArquivoEnvtmoRequest filtro, GerFilaProcessoCompletoModel processo)
        {
            ScaParametroModel parametro = null;

            if (!filtro.ProcessarArquivoReflex)
            {
                throw new BeltaroException("Para o processamento do arquivo REFLEX, deve estar marcado a opção de 'Processar Arquivo Reflex'!",
                                        statusCode: 412);
            }

            try
            {
                string mensagemRetorno;

                // The file is decoded from the Base64 stored by AgendaProcessoArquivoReflex and
                // put back into the request before the helper is built from it.
                filtro.Arquivo = Convert.FromBase64String(gerFilaProcessoItemModulo.Obter(processo.Id).Arquivo);

                scaArquivoCoresSftp = new ScaArquivoCoresSftpService<ScaArquivoEnvtmoRequest>(filtro, "REFLEX", "ATUALIZA TMO", 'E');

                parametro = PreparaParametros(filtro);

                PreparaListas(filtro.Empresa);

                List<ScaArquivoModel> lstArquivos = scaArquivoCoresSftp.RetornaListaArquivos(parametro);
                if (lstArquivos != null && lstArquivos.Count > 0)
                {
                    lstArquivos.ForEach(arquivo =>
                    {
                        ProcessaArquivoReflexXml(parametro, arquivo);

                        scaArquivoCoresDadosService.CopiaArquivoLidos(arquivo, parametro);

                        scaSislogService.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, 5);
                    });

                    mensagemRetorno = "Arquivo(s) (REFLEX) processado(s) com sucesso!";
                }
                else
                {
                    mensagemRetorno = "Nenhum Arquivo (REFLEX) foi encontrado!";
                }

                // The user is notified on both success and "no file found"; the catch below
                // notifies with the error text instead.
                EnviaCorreio(processo.Usuario.Value, mensagemRetorno);
            }
            catch (Exception ex)
            {
                string mensagemRetorno = "Erro processamento: " + ex.Message;
                // The helper can still be null if reading or decoding the queue item failed, so
                // the error log is skipped in that case; the user message is still sent.
                if (scaArquivoCoresSftp != null)
                    scaSislogService.GravaLogCoresErro(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, new Exception(mensagemRetorno), 5);

                EnviaCorreio(processo.Usuario.Value, mensagemRetorno);

                throw;
            }
            finally
            {
                // The queue item that holds the Base64 file is deleted after success or failure,
                // so a job cannot be re-read from it afterwards.
                gerFilaProcessoItemModulo.Deleta(processo.Id, null);
            }
        }

        #region Arquivo TMO - Reflex

        /// <summary>
        /// Verifica se possui parâmetros necessários, dados relacionados aos arquivos
        /// </summary>
        private ScaParametroModel PreparaParametros(ScaArquivoEnvtmoRequest filtro)
        {
            // The parameter record is read first. The SFTP password is fetched by a separate call
            // and set on the same model, so later steps see a single object holding both.
            var scaParametroModel = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            }, null);

            scaParametroModel.SenhaSftp = scaParametroService.ObterSenhaSftp(new ScaParametroBaseModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            }, null);

            // VerificaParametrosCores receives filtro.Ftp. Queued Reflex runs always pass false
            // here, because the queued request copy forces it.
            scaParametroService.VerificaParametrosCores(scaParametroModel, filtro.Ftp);

            return scaParametroModel;
        }

        /// <summary>
        /// Replaces all four caches with fresh lists for the company. This runs once per import, so
        /// rows created by other processes during a run are not seen.
        /// </summary>
        private void PreparaListas(int empresa)
        {
            listaOfiMaodeobra = ofiMaodeobraModulo.GetOfiMntMaoDeObra(empresa);
            listaScaMaodeobra = scaMaodeobraService.ObterListaScaMaodeobra(empresa);
            listaOfiServico = ofiServico.ObterLista(empresa, null);
            listaOfiModeloServico = ofiModeloServicoModulo.GetOfiMntModelosVeiculoServico(empresa);
        }

        /// <summary>
        /// Reads the ENVTMO file line by line, and the first three characters pick the segment
        /// type. Every line needs at least three characters, since Substring(0, 3) is taken before
        /// any check.
        /// </summary>
        private void ProcessaArquivo(ScaParametroModel parametro, ScaArquivoModel arquivo)
        {
            List<string> linhas = scaArquivoCoresSftp.RetornaLinhasArquivo(parametro.DiretorioEntradaSftp, arquivo.ArquivoNome);

            // The last EXA segment read. Each following EXB line is paired with it until another
            // EXA replaces it.
            ScaSegmentoExaModel segExaModel = null;

            foreach (string linha in linhas)
            {
                // UUU, BGM and UNT lines are skipped. Prefixes other than UNH, EXA, EXB and EXC
                // also fall through with no effect.
                if (!Regex.Match(linha.Substring(0, 3), @"UUU|BGM|UNT", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)).Success)
                {
                    if (linha.Substring(0, 3) == "UNH")
                    {
                        TrataRegistroUnh(parametro.NumeroDn, ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoUnhModel>(linha));
                    }
                    else if (linha.Substring(0, 3) == "EXA")
                    {
                        segExaModel = ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoExaModel>(linha);
                        TrataRegistroExa(parametro.Empresa, segExaModel);
                    }
                    else if (linha.Substring(0, 3) == "EXB" && segExaModel != null)
                    {
                        TrataRegistroExb(parametro, segExaModel, ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoExbModel>(linha));
                    }
                    else if (linha.Substring(0, 3) == "EXC")
                    {
                        TrataRegistroExc(parametro.Empresa, ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoExcModel>(linha));
                    }
                }
            }
        }

        /// <summary>
        /// Stops the whole file with an exception when its UNH dealer number differs from the
        /// parameter's NumeroDn. A null segment passes without a check.
        /// </summary>
        private void TrataRegistroUnh(string numeroDn, ScaSegmentoUnhModel segUnh)
        {
            if (segUnh != null && segUnh.NumeroDn != numeroDn)
            {
                throw new BeltaroException($"Arquivo não pertence a esta empresa, Número DN do arquivo {segUnh.Concessionaria} diferente do parâmetro {numeroDn}.",
                                        new StackTrace(true));
            }
        }

        /// <summary>
        /// Inserts the labour code into the general labour table only when it is missing from the
        /// cache. The Scania-specific labour row is always written: it is created when absent from
        /// its cache and updated otherwise.
        /// </summary>
        private void TrataRegistroExa(int empresa, ScaSegmentoExaModel segExa)
        {
            if (listaOfiMaodeobra.Find(x => x.Empresa == empresa && x.Maodeobra == segExa.CodigoServico) == null)
            {
                OfiMaoDeObraModel ofiMaodeobraModel = new OfiMaoDeObraModel()
                {
                    Empresa = empresa,
                    Maodeobra = segExa.CodigoServico,
                    DesResumida = segExa.Invoice.Truncate(35),
                    DesMaodeobra = segExa.Invoice.Truncate(180)
                };

                GravaOfiMaodeobra(ofiMaodeobraModel);
            }

            ScaMaodeobraModel scaMaodeobraModel = new ScaMaodeobraModel()
            {
                Empresa = empresa,
                Maodeobra = segExa.CodigoServico,
                ScaDesGrupoProd = segExa.DescricaoGrupo,
                ScaDesWorkobject = segExa.DescricaoWorkObj,
                ScaDesWorktype = segExa.DescricaoWorkType,
                ScaDesAtivAdotada = segExa.Atividade,
                ScaDesVariant = segExa.Variant,
                ScaInvoice = segExa.Invoice.Truncate(250),
                ScaCodSkill = segExa.Skill,
            };

            GravaScaMaodeobra(scaMaodeobraModel, listaScaMaodeobra.Find(x => x.Empresa == empresa && x.Maodeobra == segExa.CodigoServico) == null);
        }

        /// <summary>
        /// Creates or updates the service for the labour code from the current EXA and the model
        /// derived from the EXB product text. It also registers the model when it is new, and logs
        /// when no model could be identified.
        /// </summary>
        private void TrataRegistroExb(ScaParametroModel parametro, ScaSegmentoExaModel segExa, ScaSegmentoExbModel segExb)
        {
            var modeloServico = TrataModeloServico(segExb.DescricaoProduto, null);

            // Joins all digit runs of the series text and wraps them in single quotes, for example
            // "SERIE 4" gives "'4'" and "P 5 / 6" gives "'56'". This quoted form is what the comma
            // lists of ScaDesSerie contain.
            string numeroSerie = "'" + string.Join("", Regex.Matches(segExb.DescricaoSerie, @"\d+", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100))) + "'";
            // The EXA time is read as a whole number and divided by 10, for example "125" becomes
            // 12.5.
            var unidadeTempo = decimal.Parse(segExa.Tempo) / 10;

            if (listaOfiModeloServico.Find(x => x.Empresa == parametro.Empresa && x.ModeloServico == modeloServico) == null)
            {
                OfiModeloServicoModel ofiModeloServicoModel = new OfiModeloServicoModel()
                {
                    Empresa = parametro.Empresa,
                    ModeloServico = modeloServico,
                    DesModeloServico = segExb.DescricaoProduto
                };

                ofiModeloServicoModulo.PostOfiMntModelosVeiculoServico(ofiModeloServicoModel);
                listaOfiModeloServico.Add(ofiModeloServicoModel);
            }

            // A service is identified by company, labour code and service model, so the same
            // labour code can have one service per model.
            var ofiServicoModel = listaOfiServico.Find(x => x.Empresa == parametro.Empresa && x.MaoDeObra == segExa.CodigoServico && x.ModeloServico == modeloServico);
            if (ofiServicoModel == null)
            {
                // A new service takes its number from BuscaProximoNumero and its category, tax
                // code, municipal code and surcharge from the parameters. It starts with Situacao
                // 'I' and with the current quoted series as its only entry.
                ofiServicoModel = new OfiServicoModel
                {
                    Empresa = parametro.Empresa,
                    Servico = funcoesGerais.BuscaProximoNumero(parametro.Empresa, 1, "OFI_SERVICO", "SERVICO"),
                    MaoDeObra = segExa.CodigoServico,
                    ModeloServico = modeloServico,
                    CategoriaServico = (char)parametro.CoresCategoriaServico,
                    CodigoTributacao = (int)parametro.CoresCodigoTributacao,
                    UnidadeTempo = unidadeTempo,
                    CodMunicipal = parametro.CoresCodMunicipal,
                    AcrescimoDesconto = parametro.CoresAcrescimoDesconto,
                    TipoRequisicao = 1,
                    Situacao = 'I',
                    DtaSituacao = DateTime.Now,
                    Montadora = 'S',
                    Ativo = 'S',
                    ScaDesProduto = segExb.DescricaoProduto,
                    ScaDesSerie = numeroSerie
                };

                GravaOfiServico(ofiServicoModel);

                // Every new service also gets a specification row. The EXA skill is used as both
                // the factory and the local skill code, and the group is the first two characters
                // of the labour code.
                ScaServicoEspecificacaoCodModel scaServicoEspecificacaoCodModel = new ScaServicoEspecificacaoCodModel
                {
                    Empresa = parametro.Empresa,
                    Servico = ofiServicoModel.Servico,
                    CodSkillcodeFabrica = segExa.Skill.ToString(),
                    CodSkillcodeLocal = segExa.Skill.ToString(),
                    CodGrupoAplicacao = segExa.CodigoServico.Substring(0, 2)
                };

                scaServicoEspecificacaoService.CriaRegistroScaServicoEspecificacao(scaServicoEspecificacaoCodModel, null);
            }
            else
            {
                // An existing series list is extended only when the quoted series is not already
                // one of its comma-separated entries, for example "'4'" plus "'5'" becomes
                // "'4','5'", while "'4'" again leaves it unchanged.
                if (!string.IsNullOrEmpty(ofiServicoModel.ScaDesSerie))
                {
                    if (!Array.Exists(ofiServicoModel.ScaDesSerie.Split(','), element => element == numeroSerie))
                    {
                        ofiServicoModel.ScaDesSerie += "," + numeroSerie;
                    }
                }
                else
                {
                    ofiServicoModel.ScaDesSerie = numeroSerie;
                }

                ofiServico.AtualizaUnidadeTempoSerieScania(parametro.Empresa, ofiServicoModel.Servico, unidadeTempo, ofiServicoModel.ScaDesSerie, 'S');
            }

            // GERAL is the fallback from TrataModeloServico, so this logs a record whose model
            // could not be identified; the service is still saved under GERAL.
            if (modeloServico == "GERAL")
            {
                scaSislogService.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, 5, $"Não foi possível identificar a Série na importação do arquivo ENVTMO. Serviço: {segExa.CodigoServico}");
            }
        }

        /// <summary>
        /// An EXC segment only inactivates the services for its labour code; nothing is removed
        /// from the caches.
        /// </summary>
        private void TrataRegistroExc(int empresa, ScaSegmentoExcModel segExc)
        {
            ofiServico.InativaServicoMaoDeObra(empresa, segExc.CodigoServico);
        }

        /// <summary>
        /// Each insert goes to the database and to the cache in the same step, so later lookups in
        /// the run see the new row.
        /// </summary>
        private void GravaOfiMaodeobra(OfiMaoDeObraModel ofiMaoDeObraModel)
        {
            ofiMaodeobraModulo.PostOfiMntMaoDeObra(ofiMaoDeObraModel);
            listaOfiMaodeobra.Add(ofiMaoDeObraModel);
        }

        /// <summary>
        /// criaRegistro comes from a cache lookup by the caller. When it is true the row is created
        /// and cached; otherwise it is updated using company and labour code as the key.
        /// </summary>
        private void GravaScaMaodeobra(ScaMaodeobraModel scaMaodeobraModel, bool criaRegistro)
        {
            if (criaRegistro)
            {
                scaMaodeobraService.CriaRegistroScaMaodeobra(scaMaodeobraModel);
                listaScaMaodeobra.Add(scaMaodeobraModel);
            }
            else
            {
                var scaMaodeobraBaseModel = new ScaMaodeobraBaseModel
                {
                    Empresa = scaMaodeobraModel.Empresa,
                    Maodeobra = scaMaodeobraModel.Maodeobra
                };

                scaMaodeobraService.AlteraRegistroScaMaodeobra(scaMaodeobraModel, scaMaodeobraBaseModel);
            }
        }

        private void GravaOfiServico(OfiServicoModel ofiServicoModel)
        {
            ofiServico.CriaRegistroOfiServicoBasico(ofiServicoModel, null);
            listaOfiServico.Add(ofiServicoModel);
        }

        /// <summary>
        /// Maps a product description, or else a Reflex record's series flags, to a
        /// ModeloServicoScania name, with "GERAL" when nothing matches. A non-empty description
        /// takes priority, and the Reflex flags are then not read.
        /// </summary>
        private string TrataModeloServico(string descricaoProduto, ServicoReflex servicoReflex = null)
        {
            var modeloServico = "GERAL";

            if (!string.IsNullOrEmpty(descricaoProduto))
            {
                descricaoProduto = new FuncoesGerais().RemoveAcentos(descricaoProduto);
                // Matches are tried in order: truck, then bus, then engine. A text naming both a
                // truck and a bus becomes TRUCK. The patterns only anchor the start of a word, so
                // any word beginning with BUS or IM also matches.
                if (Regex.IsMatch(descricaoProduto.ToUpper(), @"\b(CAMINHAO|TRUCK)", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)))
                {
                    modeloServico = ModeloServicoScania.TRUCK.ToString();
                }
                else if (Regex.IsMatch(descricaoProduto.ToUpper(), @"\b(ONIBUS|BUS)", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)))
                {
                    modeloServico = ModeloServicoScania.BUS.ToString();
                }
                else if (Regex.IsMatch(descricaoProduto.ToUpper(), @"\b(MOTOR|ENGINE|IM)", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)))
                {
                    modeloServico = ModeloServicoScania.ENGINE.ToString();
                }
            }
            else if (servicoReflex != null)
            {
                // A "Y" flag in any series from 3 to 6 decides the model, in the same order: truck
                // flags first, then bus, then the engine flags, which are only checked for series
                // 4 to 6.
                if (servicoReflex.P3Truck.ToUpper() == "Y" || servicoReflex.P4Truck.ToUpper() == "Y" || servicoReflex.P5Truck.ToUpper() == "Y" || servicoReflex.P6Truck.ToUpper() == "Y")
                {
                    modeloServico = ModeloServicoScania.TRUCK.ToString();
                }
                else if (servicoReflex.P3Bus.ToUpper() == "Y" || servicoReflex.P4Bus.ToUpper() == "Y" || servicoReflex.P5Bus.ToUpper() == "Y" || servicoReflex.P6Bus.ToUpper() == "Y")
                {
                    modeloServico = ModeloServicoScania.BUS.ToString();
                }
                else if (servicoReflex.P4Im.ToUpper() == "Y" || servicoReflex.P5Im.ToUpper() == "Y" || servicoReflex.P6Im.ToUpper() == "Y")
                {
                    modeloServico = ModeloServicoScania.ENGINE.ToString();
                }
            }

            return modeloServico;
        }

        /// <summary>
        /// Handles every service in the Reflex XML. The labour code comes first, then the service
        /// model, then the service, because the service row refers to both.
        /// </summary>
        private void ProcessaArquivoReflexXml(ScaParametroModel parametro, ScaArquivoModel arquivo)
        {
            var arquivoReflex = RetornaRegistrosArquivoReflex(parametro, arquivo);
            foreach (ServicoReflex servicoReflex in arquivoReflex.ListaServicos)
            {
                // The labour code is the first eight characters of StdCode, so each StdCode must
                // have at least eight characters.
                var codigoServico = servicoReflex.StdCode.Substring(0, 8);
                var modeloServico = TrataModeloServico(null, servicoReflex);

                TrataRegistroReflexOfiMaodeobra(servicoReflex, parametro.Empresa, codigoServico);
                TrataRegistroReflexOfiModeloServico(parametro.Empresa, modeloServico);
                TrataRegistroReflexOfiServico(parametro, servicoReflex, codigoServico, modeloServico);

                if (modeloServico == "GERAL")
                {
                    scaSislogService.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, 5, $"Não foi possível identificar a Série na importação do arquivo REFLEX. Serviço: {codigoServico}");
                }
            }
        }

        /// <summary>
        /// Deserializes the whole file into ScaArquivoReflexModel. The path is taken from
        /// SegurancaArquivos and not joined here.
        /// </summary>
        private ScaArquivoReflexModel RetornaRegistrosArquivoReflex(ScaParametroModel parametro, ScaArquivoModel arquivo)
        {
            SegurancaArquivos safe = new SegurancaArquivos(parametro.DiretorioEntradaSftp, arquivo.ArquivoNome);

            XmlSerializer serializer = new XmlSerializer(typeof(ScaArquivoReflexModel));
            using (StreamReader reader = new StreamReader(safe.CaminhoSeguro))
            using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                return (ScaArquivoReflexModel)serializer.Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// Lists the series flagged "Y" in the same quoted form the ENVTMO path builds, for example
        /// P4Truck and P6Im set give "'4'" and "'6'". Series 3 has no engine flag, and no flags
        /// give an empty list.
        /// </summary>
        private List<string> RetornaSeriesReflex(ServicoReflex servicoReflex)
        {
            List<string> series = new List<string>();

            if (servicoReflex.P3Truck.ToUpper() == "Y" || servicoReflex.P3Bus.ToUpper() == "Y")
            {
                series.Add("'3'");
            }

            if (servicoReflex.P4Truck.ToUpper() == "Y" || servicoReflex.P4Bus.ToUpper() == "Y" || servicoReflex.P4Im.ToUpper() == "Y")
            {
                series.Add("'4'");
            }

            if (servicoReflex.P5Truck.ToUpper() == "Y" || servicoReflex.P5Bus.ToUpper() == "Y" || servicoReflex.P5Im.ToUpper() == "Y")
            {
                series.Add("'5'");
            }

            if (servicoReflex.P6Truck.ToUpper() == "Y" || servicoReflex.P6Bus.ToUpper() == "Y" || servicoReflex.P6Im.ToUpper() == "Y")
            {
                series.Add("'6'");
            }

            return series;
        }

        /// <summary>
        /// Returns the enum's description when the text is a ModeloServicoScania name, and an empty
        /// string for any other text.
        /// </summary>
        private string RetornaDescricaoModeloServico(string modeloServico)
        {
            if (Enum.TryParse(modeloServico, out ModeloServicoScania modeloServicoEnum))
                return modeloServicoEnum.ObterDescricao();

            return string.Empty;
        }

        /// <summary>
        /// Reflex version of the EXA labour handling. The general labour text is InvoiceText,
        /// followed by " - " and Descr when Descr is present.
        /// </summary>
        private void TrataRegistroReflexOfiMaodeobra(ServicoReflex servicoReflex, int empresa, string codigoServico)
        {
            if (listaOfiMaodeobra.Find(x => x.Empresa == empresa && x.Maodeobra == codigoServico) == null)
            {
                string invoice = servicoReflex.InvoiceText;
                if (!string.IsNullOrEmpty(servicoReflex.Descr))
                {
                    invoice = servicoReflex.InvoiceText + " - " + servicoReflex.Descr;
                }

                OfiMaoDeObraModel ofiMaodeobraModel = new OfiMaoDeObraModel()
                {
                    Empresa = empresa,
                    Maodeobra = codigoServico,
                    DesResumida = invoice.Truncate(35),
                    DesMaodeobra = invoice.Truncate(180)
                };

                GravaOfiMaodeobra(ofiMaodeobraModel);
            }

            // Reflex has no product group or adopted activity, so empty strings are written. The
            // skill is the first character of EccKategory.
            ScaMaodeobraModel scaMaodeobraModel = new ScaMaodeobraModel()
            {
                Empresa = empresa,
                Maodeobra = codigoServico,
                ScaDesGrupoProd = "",
                ScaDesWorkobject = servicoReflex.WorkObject,
                ScaDesWorktype = servicoReflex.WorkType,
                ScaDesAtivAdotada = "",
                ScaDesVariant = servicoReflex.Variant,
                ScaInvoice = servicoReflex.InvoiceText.Truncate(250),
                ScaCodSkill = servicoReflex.EccKategory.Truncate(1).ToChar(),
            };

            GravaScaMaodeobra(scaMaodeobraModel, listaScaMaodeobra.Find(x => x.Empresa == empresa && x.Maodeobra == codigoServico) == null);
        }

        private void TrataRegistroReflexOfiModeloServico(int empresa, string modeloServico)
        {
            if (listaOfiModeloServico.Find(x => x.Empresa == empresa && x.ModeloServico == modeloServico) == null)
            {
                OfiModeloServicoModel ofiModeloServicoModel = new OfiModeloServicoModel()
                {
                    Empresa = empresa,
                    ModeloServico = modeloServico,
                    DesModeloServico = RetornaDescricaoModeloServico(modeloServico)
                };

                ofiModeloServicoModulo.PostOfiMntModelosVeiculoServico(ofiModeloServicoModel);
                listaOfiModeloServico.Add(ofiModeloServicoModel);
            }
        }

        /// <summary>
        /// Reflex version of the EXB service handling. The model description stands in for the
        /// product text, and the series list comes from the record's flags.
        /// </summary>
        private void TrataRegistroReflexOfiServico(ScaParametroModel parametro, ServicoReflex servicoReflex, string codigoServico, string modeloServico)
        {
            var series = RetornaSeriesReflex(servicoReflex);

            var ofiServicoModel = listaOfiServico.Find(x => x.Empresa == parametro.Empresa && x.MaoDeObra == codigoServico && x.ModeloServico == modeloServico);
            // Dots are replaced by commas before parsing, so "1.5" becomes "1,5"; this reads as
            // 1.5 only when the current culture uses a comma as its decimal separator.
            decimal unidadeTempo = decimal.Parse(servicoReflex.Time.Replace(".", ","));

            if (ofiServicoModel == null)
            {
                ofiServicoModel = new OfiServicoModel
                {
                    Empresa = parametro.Empresa,
                    Servico = funcoesGerais.BuscaProximoNumero(parametro.Empresa, 1, "OFI_SERVICO", "SERVICO"),
                    MaoDeObra = codigoServico,
                    ModeloServico = modeloServico,
                    CategoriaServico = (char)parametro.CoresCategoriaServico,
                    CodigoTributacao = (int)parametro.CoresCodigoTributacao,
                    UnidadeTempo = unidadeTempo,
                    CodMunicipal = parametro.CoresCodMunicipal,
                    AcrescimoDesconto = parametro.CoresAcrescimoDesconto,
                    TipoRequisicao = 1,
                    Situacao = 'I',
                    DtaSituacao = DateTime.Now,
                    Montadora = 'S',
                    Ativo = 'S',
                    ScaDesProduto = RetornaDescricaoModeloServico(modeloServico),
                    ScaDesSerie = string.Join(",", series)
                };

                GravaOfiServico(ofiServicoModel);

                ScaServicoEspecificacaoCodModel scaServicoEspecificacaoCodModel = new ScaServicoEspecificacaoCodModel
                {
                    Empresa = parametro.Empresa,
                    Servico = ofiServicoModel.Servico,
                    CodSkillcodeFabrica = servicoReflex.EccKategory,
                    CodSkillcodeLocal = servicoReflex.EccKategory,
                    CodGrupoAplicacao = codigoServico.Substring(0, 2)
                };

                scaServicoEspecificacaoService.CriaRegistroScaServicoEspecificacao(scaServicoEspecificacaoCodModel, null);
            }
            else
            {
                if (!string.IsNullOrEmpty(ofiServicoModel.ScaDesSerie))
                {
                    // Stored and new series are merged as a set, so duplicates are dropped, for
                    // example "'4','5'" merged with '5' and '6' holds '4', '5' and '6'.
                    var hashSet = new HashSet<string>(ofiServicoModel.ScaDesSerie.Split(',').ToList());
                    hashSet.UnionWith(series);
                    ofiServicoModel.ScaDesSerie = string.Join(",", hashSet);
                }
                else
                {
                    ofiServicoModel.ScaDesSerie = string.Join(",", series);
                }

                ofiServico.AtualizaUnidadeTempoSerieScania(parametro.Empresa, ofiServicoModel.Servico, unidadeTempo, ofiServicoModel.ScaDesSerie, 'S');
            }
        }

        /// <summary>
        /// Sends an internal message from the user to the same user, with Situacao 'N'. It is used
        /// for both the success and the error outcome of the queued Reflex import.
        /// </summary>
        private void EnviaCorreio(int usuario, string mensagem)
        {

            gerMensagemModulo.PostGerMensagem(new GerMensagemModel
            {
                DtaMensagem = DateTime.Now,
                UsuarioOrigem = usuario,
                UsuarioDestino = usuario,
                Assunto = "Importação do arquivo TMO - Reflex",
                Mensagem = mensagem,
                Situacao = 'N'
            });
        }

        #endregion
    }
}
