/*
 * Reads and prepares work-order (OS) data for the workshop screens, always filtered by empresa and
 * revenda through DbContext queries. It returns an order's accessories, its change log, the
 * vehicle tracking sheet, answered questionnaires and checklists. It builds the SQL behind the
 * category picker from a parameter table, the contact's requested service types and the order's
 * service flags, and BuscaMarcaVeic supplies the brand pattern for that SQL. It also decides which
 * authorization and close buttons are enabled, reprices aggregate parts, and totals the requested
 * services; RetornaServicoRequisitados reuses TotalizaServico with an already-loaded list.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using static MelveLin.DTO.Models.Oficina.SelRegistroOfiListaCategoriaOS;
using MelveLin.Utils.Enums;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Builds one result per accessory row recorded on the order, with the code and situation
        /// from OFI_ACESSORIO_VEICULO_OS and the description fetched by a separate query per row.
        /// An order with no accessory rows yields null rather than an empty list, so callers must
        /// test for null before iterating.
        /// </summary>
        public List<RetornaDadosOfiAcessorioVeiculo> RetornaAcessoriosVeiculosPorOS(int empresa, int revenda, int nroOs)
        {
            var listaRetornaDadosOfiAcessorio = new List<RetornaDadosOfiAcessorioVeiculo>();

            var RetornaDadosOfiAcessorioVeiculo = new RetornaDadosOfiAcessorioVeiculo();

            string desAcessorio = "";
            #region Busca Dados Acessorios do Veiculo de Acordo com a NroOs
            var dadosOfiAcessorioVeiculoOs = DbContext.ObterLista<OfiAcessorioVeiculoOS>(@"SELECT ACESSORIO_VEICULO AcessorioVeiculo,
                                                           SITUACAO Situacao
                                                      from OFI_ACESSORIO_VEICULO_OS
                                                     where EMPRESA = :empresa
                                                       and REVENDA = :revenda
                                                       and NRO_OS = :nroOs", new { empresa, revenda, nroOs });

            if (dadosOfiAcessorioVeiculoOs.Count > 0)
            {
                foreach (var listaAcessorio in dadosOfiAcessorioVeiculoOs)
                {
                    #region Busca Dados da OfiAcessorioVeiculo de Acordo com a AcessorioVeiculo e Soma no Model

                    // The description comes from the accessory catalog of the same empresa and
                    // revenda, keyed by the current row's accessory code, so an order with N
                    // accessories runs N+1 queries in total.
                    desAcessorio = DbContext.Obter<string>(@"SELECT DES_ACESSORIO from OFI_ACESSORIO_VEICULO
                                                            where EMPRESA = :empresa
                                                              and REVENDA = :revenda
                                                              and ACESSORIO_VEICULO = :acessorioVeiculo", new { empresa, revenda, acessorioVeiculo = listaAcessorio.AcessorioVeiculo });

                    // A new instance is created on every pass because the list holds references;
                    // reusing one object would leave every entry showing the last accessory.
                    RetornaDadosOfiAcessorioVeiculo = new RetornaDadosOfiAcessorioVeiculo();
                    RetornaDadosOfiAcessorioVeiculo.AcessorioVeiculo = listaAcessorio.AcessorioVeiculo;
                    RetornaDadosOfiAcessorioVeiculo.Situacao = listaAcessorio.Situacao;
                    RetornaDadosOfiAcessorioVeiculo.DesAcessorio = desAcessorio;

                    listaRetornaDadosOfiAcessorio.Add(RetornaDadosOfiAcessorioVeiculo);
                    #endregion
                }
            }
            else
            {
                // The empty case is reported as null, not as an empty list.
                listaRetornaDadosOfiAcessorio = null;
            }
            #endregion

            return listaRetornaDadosOfiAcessorio;
        }

        /// <summary>
        /// Returns the change log for an order together with the name of the user who made each
        /// change, sorted by SEQUENCIA. A log row matches when it carries the order number or the
        /// contact. It also matches when it belongs to the contact's CONTATO_ORIGEM in CAC_CONTATO
        /// and has no order number, so entries made before the order existed are included. The
        /// inner join drops log rows whose user is missing from GER_USUARIO. The response also sets
        /// TstLogTab to true and TstDetalhesTab to false.
        /// </summary>
        public AtualizaLogResponse AtualizaLogLancamentos(int empresa, int revenda, long contato, int nroOs)
        {
            return new AtualizaLogResponse()
            {
                GerLogLancamento = DbContext.ObterLista<GerLogLancamentoAux>(@"SELECT GLL.SEQUENCIA Sequencia,
                                                           GLL.EMPRESA Empresa, 
                                                           GLL.REVENDA Revenda,
                                                           GLL.CONTATO Contato,
                                                           GLL.NRO_OS NroOs,
                                                           GLL.USUARIO Usuario,
                                                           GLL.DTA_ALTERACAO DtaAlteracao,
                                                           GLL.DES_ALTERACAO DesAlteracao,
                                                           GLL.DES_RESUMIDA DesResumida,
                                                           GLL.VAL_ANTERIOR ValAnterior,
                                                           GLL.VAL_ATUAL ValAtual,
                                                           GU.NOME Nome
                                                      from GER_LOG_LANCAMENTO GLL
                                                     inner join GER_USUARIO GU
                                                        on GLL.USUARIO = GU.USUARIO
                                                     WHERE GLL.EMPRESA = :empresa
                                                       and GLL.REVENDA = :revenda
                                                       and ((GLL.NRO_OS = :nroOs
                                                        or GLL.CONTATO = :contato)
                                                        or (GLL.CONTATO = (select CAC.CONTATO_ORIGEM
                                                                             from CAC_CONTATO CAC
                                                                            where CAC.CONTATO = :contato
                                                                              and CAC.EMPRESA = :empresa
                                                                              and CAC.REVENDA = :revenda)
                                                            and GLL.NRO_OS IS NULL))
                                                     order by GLL.SEQUENCIA", new { empresa, revenda, nroOs, contato }),
                TstDetalhesTab = false,
                TstLogTab = true
            };
        }

        /// <summary>
        /// Reads the plate, model, fabrication and model years and fleet code from
        /// OFI_FICHA_SEGUIMENTO for one chassis, returned through Obter as a single object.
        /// </summary>
        public RetornaOfiFichaSeguimento RetornaDadosFichaSeguimento(string chassi)
        {
            return DbContext.Obter<RetornaOfiFichaSeguimento>(@"SELECT CHASSI Chassi,
                                                                                              PLACA Placa,
                                                                                              MODELO Modelo,
                                                                                              ANO_FABRICACAO AnoFabricacao,
                                                                                              ANO_MODELO AnoModelo,
                                                                                              COD_FROTA CodFrota
                                                                                         from OFI_FICHA_SEGUIMENTO
                                                                                        where CHASSI = :chassi
                                                                                        order by CHASSI", new { chassi });
        }

        /// <summary>
        /// Esse metodo retornar os questionario respondidos na OS ou na abertura do atendimento
        /// </summary>
        public List<Questionarios> RetornaQuestionarios(int empresa, int revenda, int nroOs, int contato)
        {
            // Lists the answered questionnaires with their answer dates, oldest first. A response
            // counts when it is tied either to the order number or to the contact, which covers
            // answers given on the order and at the opening of the service call. The questionnaire
            // join matches on QUESTIONARIO and EMPRESA, while revenda filters only the response.
            return  DbContext.ObterLista<Questionarios>(@"Select R.DTA_RESPOSTA DtaResposta,
                                Q.DES_QUESTIONARIO DesQuestionario
                           from CAC_RESPOSTA R,
                                CAC_QUESTIONARIO Q
                        where R.QUESTIONARIO = Q.QUESTIONARIO
                          and R.EMPRESA = Q.EMPRESA
                          and R.EMPRESA = :empresa
                          and R.REVENDA = :revenda
                          and (R.NRO_OS = :nroOs
                           or R.CONTATO = :contato)
                        order by R.DTA_RESPOSTA", new { empresa, revenda, nroOs, contato });
        }

        /// <summary>
        /// Esse metodo retornar os checklist da OS 
        /// </summary>
        public List<CheckList> RetornaCheckList(int empresa, int revenda, int contato, char tipo)
        {
            // Returns the checklist executions of the given tipo for a contact, oldest first, each
            // with the name of the responsible user. Rows whose USU_RESPONSAVEL has no GER_USUARIO
            // entry are excluded by the join.
            return DbContext.ObterLista<CheckList>(@"select OCV.DTA_REALIZACAO DtaRealizacao, GUS.NOME Nome
                        from OFI_CHECK_VEICULO OCV, GER_USUARIO GUS
                        where OCV.EMPRESA = :empresa
                          and OCV.REVENDA = :revenda
                          and OCV.CONTATO = :contato
                          and OCV.TIPO    = :tipo
                          and GUS.USUARIO = OCV.USU_RESPONSAVEL
                        order by OCV.DTA_REALIZACAO", new { empresa, revenda, contato, tipo });
        }

        /// <summary>
        /// Builds the SQL for the OS category picker and runs it through SelRegistro. It starts
        /// from every category of the company and dealership and then narrows the list. The
        /// narrowing depends on the OFI_PARAMETRO flag, on the categories allowed by the contact's
        /// requested service types, and on which service flags are set on the order.
        /// </summary>
        public SelRegistro SelRegistroListaCategoriaOS(SelRegistroOfiListaCategoriaOS pFiltro)
        {
            #region variáveis
            string CategoriaOS = "";
            string CommandText = "";
            string Garantia = "";
            string Interno = "";
            string Revisao = "";
            string Scania = "";
            string UtilizaPWExecute = "";
            string ServicoPMSScania = "";
            #endregion variáveis
            // Returns "%brand%" or an empty string, and only the branch that requires all five
            // flags uses it.
            string MarcaVeiculo = BuscaMarcaVeic(pFiltro.ItemOs.CodigoEmpresa, pFiltro.ItemOs.Chassi);
            // Every branch below appends its filters to this base query, which already holds the
            // company and dealership values in its text.
            string CommandTeste = $@"SELECT CATEGORIA_OS CategoriaOS, DES_CATEGORIA DesCategoria
                                    from OFI_CATEGORIA_OS
                                   where EMPRESA = {pFiltro.ItemOs.CodigoEmpresa}
                                     and REVENDA = {pFiltro.ItemOs.CodigoRevenda}";
            // Only the value "S" turns on the flag-based filtering; any other value, or no
            // parameter row, falls through to the simpler else branch.
            UtilizaPWExecute = DbContext.Obter<string>(@"SELECT UTILIZA_CONTROLE_CATEGORIA_OS from OFI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda", new { empresa = pFiltro.ItemOs.CodigoEmpresa, revenda = pFiltro.ItemOs.CodigoRevenda });

            // Collects the distinct CATEGORIA_OS_PERMITIDA values of the service types requested
            // on the contact, skipping requests with SITUACAO 8 and service types without a
            // permitted category.
            foreach (string Item in DbContext.ObterLista<string>(@"select distinct OTS.CATEGORIA_OS_PERMITIDA
                       FROM OFI_SOLICITACAO OSO, OFI_TIPO_SERVICO OTS
                      where OSO.EMPRESA = :empresa
                        and OSO.REVENDA = :revenda
                        and OSO.CONTATO = :contato 
                        and OSO.SITUACAO <> 8
                        and OTS.EMPRESA = OSO.EMPRESA
                        and OTS.REVENDA = OSO.REVENDA
                        and OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
                        and OTS.CATEGORIA_OS_PERMITIDA is not null", new { empresa = (int)pFiltro.ItemOs.CodigoEmpresa, revenda = (int)pFiltro.ItemOs.CodigoRevenda, contato = (long)pFiltro.ItemOs.CodigoContato }))
            {
                // The first value is stored without a leading comma, so the result is a plain
                // comma list; for example the values 3 and 5 give "3,5", which later becomes
                // "CATEGORIA_OS in (3,5)". If no value is found, no IN filter is added at all.
                if (string.IsNullOrEmpty(CategoriaOS))
                {
                    CategoriaOS = $"{Item}";
                    continue;
                }
                CategoriaOS = $"{CategoriaOS},{Item}";
            }
            if (UtilizaPWExecute == "S")
            {
                // Each service field sets its letter when it holds 1, 8 or 9. ServicoExterno is
                // compared as a string ("1", "8", "9") while the other fields are compared as
                // integers.
                if (pFiltro.ItemOs.ServicoInterno == 1 || pFiltro.ItemOs.ServicoInterno == 8 || pFiltro.ItemOs.ServicoInterno == 9)
                {
                    Interno = "I";
                }
                if (pFiltro.ItemOs.ServicoExterno == "1" || pFiltro.ItemOs.ServicoExterno == "8" || pFiltro.ItemOs.ServicoExterno == "9")
                {
                    Scania = "E";
                }
                if (pFiltro.ItemOs.ServicoGarantia == 1 || pFiltro.ItemOs.ServicoGarantia == 8 || pFiltro.ItemOs.ServicoGarantia == 9)
                {
                    Garantia = "G";
                }
                if (pFiltro.ItemOs.ServicoRevisao == 1 || pFiltro.ItemOs.ServicoRevisao == 8 || pFiltro.ItemOs.ServicoRevisao == 9)
                {
                    Revisao = "R";
                }
                // This test uses pFiltro.Marca, not the brand found from the chassis.
                if (pFiltro.Marca == "SCA")
                {
                    // ObterScalar returns int? here, so a missing order row or a null column gives
                    // null, which matches none of the values below and leaves ServicoPMSScania
                    // empty.
                    var servicoPmsScania = DbContext.ObterScalar<int?>(@"select SERVICO_PMS_SCANIA FROM OFI_ORDEM_SERVICO
                                                                           WHERE EMPRESA = :empresa 
                                                                             AND REVENDA = :revenda 
                                                                             AND CONTATO = :contato 
                                                                             AND NRO_OS = :nroOs", new { empresa = pFiltro.ItemOs.CodigoEmpresa, revenda = pFiltro.ItemOs.CodigoRevenda, contato = pFiltro.ItemOs.CodigoContato, nroOs = pFiltro.ItemOs.NumeroOS });
                    if (servicoPmsScania == 1 || servicoPmsScania == 7 || servicoPmsScania == 8 || servicoPmsScania == 9)
                        ServicoPMSScania = "C";
                }
                // ServicoPMSScania can only be "C" when pFiltro.Marca is "SCA", so for any other
                // brand this branch is never taken and the next condition decides.
                if (Interno == "I" && Scania == "E" && Garantia == "G" && Revisao == "R" && ServicoPMSScania == "C")//Todas as Opções
                {

                    // The customer check selects which UTILIZACAO_CATEGORIA value is allowed: 'E'
                    // when VerificaSitVeicCliente returns true, 'V' otherwise.
                    bool filtroCategoriaUtilizacaoVeiculo = VerificaSitVeicCliente((int)pFiltro.ItemOs.CodigoCliente);
                    string filtroCatUtilVeic = string.Empty;
                    if (filtroCategoriaUtilizacaoVeiculo)
                    {
                        filtroCatUtilVeic = " and UTILIZACAO_CATEGORIA = 'E' ";
                    }
                    else
                    {
                        filtroCatUtilVeic = " and UTILIZACAO_CATEGORIA = 'V' ";
                    }
                    // Removes categories marked inactive for lookups (a null INATIVO_CONSULTAS
                    // counts as active). It keeps only categories with no MARCAS_VALIDAS or whose
                    // MARCAS_VALIDAS matches the brand pattern from BuscaMarcaVeic.
                    CommandText = CommandTeste + $@"  and ((INATIVO_CONSULTAS <> 'S') or (INATIVO_CONSULTAS is null))
                                              and (MARCAS_VALIDAS like ({MarcaVeiculo}) or MARCAS_VALIDAS is null)";
                    CommandText += filtroCatUtilVeic;
                    if (!string.IsNullOrEmpty(CategoriaOS))
                    {
                        CommandText += " and CATEGORIA_OS in (" + CategoriaOS + ") ";
                    }
                }
                else if (Scania == "E" || Garantia == "G" || Revisao == "R" || ServicoPMSScania == "C") //Servico Interno, Serviço Externo e Garantia
                {
                    // Taken when at least one of the E, G, R or C flags is set without all five
                    // being set. Inactive categories are excluded, and so are categories whose
                    // UTILIZACAO_CATEGORIA is 'E'; a null value is kept.
                    CommandText = CommandTeste + $@"  and ((INATIVO_CONSULTAS <> 'S') or (INATIVO_CONSULTAS is null))";
                    CommandText += $" and ((UTILIZACAO_CATEGORIA <> 'E') or (UTILIZACAO_CATEGORIA is null))";
                    if (!string.IsNullOrEmpty(CategoriaOS))
                    {
                        CommandText = CommandText + " and CATEGORIA_OS in (" + CategoriaOS + ")";
                    }
                }
            }
            else
            {
                // Without category control, only inactive categories are removed, plus the filter
                // on categories allowed by the requests when there are any.
                CommandText = CommandTeste + $@" and ((INATIVO_CONSULTAS <> 'S') or (INATIVO_CONSULTAS is null))";

                if (!string.IsNullOrEmpty(CategoriaOS))
                {
                    CommandText = CommandText + " and CATEGORIA_OS in (" + CategoriaOS + ")";
                }
            }
            // SelRegistro receives the SQL, the two column names, the key made of CategoriaOS and
            // DesCategoria joined by ";" with records separated by ",", single choice, and the
            // selections already made by the caller.
            SelRegistro Selecao = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "CategoriaOS;DesCategoria",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = CommandText,
                Colunas = new string[] { "CategoriaOS", "DesCategoria" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
            };
            // execute runs the assembled fCommandText, and the same instance is returned to the
            // caller with whatever execute stored on it.
            Selecao.execute();
            return Selecao;
        }

        /// <summary>
        /// Resolves the vehicle's brand by going from chassis to model (for the given empresa) to
        /// family to MARCA, and wraps it for a LIKE match. For example, a brand "ABC" becomes
        /// "%ABC%", and no match returns an empty string.
        /// </summary>
        public string BuscaMarcaVeic(int empresa, string chassi)
        {
            string MarcaVeiculo = DbContext.Obter<string>(@"SELECT VFA.MARCA from OFI_FICHA_SEGUIMENTO OFS
                                                          inner join VEI_MODELO VMO on (OFS.MODELO = VMO.MODELO
                                                                                   and VMO.EMPRESA = :empresa)
                                                          inner join VEI_FAMILIA VFA on (VMO.FAMILIA = VFA.FAMILIA
                                                                                    and VMO.EMPRESA = VFA.EMPRESA)
                                                          where OFS.CHASSI = :chassi", new { empresa = empresa, chassi });
            if (!string.IsNullOrEmpty(MarcaVeiculo))
                return "%" + MarcaVeiculo + "%";
            return "";
        }

        /// <summary>
        /// Sets the enable state of each authorization button and decides whether an expired order
        /// must be closed. The close decision is true only when tipoServicoOS selects a service
        /// whose due date has been set and has passed, and no authorizing login is recorded for
        /// that service. For example, tipo "I" with an internal due date of yesterday and an empty
        /// NomeLoginUsuarioAutorizanteInterno gives true; the same case with a login gives false.
        /// </summary>
        public RetornoHabilitaPopup HabilitaPopup(OfiOrdemServicoItemResponse request, int codigoUsuario, string marca, string tipoServicoOS, string situacaoLancamento)
        {
            RetornoHabilitaPopup response = new RetornoHabilitaPopup();

            ListaBotõesTelaManutencaoOrdemServico ListaBotoes;
            #region Verifica Botões

            // Each authorize button is enabled exactly when the matching due date is present,
            // whether or not that date has passed.
            if (request.DataVencimentoOSServicoExterno != null)
            {
                response.BtnAutorizaE = true;
            }
            else
            {
                response.BtnAutorizaE = false;
            }
            if (request.DataVencimentoOSServicoInterno != null)
            {
                response.BtnAutorizaI = true;
            }
            else
            {
                response.BtnAutorizaI = false;
            }
            if (request.DataVencimentoOSServicoGarantia != null)
            {
                response.BtnAutorizaG = true;
            }
            else
            {
                response.BtnAutorizaG = false;
            }
            if (request.DataVencimentoOSServicoRevisaoServico != null)
            {
                response.BtnAutorizaR = true;
            }
            else
            {
                response.BtnAutorizaR = false;
            }
            // BtnAutorizaPMS is assigned only for brand "SCA"; for other brands it keeps whatever
            // value RetornoHabilitaPopup starts with.
            if (marca == "SCA")
            {
                response.BtnAutorizaPMS = request.DataVencimentoOSServicoPMSScania != null ? true : false;
            }
            // Due dates are compared with DateTime.Now, the server's local time, and a date equal
            // to now counts as expired. If tipoServicoOS matches but its date is absent or in the
            // future, the remaining branches cannot match either, so the final else sets false.
            if (tipoServicoOS == "E" && request.DataVencimentoOSServicoExterno != null && request.DataVencimentoOSServicoExterno <= DateTime.Now)
            {
                if (string.IsNullOrEmpty(request.NomeLoginUsuarioAutorizanteExterno))
                {
                    response.FechaOSVencida = true;
                }
                else
                {
                    response.FechaOSVencida = false;
                }
            }
            else if (tipoServicoOS == "I" && request.DataVencimentoOSServicoInterno != null && request.DataVencimentoOSServicoInterno <= DateTime.Now)
            {
                if (string.IsNullOrEmpty(request.NomeLoginUsuarioAutorizanteInterno))
                {
                    response.FechaOSVencida = true;
                }
                else
                {
                    response.FechaOSVencida = false;
                }
            }
            else if (tipoServicoOS == "G" && request.DataVencimentoOSServicoGarantia != null && request.DataVencimentoOSServicoGarantia <= DateTime.Now)
            {
                if (string.IsNullOrEmpty(request.NomeLoginUsuarioAutorizanteGarantia))
                {
                    response.FechaOSVencida = true;
                }
                else
                {
                    response.FechaOSVencida = false;
                }
            }
            else if (tipoServicoOS == "R" && request.DataVencimentoOSServicoRevisaoServico != null && request.DataVencimentoOSServicoRevisaoServico <= DateTime.Now)
            {
                if (string.IsNullOrEmpty(request.NomeLoginUsuarioAutorizanteRevisaoServico))
                {
                    response.FechaOSVencida = true;
                }
                else
                {
                    response.FechaOSVencida = false;
                }
            }
            else if (marca == "SCA" && tipoServicoOS == "C" && request.DataVencimentoOSServicoPMSScania != null && request.DataVencimentoOSServicoPMSScania <= DateTime.Now)
            {
                if (string.IsNullOrEmpty(request.NomeLoginUsuarioAutorizantePMSScania))
                {
                    response.FechaOSVencida = true;
                }
                else
                {
                    response.FechaOSVencida = false;
                }
            }
            else
            {
                response.FechaOSVencida = false;
            }
            #endregion
            // The button list is passed by ref so HabilitaOpcao can change or replace it, and it
            // is then written back to the response.
            ListaBotoes = response.ListaBotoes;
            // When situacaoLancamento is "F", FechaOS keeps whatever HabilitaOpcao set. For any
            // other situation the main-screen FechaOS button is forced off after HabilitaOpcao
            // runs, guarded in case the list is null.
            if (situacaoLancamento == "F")
            {
                HabilitaOpcao(ref ListaBotoes, false, request.CodigoEmpresa, request.CodigoRevenda, codigoUsuario, (int)request.NumeroOS);
                response.ListaBotoes = ListaBotoes;
            }
            else
            {
                HabilitaOpcao(ref ListaBotoes, false, request.CodigoEmpresa, request.CodigoRevenda, codigoUsuario, (int)request.NumeroOS);
                if (ListaBotoes != null)
                {
                    ListaBotoes.BotoesTelaPrincipal.FechaOS = false;
                }
                response.ListaBotoes = ListaBotoes;
            }
            return response;
        }

        /// <summary>
        /// Reprices every part on the order as an aggregate item. It uses the politicaPreco
        /// argument for all rows, not the POLITICA_PRECO_PECA read per row. The oficina module is
        /// called for every part row, so a caller must pass it whenever the order has parts.
        /// </summary>
        public void AtualizaPrecoUnitarioAgrega(int empresa, int revenda, int nroOs, string politicaPreco, IFuncoesGeraisOficinaApplicationModulo oficina = null)
        {
            decimal precoBase = 0.0M;
            string update = "";
            // The price-policy setting is read once per company and dealership and applies to
            // every row in the loop.
            bool utilizaPoliticaPrecoPeca = moduloFuncoesGeraisOficina.UtilizaPoliticaPrecoPecas(empresa, revenda);

            foreach (OfiSolicitacaoAgregaAux item in DbContext.ObterLista<OfiSolicitacaoAgregaAux>(@"SELECT PECAOS.ITEM_ESTOQUE ItemEstoque,
                                                                   SOL.POLITICA_PRECO_PECA PoliticaPrecoPeca,
                                                                   PECAOS.TIPO_SERVICO TipoServico,
                                                                   PECAOS.NRO_LANCAMENTO NroLancamento
                                                              from OFI_PECA_OS PECAOS
                                                              left join OFI_SOLICITACAO SOL ON (SOL.EMPRESA = PECAOS.EMPRESA AND
                                                                                                SOL.REVENDA = PECAOS.REVENDA AND
                                                                                                SOL.CONTATO = PECAOS.CONTATO AND
                                                                                                SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO)
                                                             where PECAOS.EMPRESA = :empresa
                                                               and PECAOS.REVENDA = :revenda
                                                               and PECAOS.NRO_OS = :nroOs", new { empresa, revenda, nroOs }))
            {
                // The new unit price comes from BuscaPrecoPeca with
                // TipoServicoOficinaEnum.Agregado and the row's service type.
                precoBase = oficina.BuscaPrecoPeca(empresa, revenda, item.ItemEstoque, TipoServicoOficinaEnum.Agregado, politicaPreco, null, null, item.TipoServico);

                // Rereads the current unit price, discount and quantity of this exact launch
                // number, and a row that is not found is skipped without an update.
                OfiPecasAux pecasAux = DbContext.Obter<OfiPecasAux>(@"  SELECT VAL_UNITARIO ValUnitario,
                                                                        PER_DESCONTO PerDesconto,
                                                                        VAL_DESCONTO ValDesconto,
                                                                        QUANTIDADE Quantidade
                                                                   FROM OFI_PECA_OS 
                                                                  where EMPRESA = :empresa 
                                                                    and REVENDA = :revenda 
                                                                    and NRO_OS = :nroOs
                                                                    and NRO_LANCAMENTO = :nroLancamento", new { empresa, revenda, nroOs, nroLancamento = item.NroLancamento });

                if (pecasAux != null)
                {
                    update = "UPDATE OFI_PECA_OS set VAL_UNITARIO = :valUnitario ";

                    // When a price policy is in use, both discount columns are reset to zero. When
                    // it is not and a percentage discount exists, only VAL_DESCONTO is
                    // recalculated. Otherwise the discount columns are left as they are.
                    if (utilizaPoliticaPrecoPeca)
                    {
                        update += ", PER_DESCONTO = 0, VAL_DESCONTO = 0";
                    }
                    else if (pecasAux.PerDesconto > 0)
                    {
                        update += ", VAL_DESCONTO = :valDesconto";
                    }

                    update += " where EMPRESA = :empresa" +
                              "       and REVENDA = :revenda" +
                              "       and NRO_OS = :nroOs" +
                              "       and NRO_LANCAMENTO = :nroLancamento";

                    // valDesconto is always computed but is only used when the SQL contains its
                    // placeholder. It is based on the unit price read before this update. For
                    // example, a unit price of 100, a quantity of 2 and a PerDesconto of 10 give
                    // 100 × 2 × 0.10 = 20.
                    DbContext.Execute(update, new { valUnitario = precoBase, valDesconto = (pecasAux.ValUnitario * (decimal)pecasAux.Quantidade) * ((decimal)pecasAux.PerDesconto.GetValueOrDefault() / 100m), empresa, revenda, nroOs, nroLancamento = item.NroLancamento });
                }
            }
        }

        /// <summary>
        /// The services are loaded once and that list is passed to TotalizaServico, so the total is
        /// computed from the same rows that are returned. The marca argument is null, so
        /// TotalizaServico looks up the brand itself.
        /// </summary>
        public RetornaTotalizaServicoModel RetornaServicoRequisitados(int Empresa, int Revenda, int NroOS)
        {
            RetornaTotalizaServicoModel Retorno = new RetornaTotalizaServicoModel
            {
                ListaServicos = ObterOrdemServicoManutencaoServicos(Empresa, Revenda, NroOS)
            };

            Retorno.ValorTotalServicos = TotalizaServico(Empresa, Revenda, NroOS, null, Retorno.ListaServicos);
            return Retorno;
        }

        /// <summary>
        /// Sums quantity times price minus discount for every service line, loading the lines and
        /// the dealership brand only when they are not supplied. An empty list gives 0.
        /// </summary>
        public decimal TotalizaServico(int empresa, int revenda, int nroOs, string marca, List<ObterOrdemServicoManutencaoServicosModel> lista = null)
        {
            if (lista == null)
            {
                lista = ObterOrdemServicoManutencaoServicos(empresa, revenda, nroOs);
            }

            if (string.IsNullOrEmpty(marca))
            {
                // A new GerRevendaModulo is created for each call that needs the brand.
                marca = new GerRevendaModulo().ObterMarca(empresa, revenda);
            }

            decimal valorTotal = 0.0M;
            foreach (ObterOrdemServicoManutencaoServicosModel Item in lista)
            {
                // For brand "GM" with service type R or G, the gross value is truncated toward
                // zero before the discount is taken. For example, 1.5 × 33.33 = 49.995 becomes 49,
                // and a discount of 2 leaves 47.
                if (marca == "GM" && (Item.TipoServicoOs == "R" || Item.TipoServicoOs == "G"))
                {
                    valorTotal += Math.Truncate(Item.Quantidade * Item.ValServico) - Item.ValDesconto;
                }
                else
                {
                    // The other cases pass the gross value through CNPUtils.RoundToCNP with -2 in
                    // double arithmetic, subtract the discount, and convert the result back to
                    // decimal.
                    valorTotal += (decimal)(CNPUtils.RoundToCNP((double)Item.Quantidade * (double)Item.ValServico, -2) - (double)Item.ValDesconto);
                }
            }
            return valorTotal;
        }
    }
}
