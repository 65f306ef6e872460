/*
 * Reads a counter service's data from the database: the items chosen in the service, joined with
 * their stock item details, and the payment conditions with their total. It also reads transaction
 * type settings, the service's department and the free stock quantity of an item, and works out
 * the indPres and final-consumer values. Item queries all start from the shared column list
 * CamposPecasSelecionadas and append their own WHERE filter. Static helpers build a new module
 * through the parameterless constructor and use its DbContext, while instance methods use the
 * module's own context. The payment total comes from a separate scalar query, not from the
 * condition list.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Data.SqlClient;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public partial class AtendimentoBalcaoModulo : BaseModulo, IAtendimentoBalcaoModulo
    {
        /// <summary>
        /// Builds the result from two independent reads keyed by the same company, dealer and
        /// contact. The condition list comes from PecConsultaAtendimentoBalcaoModulo and the total
        /// from TotalPagamentos, so the two can differ if rows change between them. atendimento is
        /// dereferenced for both, so it must not be null.
        /// </summary>
        public InformacoesPagamentoPecPecaBalcaoModel ListaPagamentos(DadosIdentificacaoAtendimentoModel atendimento)
        {
            PecConsultaAtendimentoBalcaoModulo pecConsultaAtendimentoBalcaoModulo = new PecConsultaAtendimentoBalcaoModulo();
            return new InformacoesPagamentoPecPecaBalcaoModel
            {
                ListaPagamentos = pecConsultaAtendimentoBalcaoModulo.GetCondicoesDePagamentoAtendimentoBalcao(atendimento.Empresa, atendimento.Revenda, atendimento.Contato),
                ValorTotal = TotalPagamentos(atendimento)
            };
        }

        /// <summary>
        /// Adds up VALOR over the service's OFI_FORMA_PAGAMENTO rows with ORIGEM 'P'. Rows with any
        /// other origin are left out of the total.
        /// </summary>
        private decimal TotalPagamentos(DadosIdentificacaoAtendimentoModel atendimento)
        {
            // The identifying values are written straight into the SQL text rather than bound as
            // parameters, so this query does not share the named-parameter style of the item
            // queries below.
            string selectListaPagamentos = $@"SELECT SUM(VALOR) FROM OFI_FORMA_PAGAMENTO
                            WHERE EMPRESA = {atendimento.Empresa}
                                AND REVENDA = {atendimento.Revenda}
                                AND CONTATO = {atendimento.Contato}
                                AND ORIGEM = 'P' ";
            // SQL SUM over no matching rows returns NULL, which is why the scalar is read as
            // decimal? and falls back to 0. For example, no payment rows gives 0, and rows of 100
            // and 50.5 give 150.5.
            return Conexao.GetInstance().GetScalar<decimal?>(selectListaPagamentos, typeof(decimal)) ?? 0;
        }

        public const int CodigoStatusWarning = 412;

        /// <summary>
        /// Readonly, so it is set only in constructors. Only the one- and three-argument
        /// constructors taking it assign it; every other constructor leaves it null.
        /// </summary>
        private readonly IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo;
        /// <summary>
        /// Assigned only by the constructor that takes both promo modules, and null after any other
        /// constructor.
        /// </summary>
        private readonly IBeltaroPromoMotorModulo beltaroPromoMotorModulo;

        /// <summary>
        /// Backing field for selPecaPai. It stays null until that property is first read, and then
        /// keeps the one instance for the module's lifetime.
        /// </summary>
        private SelPecaPaiSelectionModulo _selPecaPai;

        /// <summary>
        /// Made on first use with this module's context.
        /// </summary>
        private SelPecaPaiSelectionModulo selPecaPai => _selPecaPai ??= new SelPecaPaiSelectionModulo(DbContext);

        /// <summary>
        /// The service (company, dealer and contact) the module was made for.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }

        /// <summary>
        /// Chains with a null context to the context constructor. The static helpers below use this
        /// form to get a DbContext to query with.
        /// </summary>
        public AtendimentoBalcaoModulo() : this((IMelveLinDbContext)null) { }

        /// <summary>
        /// Passes the given context to BaseModulo. DbContext and selPecaPai are built from it.
        /// </summary>
        public AtendimentoBalcaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Sets only the first promo module, so beltaroPromoMotorModulo stays null and no context
        /// is passed.
        /// </summary>
        public AtendimentoBalcaoModulo(IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo) : this((IMelveLinDbContext)null)
        {
            this.beltaroPromoMotorAlteraOpcaoModulo = beltaroPromoMotorAlteraOpcaoModulo;
        }

        /// <summary>
        /// Same as the three-argument constructor, with no context passed.
        /// </summary>
        public AtendimentoBalcaoModulo(IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo, IBeltaroPromoMotorModulo beltaroPromoMotorModulo) : this(beltaroPromoMotorAlteraOpcaoModulo, beltaroPromoMotorModulo, null) { }

        public AtendimentoBalcaoModulo(IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo, IBeltaroPromoMotorModulo beltaroPromoMotorModulo, IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.beltaroPromoMotorAlteraOpcaoModulo = beltaroPromoMotorAlteraOpcaoModulo;
            this.beltaroPromoMotorModulo = beltaroPromoMotorModulo;
        }

        /// <summary>
        /// Stores the service identity in the properties. The query methods here still take
        /// company, dealer and contact as arguments rather than reading these properties.
        /// </summary>
        public AtendimentoBalcaoModulo(int empresa, int revenda, long contato) : this((IMelveLinDbContext)null)
        {
            Empresa = empresa;
            Revenda = revenda;
            Contato = contato;
        }

        /// <summary>
        /// Selects each PEC_PECA_BALCAO item row, with columns aliased to the model's property
        /// names, plus a few fields of its stock item. Because of the INNER JOIN on company and
        /// stock item, an item with no PEC_ITEM_ESTOQUE row is left out of every result. The text
        /// ends after the join with no WHERE, so each caller must append one that starts with "
        /// WHERE".
        /// </summary>
        private const string CamposPecasSelecionadas = @"SELECT " + @"PP.EMPRESA Empresa,
                                    PP.REVENDA Revenda,
                                    PP.USUARIO Usuario,
                                    PP.ATENDE_BALCAO AtendeBalcao,
                                    PP.ITEM_ESTOQUE ItemEstoque,
                                    PP.ORDEM Ordem,
                                    PP.QTDE_DISPONIVEL QtdeDisponivel,
                                    PP.QUANTIDADE Quantidade,
                                    PP.QTDE_ROMANEIO QtdeRomaneio,
                                    PP.VAL_DESCONTO ValDesconto,
                                    PP.VAL_UNITARIO ValUnitario,
                                    PP.BASE_ICMS_RETIDO BaseIcmsRetido,
                                    PP.VAL_TOTAL ValTotal,
                                    PP.VALOR_ICMS_RETIDO ValorIcmsRetido,
                                    PP.AUTORIZADO Autorizado,
                                    PP.SOMA_ICMS_RETIDO SomaIcmsRetido,
                                    PP.COMPROMETIDO Comprometido,
                                    PP.ROMANEIO Romaneio,
                                    PP.SITUACAO Situacao,
                                    PP.TIPO_VENDA TipoVenda,
                                    PP.QTDE_COMPROMETIDA QtdeComprometida,
                                    PP.CALCULA_IPI CalculaIpi,
                                    PP.VAL_IPI ValIpi,
                                    PP.BASE_IPI BaseIpi,
                                    PP.TIPO_TRANSACAO TipoTransacao,
                                    PP.NRO_SOLICITA_CREDITO NroSolicitaCredito,
                                    PP.VAL_CUSTO ValCusto,
                                    PP.VAL_DESPESAS ValDespesas,
                                    PP.RENTABILIDADE Rentabilidade,
                                    PP.OPERACAO_ORIGINAL OperacaoOriginal,
                                    PP.SOLICITACAO Solicitacao,
                                    PP.POLITICA Politica,
                                    PP.ALIQUOTA_IPI AliquotaIpi,
                                    PP.VAL_ICMS_OPER_PROPRIA ValIcmsOperPropria,
                                    PP.PER_DESCONTO PerDesconto,
                                    PP.USUARIO_EXPEDICAO UsuarioExpedicao,
                                    PP.USUARIO_EXP_AUTO UsuarioExpAuto,
                                    PP.QTD_EXPEDICAO QtdExpedicao,
                                    PP.DTA_EXPEDICAO DtaExpedicao,
                                    PP.MOTIVO Motivo,
                                    PP.DTA_VALIDADE_ATENDIMENTO DtaValidadeAtendimento,
                                    PP.NRO_ROMANEIO NroRomaneio,
                                    PP.VAL_ICMS_COMO_DESCONTO ValIcmsComoDesconto,
                                    PP.VAL_EMBALAGEM ValEmbalagem,
                                    PP.VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
                                    PP.VAL_TOTAL_ORIGINAL ValTotalOriginal,
                                    PP.MOTIVO_VENDA MotivoVenda,
                                    PP.ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
                                    PP.VAL_DESCONTO_IRRF ValDescontoIrrf,
                                    PP.VAL_BASE_PCC ValBasePcc,
                                    PP.VAL_PIS_ST ValPisSt,
                                    PP.VAL_COFINS_ST ValCofinsSt,
                                    PP.VAL_CSLL ValCsll,
                                    PP.CLIENTE_ATENDIMENTO ClienteAtendimento,
                                    PP.ITEM_ESTOQUE_PUB_PAF ItemEstoquePubPaf,
                                    PP.COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,
                                    PP.CONTATO_BOUTIQUE ContatoBoutique,
                                    PP.VAL_RETENCAO_PIS ValRetencaoPis,
                                    PP.VAL_RETENCAO_COFINS ValRetencaoCofins,
                                    PP.PEDIDO Pedido,
                                    PP.CLIENTE_ARMAZEM ClienteArmazem,
                                    PP.VAL_BASE_PIS_ST ValBasePisSt,
                                    PP.VAL_BASE_COFINS_ST ValBaseCofinsSt,
                                    PP.DTA_EXPEDICAO_FIM DtaExpedicaoFim,
                                    PP.ICMS_DA_NF_ENTRADA IcmsDaNfEntrada,
                                    PP.BASE_ICMS BaseIcms,
                                    PP.VALOR_ICMS ValorIcms,
                                    PP.ALIQUOTA_ICMS AliquotaIcms,
                                    PP.VAL_ISENTO ValIsento,
                                    PP.VAL_OUTROS ValOutros,
                                    PP.BASE_ICMS_FSEE BaseIcmsFsee,
                                    PP.VAL_ICMS_FRETE_SEGURO ValIcmsFreteSeguro,
                                    PP.VAL_ISENTO_FSEE ValIsentoFsee,
                                    PP.VAL_OUTROS_FSEE ValOutrosFsee,
                                    PP.ENCOMENDA_VENDA_FUTURA EncomendaVendaFutura,
                                    PP.ATUALIZAR_PRECO AtualizarPreco,
                                    PP.PRIORIDADE_ITEM_ORDEM PrioridadeItemOrdem,
                                    PP.VAL_BC_FCP ValBcFcp,
                                    PP.ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre,
                                    PP.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
                                    PP.ORDEM_DEVOLUCAO OrdemDevolucao,
                                    PP.CUSTO_FIN CustoFin,
                                    PP.PERC_CUSTO_FIN PercCustoFin,
                                    PP.VAL_BCFCP_ST ValBcfcpSt,
                                    PP.ALIQ_FCP_ST AliqFcpSt,
                                    PP.VAL_FCP_ST ValFcpSt,
                                    PP.VAL_CUSTO_MEDIO_TERCEIROS ValCustoMedioTerceiros,
                                    PP.PCT_MARGEM_LUCRO_ITEM PctMargemLucroItem,
                                    PP.CODIGO_TRIBUTACAO CodigoTributacao,
                                    PP.ALIQ_ICMS_RETIDO AliqIcmsRetido,
                                    PP.DEMANDA_CRIADA DemandaCriada,
                                    PP.ITEM_RECON ItemRecon,
                                    PP.DESCRICAO Descricao,
                                    PP.INDTOT IndTot,
                                    PP.VAL_FRETE ValorFrete,
                                    PP.VAL_TAXA ValorTaxa,
                                    PP.VAL_UNITARIO_4CASAS ValUnitario4Casas,
                                    PP.VAL_SEGURO ValorSeguro,
                                    PP.CALC_ICMS_RETIDO_SEM_SOMARNF CalcIcmRetidoSemSomarNF,
                                    PP.CONTATO_NFSIMPLES_FAT_SAI ContatoNfSimplesFatSai,
                                    PP.CODFISCAL_OPERACAO CodFiscalOperacao,
                                    PP.BASE_ICMSRET_ARECOLHER BaseIcmsRetARecolher,
                                    PP.VALOR_ICMSRET_ARECOLHER ValorIcmsRetARecolher,
                                    PP.EMPRESA_NOTA_FISCAL_E EmpresaNotaFiscalEntrada,
                                    PP.REVENDA_NOTA_FISCAL_E RevendaNotaFiscalEntrada,
                                    PP.NUMERO_NOTA_FISCAL_E NumeroNotaFiscalEntrada,
                                    PP.SERIE_NOTA_FISCAL_E SerieNotaFiscalEntrada,
                                    PP.TIPO_TRANSACAO_E TipoTransacaoNotaFiscalEntrada,
                                    PP.CONTADOR_E ContadorNotaFiscalEntrada,
                                    PP.ORDEM_ITEM_NF_E OrdemItemNf,
                                    PP.NFE_CHAVE_ACESSO NfeChaveAcessoEntrada,
                                    PP.CODTRIBUTACAO_ITEM_E CodigoTributacaoItemEntrada,
                                    PP.CODFISCAL_OPERACAO_E CodFisOpeItemEntrada,
                                    PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                    PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                    PIE.UNIDADE_MEDIDA UnidadeMedida,
                                    PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                    PIE.CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                                    PIE.POSICAO_FISCAL PosicaoFiscal,
                                    PIE.MARCA Marca
                               FROM PEC_PECA_BALCAO PP
                              INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PP.EMPRESA AND
                                                                  PIE.ITEM_ESTOQUE = PP.ITEM_ESTOQUE) ";

        /// <summary>
        /// The items of the service as SQL text (no parameters: the caller may add more conditions with " and ...");
        /// ordenado puts them in the order they were entered (ORDEM).
        /// </summary>
        public static string SqlPecasSelecionadas(int empresa, int revenda, long contato, bool ordenado)
        {
            // Traced with (1, 2, 300, true), the filter reads "WHERE PP.EMPRESA = 1 AND PP.REVENDA
            // = 2 AND PP.ATENDE_BALCAO = 300 ORDER BY PP.ORDEM". ORDER BY is placed last, so
            // conditions a caller appends would come after it. Extra " and ..." conditions
            // therefore fit only the text built with ordenado false. The contact is matched
            // against the ATENDE_BALCAO column.
            return CamposPecasSelecionadas +
                   $" WHERE PP.EMPRESA = {empresa} AND PP.REVENDA = {revenda} AND PP.ATENDE_BALCAO = {contato}" +
                   (ordenado ? " ORDER BY PP.ORDEM" : "");
        }

        /// <summary>
        /// The items selected in the service, in the order they were entered unless ordenado is false.
        /// </summary>
        public static List<PecPecaBalcaoModel> GetPecasSelecionadas(int empresa, int revenda, long contato, bool ordenado = true, IDbTransaction transaction = null)
        {
            // Same filter as SqlPecasSelecionadas, but as named parameters. The ":" names must
            // match the property names of the anonymous object passed below, or they will not
            // bind.
            string sql = CamposPecasSelecionadas +
                         " WHERE PP.EMPRESA = :empresa AND PP.REVENDA = :revenda AND PP.ATENDE_BALCAO = :contato" +
                         (ordenado ? " ORDER BY PP.ORDEM" : "");

            // The module is created only to reach a DbContext. The optional transaction is handed
            // to ObterLista with the query, and stays null when the caller has none.
            return new AtendimentoBalcaoModulo().DbContext.ObterLista<PecPecaBalcaoModel>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// One item of the service, by stock item and line (ORDEM); null when it is not in the service.
        /// </summary>
        public static PecPecaBalcaoModel GetPecaSelecionada(int empresa, int revenda, long? contato, int itemEstoque, int? ordem)
        {
            // Both the stock item and the line (ORDEM) must match. A stock item that appears on
            // several lines therefore returns only the row for the given line.
            string sql = CamposPecasSelecionadas +
                         @" WHERE PP.EMPRESA = :empresa AND PP.REVENDA = :revenda AND PP.ATENDE_BALCAO = :contato
                              AND PP.ITEM_ESTOQUE = :itemEstoque AND PP.ORDEM = :ordem";

            // Obter reads a single row, so exactly one item model comes back for the service and
            // line.
            return new AtendimentoBalcaoModulo().DbContext.Obter<PecPecaBalcaoModel>(sql, new { empresa, revenda, contato, itemEstoque, ordem });
        }

        /// <summary>
        /// The stored item of the service on the given line (ORDEM).
        /// </summary>
        private PecPecaBalcaoModel BuscaItemAtendimento(int empresa, int revenda, long contato, int ordem)
        {
            // Matches on the line alone, not the stock item, since ORDEM identifies a line within
            // the service. As an instance method it queries through this module's own DbContext,
            // unlike the static helpers.
            string sql = CamposPecasSelecionadas +
                         " WHERE PP.EMPRESA = :empresa AND PP.REVENDA = :revenda AND PP.ATENDE_BALCAO = :contato AND PP.ORDEM = :ordem";

            // The parameter names in the anonymous object match the four ":" placeholders in the
            // filter above.
            return DbContext.Obter<PecPecaBalcaoModel>(sql, new { empresa, revenda, contato, ordem });
        }

        /// <summary>
        /// The settings of a transaction type (FAT_TIPO_TRANSACAO) the service works with.
        /// </summary>
        public static TipoTransacaoDetalhe BuscaDadosTransacao(string tipoTransacao)
        {
            // Reads the settings row keyed only by TIPO_TRANSACAO, with no company or dealer
            // filter. The aliases name the TipoTransacaoDetalhe properties that receive each
            // column.
            const string sql = @"SELECT DES_TIPO_TRANSACAO DescricaoTipoTransacao,
                                        COD_FIN_NFE CodigoFinNfe,
                                        VALORIZACAO Valorizacao,
                                        CALCULA_RENTABILIDADE CalculaRentabilidade,
                                        CALCULA_PIS_COFINS CalculaPisCofins,
                                        CALCULA_RETENCAO_PIS_COFINS CalculaRetencaoPisCofins,
                                        CHAMAR_VENDA_A_ORDEM ChamarVendaAOrdem,
                                        SUBTIPO_TRANSACAO SubTipoTransacao,
                                        TIPO TipoTransacao,
                                        IPI_VENDA IpiVenda,
                                        USA_PCT_ACRESC_DESC_TRAN UsaPctAcrescDescontoTransacao,
                                        PERTENCE_TERCEIROS_PODE_SAIR PertenceTerceirosPodeSair,
                                        NOTA_ORDEM NotaOrdem,
                                        EXCLUIR_ICMS_BASE_PIS_COFINS ExcluirIcmsBasePisCofins,
                                        EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins
                                   FROM FAT_TIPO_TRANSACAO
                                  WHERE TIPO_TRANSACAO = :tipoTransacao";

            return new AtendimentoBalcaoModulo().DbContext.Obter<TipoTransacaoDetalhe>(sql, new { tipoTransacao });
        }

        /// <summary>
        /// The department chosen for the service (CAC_CONTATO.DEPARTAMENTO) with its name and modality.
        /// </summary>
        public static GerDepartamentoModelOfi GetDepartamentoSelecionado(int empresa, int revenda, long contato)
        {
            // The department is found through the contact. CAC_CONTATO gives the DEPARTAMENTO
            // code, which is joined to GER_DEPARTAMENTO on company, dealer and code. Because the
            // join is INNER, a contact whose department has no matching GER_DEPARTAMENTO row
            // yields no row.
            const string sql = @"SELECT GD.EMPRESA Empresa,
                                        GD.REVENDA Revenda,
                                        GD.DEPARTAMENTO Departamento,
                                        GD.NOME Nome,
                                        GD.MODALIDADE Modalidade
                                   FROM CAC_CONTATO CC
                                  INNER JOIN GER_DEPARTAMENTO GD ON (GD.EMPRESA = CC.EMPRESA AND
                                                                     GD.REVENDA = CC.REVENDA AND
                                                                     GD.DEPARTAMENTO = CC.DEPARTAMENTO)
                                  WHERE CC.EMPRESA = :empresa
                                    AND CC.REVENDA = :revenda
                                    AND CC.CONTATO = :contato";

            return new AtendimentoBalcaoModulo().DbContext.Obter<GerDepartamentoModelOfi>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// The sale kind of the department's modality: wholesale department (A - Atacado) sells wholesale ('A'), retail
        /// (V - Varejo) sells retail ('V'); no department or modality gives null, so the caller's retail default applies.
        /// </summary>
        private static char? ModalidadePadraoParaTipoVenda(GerDepartamentoModelOfi departamento)
        {
            // The ?. operator makes a null departamento give a null key, and that falls through to
            // the discard arm. Any modality other than "A" or "V" does the same, so "X" gives null
            // just as a missing department does.
            return departamento?.Modalidade switch
            {
                "A" => 'A',
                "V" => 'V',
                _ => null
            };
        }

        /// <summary>
        /// The quantity of the item free for a counter sale now (MovimentaItem "DISPONIVEL"/"BALCAO", as the service's
        /// item list reads it).
        /// </summary>
        public decimal QuantidadeDisponivel(int empresa, int revenda, int itemEstoque)
        {
            // A new MovimentaItemModulo is built on this module's DbContext for the query. Its
            // result is cast to decimal. The last two arguments are passed as 0 and null.
            return (decimal)new MovimentaItemModulo(DbContext).MovimentaItem(empresa, revenda, itemEstoque, "DISPONIVEL", "BALCAO", 0, null);
        }

        /// <summary>
        /// indPres and the final-consumer flag of the service, as text, in that order.
        /// </summary>
        public string[] RetornaIndPresEConsFinal(int empresa, int revenda, long contato, string ufRevenda)
        {
            // Both locals are given a starting value because ref arguments must be definitely
            // assigned before the call. Whatever RetornaIndPresEConsFinal leaves in them is
            // returned.
            int indPres = 0;
            string consFinal = "";
            // Reading selPecaPai here creates the selection module on first use. ufRevenda is
            // passed through unchanged.
            selPecaPai.RetornaIndPresEConsFinal(empresa, revenda, contato, ref indPres, ref consFinal, ufRevenda);
            // indPres is turned into text at index 0 and consFinal goes at index 1. For example,
            // if the call sets indPres to 1 and leaves consFinal untouched, the result is { "1",
            // "" }.
            return new[] { indPres.ToString(), consFinal };
        }
    }
}
