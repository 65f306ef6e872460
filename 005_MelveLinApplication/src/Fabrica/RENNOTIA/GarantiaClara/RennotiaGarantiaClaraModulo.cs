/*
 * Serves the Clara warranty request (SG) screens for one company and branch. It reads and totals
 * an SG, numbers new ones, creates, edits and deletes them, finds service orders that still lack
 * an SG, sends an SG to the Clara claim API and reads a claim back. Most of the work goes to
 * per-section modules for the header, parts, services, additional costs and attachments. Each of
 * these is built with the same company and branch as this class, so every call stays within that
 * pair. Transmission validates the SG, builds the claim from the header plus the section lists,
 * posts it, and on success logs the exchange and writes the response back onto the header.
 * Failures become a BeltaroException carrying an HTTP status, and deletion removes every section
 * inside one database transaction.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Text;

namespace MelveLin.Application.Fabrica.RENNOTIA.GarantiaClara
{
    /// <summary>
    /// Facade over the Clara SG section modules; the database context, API call, logging helpers
    /// and ParametroClara used below all come from RennotiaSGClaraBaseModulo.
    /// </summary>
    public class RennotiaGarantiaClaraModulo : RennotiaSGClaraBaseModulo
    {
        /// <summary>
        /// Every module field is created once in the constructor and reused for all calls made on
        /// this instance.
        /// </summary>
        private readonly FatClienteModulo _fatClienteModulo;
        private readonly RENNOTIAParametroModulo _rennoTiaParametroModulo;
        private readonly RennotiaSGCapaClaraModulo _capaClaraModulo;
        private readonly OfiFichaSeguimentoModulo _ofiFichaSeguimentoModulo;
        private readonly RennotiaSGClaraAnexosModulo _anexosModulo;
        private readonly RennotiaSGClaraAdicionaisModulo _adicionaisModulo;
        private readonly RennotiaSGClaraServicosModulo _servicosClaraModulo;
        private readonly RennotiaSGClaraPecasModulo _pecasClaraModulo;

        /// <summary>
        /// Builds every section module with the same empresa and revenda passed to the base, so
        /// header, parts, services, additional costs and attachments all read and write the same
        /// company and branch; the client, parameter and follow-up sheet modules take no such pair.
        /// </summary>
        public RennotiaGarantiaClaraModulo(int empresa, int revenda)
            : base(empresa, revenda)
        {
            _fatClienteModulo = new FatClienteModulo();
            _rennoTiaParametroModulo = new RENNOTIAParametroModulo();
            _ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo();
            _capaClaraModulo = new RennotiaSGCapaClaraModulo(empresa, revenda);
            _anexosModulo = new RennotiaSGClaraAnexosModulo(empresa, revenda);
            _adicionaisModulo = new RennotiaSGClaraAdicionaisModulo(empresa, revenda);
            _servicosClaraModulo = new RennotiaSGClaraServicosModulo(empresa, revenda);
            _pecasClaraModulo = new RennotiaSGClaraPecasModulo(empresa, revenda);
        }
        #region Tela Service - Garantia Clara

        /// <summary>
        /// Método responsável consulta SG's para serem transmitidas
        /// </summary>
        /// <param name="request">Request necessário para realizar a proocura de uma SG</param>
        /// <returns>Retorna uma lista de SG's</returns>
        public List<ConsultaSGClaraResponse> ConsultaFiltroSGClara(ConsultaSGClaraRequest request)
        {
            // Filtering is done entirely by the header module; the request passes through
            // unchanged.
            return _capaClaraModulo.ConsultaFiltroSGClara(request);
        }

        /// <summary>
        /// Método responsável por retornar uma SG específica
        /// </summary>
        /// <param name="nroOs">Número OS</param>
        /// <param name="nroSg">Número SG</param>
        /// <returns>Retorna um objeto com a SG solicitada</returns>
        public ServGarantiaClaraResponse ConsultaSGClara(int nroOs, long nroSg)
        {
            // ValidaCampos returns one line per missing key, so an empty string means both numbers
            // are non-zero; otherwise the lines are prefixed and raised as a 412 before any query
            // runs.
            string result = ValidaCampos(nroOs, nroSg);
            if (!string.IsNullOrEmpty(result))
            {
                result = "Preencha os campos abaixo para realizar a atualização: " + result;
                throw new BeltaroException(result, httpStatusCode: 412);
            }

            // Each total is computed by the module that owns that section, so ValorTotalSG comes
            // from the header module and is not summed here from the three section totals.
            ServGarantiaClaraResponse sgClaraResponse = new ServGarantiaClaraResponse()
            {
                ValorTotalSG = _capaClaraModulo.CalculaTotalSg(nroOs, nroSg),
                ValorTotalPecas = _pecasClaraModulo.CalculaTotalSgPecas(nroOs, nroSg),
                ValorTotalServicos = _servicosClaraModulo.CalculaTotalSgServicos(nroOs, nroSg),
                ValorTotalCustosAdicionais = _adicionaisModulo.CalculaTotalSgCustosAdicionais(nroOs, nroSg)
            };

            // The header must be loaded before the client name, because the name lookup reads the
            // header's Cliente; the four section lists that follow do not depend on each other.
            sgClaraResponse.RennotiaSgCapa = _capaClaraModulo.ObterSgClaraCapa(nroOs, nroSg);
            sgClaraResponse.NomeCliente = _fatClienteModulo.ObterClienteNome(sgClaraResponse.RennotiaSgCapa.Cliente);
            sgClaraResponse.SgItensPecas = _pecasClaraModulo.ObterListaItensPecas(nroOs, nroSg);
            sgClaraResponse.SgServicos = _servicosClaraModulo.ObterListaServicos(nroOs, nroSg);
            sgClaraResponse.RennotiaSgAdicional = _adicionaisModulo.ObterListaAdicionais(nroOs, nroSg);
            sgClaraResponse.SgClaraArquivos = _anexosModulo.ObterListaArquivos(nroOs, nroSg);

            return sgClaraResponse;
        }

        /// <summary>
        /// Método responsável por dar valor da configuração da tela main-service
        /// </summary>
        /// <returns>Retorna um objeto com dados da empresa e código de concessão Vega</returns>
        public InicializaSGClaraModel InicializaSGClara()
        {
            InicializaSGClaraModel TelaModel = new InicializaSGClaraModel();
            // The Vega concession code is read as a string parameter scoped to this instance's
            // company and branch; it is the only field this method fills on the model.
            TelaModel.CodigoConcessaoVega = _rennoTiaParametroModulo.BuscaAtributoParametroRENNOTIA<string>(this.CodEmpresa, this.CodRevenda, "CODIGO_CONCESSAO_VEGA");
            return TelaModel;
        }

        /// <summary>
        /// Método responsável por indicar próximo número da SG
        /// </summary>
        /// <param name="request">Request necessário para indicar o próximo número da SG</param>
        /// <returns>Retorna um número</returns>
        public long ProximoNumeroSg(FiltroSGClaraRequest request)
        {
            // COALESCE turns "no SG yet for this OS" into 1, which the code below reads as the
            // signal to start a new numbering sequence for the OS.
            string sql = @"SELECT  coalesce(MAX(NRO_SG), 1) 
                        FROM RENNOTIA_SG_CAPA_CLARA 
                        WHERE  EMPRESA = :Empresa 
                           AND REVENDA = :Revenda 
                           AND NRO_OS = :NroOs 
                        ";

            // The named parameters are bound from the request's Empresa, Revenda and NroOs
            // properties.
            long proximoNro = base.DbContext.ObterScalar<long>(sql, request);
            // The first SG of an OS is the OS number with "01" appended, so NroOs 4512 gives
            // 451201. Later SGs take the current maximum plus one, so a maximum of 451203 gives
            // 451204. A stored maximum of exactly 1 also takes this first branch.
            if (proximoNro == 1)
            {
                return Convert.ToInt64($"{request.NroOs}01");
            }
            else
            {
                return proximoNro + 1;
            }
        }

        /// <summary>
        /// Método responsável por realizar a transmissão das informações da SG para a Clara
        /// </summary>
        /// <param name="model">Model com informações da SG</param>
        /// <returns>Retorna uma mensagem de sucesso</returns>
        public string TransmitirSGClara(SgClaraCapaModel model)
        {
            // ValidaChassiTipoReparo either throws or returns true. When execution reaches the
            // post, the claim is therefore always the one built by ObterDadosRequisicao, which
            // replaces both empty models created here.
            ClaraClaimModel modelRequest = new ClaraClaimModel();
            RennotiaClaraClaimRequest rennotiaRequest = new RennotiaClaraClaimRequest { Claim = new ClaraClaimModel() };
            if (ValidaChassiTipoReparo(model))
            {
                modelRequest = ObterDadosRequisicao(model);
            }

            rennotiaRequest.Claim = modelRequest;
            // The claim is wrapped under Claim before serialization, and the same body string is
            // reused later in the log entry.
            string body = JsonConvert.SerializeObject(rennotiaRequest);
            // Posts to the claim endpoint; the last argument is handed to the base API call as
            // given.
            IRestResponse result = base.ConsumirApiClaraRennotia(body, "cls_oa2/v1.0/claim", Method.POST, 2);
            if (result.IsSuccessful)
            {
                // Only the success path deserializes the response, logs the full exchange at INFO
                // level and then persists the response on the header.
                RennotiaClaraClaimResponse response = JsonConvert.DeserializeObject<RennotiaClaraClaimResponse>(result.Content);
                //Grava log
                base.GravarLogJson(new RennotiaClaraLogJsonModel
                {
                    SisLogModel = new SisLogBaseModel
                    {
                        Empresa = this.CodEmpresa,
                        Revenda = this.CodRevenda,
                        Processo = EnumListaProcessos.SGGarantiaClara,
                        Operacao = 2,
                        Descricao = $"Claim - Clara [ {model.NroSg} ]",
                    },
                    Metodo = Method.POST,
                    RequestHeaders = base.GetHeaders(),
                    StatusCode = (int)result.StatusCode,
                    EndPoint = "cls_oa2/v1.0/claim",
                    JsonBody = body,
                    Conteudo = result.Content,
                    Severidade = EnumListaSeveridades.INFO
                }); ;


                // Writes the API response back onto the SG header. It runs after logging, so an
                // exception thrown here still leaves the log entry in place.
                _capaClaraModulo.AtualizarSgCapaClara(model, response);
            }
            else
            {
                // RegistrarException always throws, so the success message below is returned only
                // when the post succeeded.
                RegistrarException(result, model);
            }
            
            return "Requisição enviada com sucesso.";

        }

        /// <summary>
        /// Builds one error text from a failed response, then always logs it and throws a 412. The
        /// body is deserialized twice, once as a list of field errors and once as a single error,
        /// so whichever of the two shapes is present gets used.
        /// </summary>
        private void RegistrarException(IRestResponse result, SgClaraCapaModel model)
        {
            StringBuilder erros = new StringBuilder();
            RennotiaClaraClaimErrorResponse rennotiaError = JsonConvert.DeserializeObject<RennotiaClaraClaimErrorResponse>(result.Content);
            // The null-conditional covers a body that deserializes to null. Each field error is
            // added to the text and also recorded on the SG header, with one update call per
            // error.
            if (rennotiaError?.ListaDetalhesErros != null && rennotiaError.ListaDetalhesErros.Count > 0)
            {
                foreach (var err in rennotiaError.ListaDetalhesErros)
                {
                    erros.AppendLine($"{err.CampoErro} - {err.Mensagem} ");
                    _capaClaraModulo.AtualizarSgCapaClaraErro(model, err);
                }

            }

            // A top-level message, if any, is appended after the field errors; when this
            // deserializes to null, a generic text is appended instead.
            ClaimErrorModel error = JsonConvert.DeserializeObject<ClaimErrorModel>(result.Content);
            if (error != null)
            {
                erros.Append(error.Mensagem);
            }
            else
            {
                erros.Append("Erro ao transmitir SG Clara");
            }

            // The same text is written to the information log and carried by the exception, so the
            // caller and the log see identical details.
            base.GravarLogInformacao(99, $"Erro ao transmitir solicitação de garantia para a Clara. {erros}");
            throw new BeltaroException($"Erro ao transmitir solicitação de garantia para a Clara. {erros}", httpStatusCode: 412);
        }

        /// <summary>
        /// Precondition check for transmission. It throws a 412 when the repair type is null or
        /// empty or the chassis is missing, and otherwise returns true; it never returns false.
        /// </summary>
        private bool ValidaChassiTipoReparo(SgClaraCapaModel model)
        {
            if (string.IsNullOrEmpty(model.TipoReparo) && model.TipoReparo != "0" && model.TipoReparo != "1")
            {
                throw new BeltaroException("Tipo de reparo não Selecionado!", httpStatusCode: 412);
            }

            if (string.IsNullOrEmpty(model.Chassi))
            {
                throw new BeltaroException("Chassi não informado!", httpStatusCode: 412);
            }

            return true;
        }

        /// <summary>
        /// Maps the SG header onto the Clara claim model, then fills the part, service, cost and
        /// attachment lists from the section modules for the same OS and SG.
        /// </summary>
        private ClaraClaimModel ObterDadosRequisicao(SgClaraCapaModel model)
        {
            // GsId is the fixed prefix followed by the Clara company code from the base
            // parameters, so code 12 yields GS00012. Dates go out as yyyyMMdd strings, and the
            // repair start and end share one date and one mileage. Repair type "1" fills the
            // replacement-part fields, which are otherwise left null or zero, and type "0" fills
            // the causing part. Any Indicador other than '0' sets regular maintenance to true, and
            // an empty defect code is sent as null.
            ClaraClaimModel retorno = new()
            {
                UserId = "USR00001",
                GsId = $"GS000{this.ParametroClara.CodigoEmpresa}",
                TipoReparo = model.TipoReparo,
                Chassi = model.Chassi,
                NroSg = model.NroSg.ToString(),
                ListaPecasFabricaInstaladas = new List<PecaInstaladaModel>(),
                ListaPecasOutrosInstaladas = new List<PecaInstaladaModel>(),
                ListaServicos = new List<ServicoClaraModel>(),
                ListaCustosAdicionais = new List<CustoAdicionalClaraModel>(),
                ListaAnexos = new List<ArquivoAnexoClara>(),
                OtcPart = false,
                CategoriaProduto = "MB Brazil",
                NroOs = model.NroOs.ToString(),
                ComentariosSg = model.ComentariosSg,
                IndicadorManutRegular = model.Indicador != '0',
                CodDefeito = string.IsNullOrEmpty(model.CodDefeito) ? null : model.CodDefeito,
                DtaReparo = model.DtaReparo.ToString("yyyyMMdd"),
                DtaReparoFinal = model.DtaReparo.ToString("yyyyMMdd"),
                QuilometragemInicioReparo = model.Quilometragem,
                QuilometragemFinalReparo = model.Quilometragem,
                DesPecaReposicao = model.TipoReparo == "1" ? model.DescPecaRep : null,
                DtaPecaReposicao = model.TipoReparo == "1" ? model.DtaInstalacaoRep?.ToString("yyyyMMdd") : null,
                QuilometragemRep = model.TipoReparo == "1" ? model.QuilometragemRep.ToLong() : 0,
                PecaCausadora = (model.TipoReparo == "0") ? _pecasClaraModulo.ObterPecaCausadora(model.NroOs, model.NroSg) : null
            };

            // Factory parts are loaded only for repair type "0"; for any other type the list stays
            // as the empty one created in the initializer.
            if (model.TipoReparo == "0")
            {
                retorno.ListaPecasFabricaInstaladas = _pecasClaraModulo.ObterPecasUtilizadasDaFabrica(model.NroOs, model.NroSg);
            }

            // The remaining lists are loaded for every repair type and replace the empty lists set
            // in the initializer.
            retorno.ListaPecasOutrosInstaladas = _pecasClaraModulo.ObterPecasUtilizadasOutrosFabricantes(model.NroOs, model.NroSg);
            retorno.ListaServicos = _servicosClaraModulo.ObterServicos(model.NroOs, model.NroSg);
            retorno.ListaCustosAdicionais = _adicionaisModulo.ObterCustosAdicionais(model.NroOs, model.NroSg);
            retorno.ListaAnexos = _anexosModulo.ObterAnexos(model.NroOs, model.NroSg);
            return retorno;
        }

        /// <summary>
        /// Returns one line per zero key, or an empty string when both are set; callers treat any
        /// non-empty result as a failed validation.
        /// </summary>
        private string ValidaCampos(int nroOs, long nroSg)
        {
            StringBuilder Result = new StringBuilder("");

            if (nroOs == 0)
            {
                Result.AppendLine("Informe número da ordem de serviço.");
            }
            if (nroSg == 0)
            {
                Result.AppendLine("Informe número da solicitação de garantia.");
            }

            return Result.ToString();
        }

        /// <summary>
        /// Método responsável por consultar as OS de garantia pendentes de SG Clara
        /// </summary>
        /// <param name="request">Request com os filtros de pesquisa</param>
        /// <returns>Lista de OS pendentes de SG Clara</returns>
        public List<OSGarantiasPendentesClaraResponse> OSGarantiasPendentesClara(OSGarantiasPendentesClaraRequest request)
        {
            string result = String.Empty;
            // Messages are collected first so that every missing filter is reported together in
            // one 412, instead of the check stopping at the first gap.
            result = ValidaCamposOsGarantiasPendentes(request);

            if (!string.IsNullOrEmpty(result))
            {
                result = "Preencha os campos abaixo para realizar a atualização: " + result;
                throw new BeltaroException(result, httpStatusCode: 412);
            }

            // The selection filter is written into the SQL text; only company, branch and the OS
            // range are bound as parameters, and the range values may be null when the selection
            // is not by OS number.
            string sqlOsGarantiasPendentes = MontaQueryGarantiasPendentes(request);

            List<OSGarantiasPendentesClaraResponse> lista = base.DbContext.ObterLista<OSGarantiasPendentesClaraResponse>(sqlOsGarantiasPendentes, new
            {
                empresa = request.Empresa,
                revenda = request.Revenda,
                nroOsIncial = request.NroOSInicial,
                nroOsFinal = request.NroOSFinal
            });

            // An empty result is raised as a 412 rather than returned, so a caller only ever
            // receives a list with at least one row.
            if (lista.Count == 0)
            {
                throw new BeltaroException("Nenhum registro encontrado com base nos filtros selecionados!", httpStatusCode: 412);
            }


            return lista;
        }

        /// <summary>
        /// Company and branch are always required. Selection types 1 and 2 also need both dates,
        /// and type 3 needs both OS numbers. Any other selection type gets no extra check here and
        /// no extra filter later.
        /// </summary>
        private string ValidaCamposOsGarantiasPendentes(OSGarantiasPendentesClaraRequest request)
        {
            StringBuilder Result = new StringBuilder("");

            if (request.Empresa == 0)
            {
                Result.AppendLine("Informe código da empresa.");
            }
            if (request.Revenda == 0)
            {
                Result.AppendLine("Informe código da revenda.");
            }
            if (request.TipoSelecaoOS == 1)
            {
                if ((request.DtaInicial == null) || (request.DtaFinal == null))
                {
                    Result.AppendLine("Para tipo de seleção 1 (Data Emissão), informe o período.");
                }
            }
            if (request.TipoSelecaoOS == 2)
            {
                if ((request.DtaInicial == null) || (request.DtaFinal == null))
                {
                    Result.AppendLine("Para tipo de seleção 2 (Data Emissão), informe o período.");
                }
            }
            if (request.TipoSelecaoOS == 3)
            {
                if ((request.NroOSInicial == null) || (request.NroOSFinal == null))
                {
                    Result.AppendLine("Para tipo de seleção 3 (Número ordem de serviço), informe o número da ordem serviço inicial e final.");
                }
            }

            return Result.ToString();
        }

        /// <summary>
        /// Builds the pending-OS query as text. It selects OS rows of this company and branch whose
        /// number is not in RENNOTIA_SG_CAPA and whose SITUACAO_OS is not 7, narrowed by the
        /// selection filter and the warranty or revision conditions.
        /// </summary>
        private string MontaQueryGarantiasPendentes(OSGarantiasPendentesClaraRequest request)
        {
            string sql = @"SELECT   OOS.EMPRESA             AS Empresa,
                                    OOS.REVENDA             AS Revenda,
                                    OOS.NRO_OS              AS NroOs,
                                    OOS.DTA_EMISSAO         AS DtaEmissao,
                                    OOS.DTA_ENCERRAMENTO    AS DtaEncerramento,
                                    OOS.KILOMETRAGEM        AS Quilometragem,
                                    CC.CLIENTE              AS Cliente,
                                    FC.NOME                 AS NomeCliente,
                                    OA.CHASSI               AS Chassi
                          FROM OFI_ORDEM_SERVICO OOS
                            INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OOS.EMPRESA AND CC.REVENDA = OOS.REVENDA AND CC.CONTATO = OOS.CONTATO)
                            INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
                            INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OOS.EMPRESA AND OA.REVENDA = OOS.REVENDA AND OA.CONTATO = OOS.CONTATO)
                          WHERE OOS.EMPRESA = :empresa
                                AND OOS.REVENDA = :revenda
                                AND OOS.NRO_OS NOT IN (SELECT NRO_OS FROM RENNOTIA_SG_CAPA WHERE EMPRESA = :empresa AND REVENDA = :revenda)
                                AND OOS.SITUACAO_OS <> 7 ";

            // The selection filter is appended right after the fixed WHERE conditions so it
            // applies to this half of the query.
            sql += MontaSqlTipoSelecao(request);

            //Tipo Mão-de-obra = G/R ou mais peças de garantia com quantidade
            sql += @"      AND ((OOS.SERVICO_GARANTIA > 0) OR (OOS.SERVICO_REVISAO > 0))
	                       AND ((EXISTS (SELECT OPO.NRO_OS, SUM(OPO.QUANTIDADE) QUANTIDADE 
	                                     FROM OFI_PECA_OS OPO, OFI_SOLICITACAO SOL
	                                     WHERE OPO.EMPRESA = OOS.EMPRESA AND OPO.REVENDA = OOS.REVENDA AND OPO.NRO_OS = OOS.NRO_OS AND SOL.EMPRESA = OPO.EMPRESA
		                                    AND SOL.REVENDA = OPO.REVENDA AND SOL.CONTATO = OPO.CONTATO AND SOL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO AND SOL.TIPO_SERVICO_OS IN ('G', 'R')
	                                     GROUP BY OPO.NRO_OS
	                                     HAVING SUM(OPO.QUANTIDADE) <> 0))
		                   OR (EXISTS (SELECT OSO.NRO_OS FROM OFI_SERVICO_OS OSO, OFI_TIPO_SERVICO OTS WHERE OSO.EMPRESA = OOS.EMPRESA AND OSO.REVENDA = OOS.REVENDA AND OSO.NRO_OS = OOS.NRO_OS
			                                AND OTS.EMPRESA = OSO.EMPRESA AND OTS.REVENDA = OSO.REVENDA AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO AND OTS.TIPO_SERVICO_OS IN ('G', 'R')))) ";

            //Filtro de tipo de serviço: De um cliente que a o tipo de serviço é de revisão, mas há mão-de-obra paga na OS, tem que ser mostrada junto com as demais.
            if (!string.IsNullOrEmpty(request.FiltroTipoServico))
            {
                // When service types are given, a UNION adds revision OS rows whose services
                // include one of those types with class "R". UNION also drops rows the first half
                // already returned, so each OS appears once.
                sql += @"UNION
                            SELECT  OOS.EMPRESA     AS Empresa,
	                                OOS.REVENDA     AS Revenda,
	                                OOS.NRO_OS      AS NroOs,
	                                OOS.DTA_EMISSAO AS DtaEmissao,
	                                OOS.DTA_ENCERRAMENTO AS DtaEncerramento,
	                                OOS.KILOMETRAGEM AS Quilometragem,
                                    CC.CLIENTE      AS Cliente,
                                    FC.NOME         AS NomeCliente,
                                    OA.CHASSI       AS Chassi
                            FROM OFI_ORDEM_SERVICO OOS
                                INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OOS.EMPRESA AND CC.REVENDA = OOS.REVENDA AND CC.CONTATO = OOS.CONTATO)
                                INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
                                INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OOS.EMPRESA AND OA.REVENDA = OOS.REVENDA AND OA.CONTATO = OOS.CONTATO)
                            WHERE OOS.EMPRESA = :empresa AND OOS.REVENDA = :revenda AND OOS.NRO_OS NOT IN (
	                                        SELECT NRO_OS FROM RENNOTIA_SG_CAPA WHERE EMPRESA = :empresa AND REVENDA = :revenda) 
                                AND OOS.SITUACAO_OS <> 7 ";
                // The selection filter is appended a second time, because each side of the UNION
                // needs its own WHERE conditions.
                sql += MontaSqlTipoSelecao(request);
                sql += @"  AND OOS.SERVICO_REVISAO > 0
	                       AND (EXISTS (SELECT OSO.NRO_OS FROM OFI_SERVICO_OS OSO, OFI_TIPO_SERVICO OTS 
	                                    WHERE OSO.EMPRESA = OOS.EMPRESA AND OSO.REVENDA = OOS.REVENDA AND OSO.NRO_OS = OOS.NRO_OS AND OTS.EMPRESA = OSO.EMPRESA AND OTS.REVENDA = OSO.REVENDA
		                                    AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO ";

                // Single quotes are stripped from the comma-separated list before it is turned
                // into the IN list, which is concatenated into the SQL text.
                var incl = CNPUtils.RetornaFiltroStringParaIn(request.FiltroTipoServico.Replace("'", string.Empty), ',');
                sql += @"          AND OSO.TIPO_SERVICO IN (" + incl + @")";
                sql += @"          AND OTS.TIPO_SERVICO_OS = 'R')) ";
            }

            return sql;
        }

        /// <summary>
        /// Returns an AND clause for the chosen selection type. It returns an empty string for
        /// types other than 1 to 3, or when the values that type needs are absent.
        /// </summary>
        private string MontaSqlTipoSelecao(OSGarantiasPendentesClaraRequest request)
        {
            // Date bounds are written into the SQL as literals rather than parameters, so their
            // format follows whether the connection is SQL Server or Oracle.
            string dialect = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            string sql = string.Empty;

            //Período de data de emissão
            if (request.TipoSelecaoOS == 1)
            {
                if (request.DtaInicial.HasValue && request.DtaFinal.HasValue)
                {
                    // The period runs from PrimeiraHora of the start date to UltimaHora of the end
                    // date, so BETWEEN takes in both end days.
                    sql += " AND OOS.DTA_EMISSAO BETWEEN " + CNPUtils.DataHoraPSql(request.DtaInicial.Value.PrimeiraHora(), dialect) + " AND " + CNPUtils.DataHoraPSql(request.DtaFinal.Value.UltimaHora(), dialect);
                }
            }

            if (request.TipoSelecaoOS == 2)
            {
                //Período de data de fechamento
                if (request.DtaInicial.HasValue && request.DtaFinal.HasValue)
                {
                    // Applies the same period rule as type 1, but to the closing date instead of
                    // the issue date.
                    sql += " AND OOS.DTA_ENCERRAMENTO BETWEEN " + CNPUtils.DataHoraPSql(request.DtaInicial.Value.PrimeiraHora(), dialect) + " AND " + CNPUtils.DataHoraPSql(request.DtaFinal.Value.UltimaHora(), dialect);
                }
            }

            //Número de OS
            if (request.TipoSelecaoOS == 3)
            {
                // Uses the bound nroOsIncial and nroOsFinal parameters instead of literals; when
                // called through OSGarantiasPendentesClara, validation has already required both
                // for type 3.
                if (request.NroOSInicial.HasValue || request.NroOSFinal.HasValue)
                {
                    sql += " AND OOS.NRO_OS BETWEEN :nroOsIncial AND :nroOsFinal";
                }
            }

            return sql;
        }
        /// <summary>
        /// Creates the SG header after stamping it with the vehicle sale date looked up by chassis,
        /// so InserirCapa always receives a DtaVenda value.
        /// </summary>
        public string CriaRegistroSgCapaClara(SgClaraCapaModel registro)
        {
            DateTime? DtaVenda = _ofiFichaSeguimentoModulo.ObterDataVenda(registro.Chassi);

            // When no sale date is found for the chassis, the fixed date built below is stored
            // instead of leaving the field empty.
            if (!DtaVenda.HasValue)
            {
                DtaVenda = new DateTime(1899, 12, 30, 0, 0, 0, DateTimeKind.Local);
            }

            registro.DtaVenda = DtaVenda.Value;
            return _capaClaraModulo.InserirCapa(registro);
        }

        /// <summary>
        /// Método responsável por realizar a exclusão de uma SG específica
        /// </summary>
        /// <param name="model">Model SGClaraCapa</param>
        /// <returns>Mensagem de sucesso</returns>
        public string ExcluirSGClara(SgClaraCapaModel model)
        {
            // All five deletions share one transaction. Either the whole SG is removed, or on any
            // exception everything is rolled back and rethrown as a 500 naming the OS and SG.
            try
            {
                DbTransaction dbTransaction = base.DbContext.BeginTrasaction();

                // Section rows are removed before the header, so no row keyed by this OS and SG
                // remains once the header is gone.
                _anexosModulo.ExcluirArquivos(model.NroOs, model.NroSg, dbTransaction);
                _adicionaisModulo.ExcluirAdicionais(model.NroOs, model.NroSg, dbTransaction);
                _servicosClaraModulo.ExcluirServicosClara(model.NroOs, model.NroSg, dbTransaction);
                _pecasClaraModulo.ExcluirPecasClara(model.NroOs, model.NroSg, dbTransaction);
                _capaClaraModulo.ExcluirCapa(model, dbTransaction);

                // Commit happens only after every deletion has returned without throwing.
                base.DbContext.CommitTransaction();
            }
            catch (Exception exc)
            {
                base.DbContext.RollbackTransaction();
                throw new BeltaroException(exc, $"Erro ao excluir a SG: O.S. {model.NroOs} - Nro. S.G. {model.NroSg}", exc.Message, new StackTrace(true), httpStatusCode: 500);
            }

            return $"SG nro {model.NroSg} excluída com sucesso";
        }

        /// <summary>
        /// Header updates are passed unchanged to the header module.
        /// </summary>
        public string AtualizarSgClaraCapa(SgClaraCapaModel model)
        {
            return _capaClaraModulo.AtualizarSgClaraCapa(model);
        }
        #endregion service

        #region Pestana Adicionais
        /// <summary>
        /// Método responsável por realizar a inserção e atualização de informações na aba Adicionais da SG Clara
        /// </summary>
        /// <param name="model">Model da SG Clara</param>
        /// <returns>Model da aba adicionais da SG Clara</returns>
        public SgClaraAdicionalModel ManutencaoAdicionalSGClara(SgClaraAdicionalModel model)
        {
            // Whether the row is inserted or updated is decided inside the additional-costs
            // module; this layer only forwards the model.
            return _adicionaisModulo.ManutencaoAdicionalSGClara(model);
        }

        /// <summary>
        /// Método responsável por realizar a exclusão de um custo adicional específico de uma SG
        /// </summary>
        /// <param name="nroOs">Nro da OS</param>
        /// <param name="nroSg">Nro da SG</param>
        /// <param name="sequencia">Número da sequência do adicional</param>
        /// <returns>Mensagem de sucesso</returns>
        public string ExcluirAdicional(int nroOs, int nroSg, int sequencia)
        {
            // Removal of a single additional cost by OS, SG and sequence is done by the
            // additional-costs module, outside any transaction opened here.
            return _adicionaisModulo.ExcluirAdicional(nroOs, nroSg, sequencia);
        }
        #endregion

        #region Pestana Itens/Peças
        /// <summary>
        /// Método responsável por inserir ou atualizar as informações de Itens/Peças de uma SG Clara
        /// </summary>
        /// <param name="model">Model com informações do cliente</param>
        /// <returns>Model com as informações inseridas ou atualizadas da SG Clara</returns>
        public SgClaraItensPecasModel ManutencaoSGClaraPecas(SgClaraItensPecasModel model)
        {
            // Insert or update of a part row is left entirely to the parts module.
            return _pecasClaraModulo.ManutencaoSGClaraPecas(model);
        }

        /// <summary>
        /// Método responsável por remover uma peça de uma SG Clara Específica
        /// </summary>
        /// <param name="nroOs">Nro da OS</param>
        /// <param name="nroSg">Nro da SG</param>
        /// <param name="sequencia">Sequência da peça</param>
        /// <returns>Mensagem de sucesso</returns>
        public string ExcluirPeca(int nroOs, int nroSg, int sequencia)
        {
            // A single part is removed by OS, SG and sequence in the parts module, outside any
            // transaction opened here.
            return _pecasClaraModulo.ExcluirPeca(nroOs, nroSg, sequencia);
        }

        #endregion

        #region Pestana Serviço
        /// <summary>
        /// Método responsável por retornar todos os serviços de uma OS 
        /// </summary>
        /// <param name="filtro">Filtro com informações da OS e do cliente</param>
        /// <returns>Lista de serviços da OS específica</returns>
        public List<SgClaraServicosModel> ObterServicosOs(FiltroSGClaraRequest filtro)
        {
            // Lists the services of the OS itself, taken from the filter, rather than the services
            // already attached to an SG.
            return _servicosClaraModulo.ObterServicosOs(filtro);
        }

        /// <summary>
        /// Método responsável por inserir ou atualizar as informações de Serviço de uma SG Clara
        /// </summary>
        /// <param name="model">Model com informações do cliente</param>
        /// <returns>Mensagem de retorno</returns>
        public string ManutencaoServicoSGClara(SgClaraServicosModel model)
        {
            // Insert or update of a service row is left entirely to the services module, which
            // also builds the returned message.
            return _servicosClaraModulo.ManutencaoServicoSGClara(model);
        }

        /// <summary>
        /// Método responsável por deletar registro da aba serviço da SG Clara
        /// </summary>
        /// <param name="nroOs">Nro da OS </param>
        /// <param name="nroSg">Nro da SG</param>
        /// <param name="sequencia">Sequência</param>
        /// <returns>Mensagem de sucesso</returns>
        public string ExcluirServico(int nroOs, int nroSg, int sequencia)
        {
            // A single service is removed by OS, SG and sequence in the services module.
            return _servicosClaraModulo.ExcluirServico(nroOs, nroSg, sequencia);
        }
        #endregion

        #region Pestana Arquivos Anexos
        public List<RennotiaSgArquivosClaraResponse> ListarArquivosClara(int nroOs, long nroSg)
        {
            // Attachment listing is served by the attachments module for the given OS and SG.
            return _anexosModulo.ListarArquivosClara(nroOs, nroSg);
        }

        public FileContentResult DownloadArquivo(SgArquivoClaraModel model)
        {
            // The file content and its response wrapper are both produced by the attachments
            // module.
            return _anexosModulo.DownloadArquivo(model);
        }

        public SgArquivoClaraModel IncluirArquivo(SgArquivoClaraModel model)
        {
            // Storing a new attachment is handled by the attachments module, which returns the
            // stored model.
            return _anexosModulo.IncluirArquivo(model);
        }
        /// <summary>
        /// Método responsável por deletar arquivo específico da aba arquivos da SG Clara
        /// </summary>
        /// <returns>Mensagem de sucesso</returns>
        public string ExcluirArquivo(int nroOs, int nroSg, string nomeArquivo)
        {
            // Attachments are identified by file name within the OS and SG, not by a sequence
            // number.
            return _anexosModulo.ExcluirArquivo(nroOs, nroSg, nomeArquivo);
        }
        #endregion

        #region DetalhesReclamaçãoRENNOTIA
        public DetalhesReclamacaoClaraResponse ObterDetalhesReclamacao(long idReclamacao)
        {
            
            // The claim is looked up by id; the uid in the query string is the same fixed user id
            // that ObterDadosRequisicao sends with transmitted claims.
            string endPoint = $"cld_oa2/v1.0/claim?id={idReclamacao}&uid={"USR00001"}";
            // A GET carries no body, so an empty string is passed as the payload.
            IRestResponse result = base.ConsumirApiClaraRennotia(string.Empty, endPoint, Method.GET, 3);
            if (result.IsSuccessful)
            {
                return JsonConvert.DeserializeObject<DetalhesReclamacaoClaraResponse>(result.Content);
            }

            // On failure, field errors are gathered only for the log. The exception message stays
            // generic, and unlike transmission, nothing is written back to an SG header.
            StringBuilder erros = new StringBuilder();

            RennotiaClaraClaimErrorResponse detalhesErro = JsonConvert.DeserializeObject<RennotiaClaraClaimErrorResponse>(result.Content);
            if (detalhesErro?.ListaDetalhesErros != null && detalhesErro.ListaDetalhesErros.Count > 0)
            {
                foreach (var erro in detalhesErro.ListaDetalhesErros)
                {
                    erros.AppendLine($"{erro.CampoErro} - {erro.Mensagem} ");
                }
            }
            base.GravarLogInformacao(99, $"Erro ao consultar detalhes reclamação Clara: {erros}");
            throw new BeltaroException("Erro ao obter detalhes da reclamação.", httpStatusCode: 412);
        }

        #endregion
    }
}
