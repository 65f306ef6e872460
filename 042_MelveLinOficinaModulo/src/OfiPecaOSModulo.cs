/*
 * Reads, writes and totals the part lines of workshop service orders in OFI_PECA_OS. Each line is
 * keyed by company, revenda, order number and lançamento number, and is tied to a solicitation
 * item through CONTATO, NRO_SOLICITACAO and NRO_LANCAMENTO_SOL. Most readers and writers reuse the
 * shared column list and the insert, update and key filters at the top; the other methods carry
 * their own SQL for totals, situation changes and order-closing queries. Almost every method
 * passes an optional transaction to DbContext so that callers can group several writes.
 * GravaPecaPendenteOS and GravaMntPecaOs chain other modules around these statements, and the
 * SITUACAO letters decide which lines each query counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Geral;
using System.Data.Common;
using MelveLin.Oficina.Model;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Modulo
{
    public class OfiPecaOSModulo : BaseModulo
    {
        /// <summary>
        /// Built once in the constructor and used only by ObterPecasFechamentoOs. There it answers
        /// Homologacao and UsaPAFECF, and together those decide whether the PAF code column is
        /// selected and grouped.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo;

        #region Queries
        /// <summary>
        /// Column list whose aliases are named like the model properties it is read into. Every
        /// column is qualified with OPO, so any statement that embeds this list must name
        /// OFI_PECA_OS as OPO. ObterLista, ObterPecaOSPorItem, ObterListaPorOs and every select
        /// built on SELECT_OFI_PECA_OS share it, so a column added here appears in all of them at
        /// once.
        /// </summary>
        private const String COLUNAS_OFI_PECA_OS = @"      OPO.EMPRESA Empresa,
                                                           OPO.REVENDA Revenda,
                                                           OPO.NRO_OS NroOS,
                                                           OPO.NRO_LANCAMENTO NroLancamento,
                                                           OPO.CONTATO Contato,
                                                           OPO.NRO_SOLICITACAO NroSolicitacao,
                                                           OPO.NRO_LANCAMENTO_SOL NroLancamentoSOL,
                                                           OPO.KIT Kit,
                                                           OPO.ITEM_ESTOQUE ItemEstoque,
                                                           OPO.CODIGO_TRIBUTACAO CodigoTributacao,
                                                           OPO.MOTIVO Motivo,
                                                           OPO.VENDEDOR Vendedor,
                                                           OPO.MECANICO Mecanico,
                                                           OPO.TIPO_SERVICO TipoServico,
                                                           OPO.DTA_REQUISICAO DtaRequisicao,
                                                           OPO.NRO_REQUISICAO NroRequisicao,
                                                           OPO.QUANTIDADE Quantidade,
                                                           OPO.VAL_DESCONTO ValDesconto,
                                                           OPO.PER_DESCONTO PerDesconto,
                                                           OPO.VAL_UNITARIO ValUnitario,
                                                           OPO.VAL_UNITARIO_IMP ValUnitarioIMP,
                                                           OPO.TIPO_DESCONTO TipoDesconto,
                                                           OPO.TIPO_LANCAMENTO TipoLancamento,
                                                           OPO.TIPO_ATENDIMENTO TipoAtendimento,
                                                           OPO.LOCAL_DEVOLUCAO LocalDevolucao,
                                                           OPO.QTD_DEVOLVIDA QtdDevolvida,
                                                           OPO.SITUACAO Situacao,
                                                           OPO.SIT_GARANTIA_GM SitGarantiaGM,
                                                           OPO.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
                                                           OPO.VAL_IPI ValIPI,
                                                           OPO.PER_IPI PerIPI,
                                                           OPO.CONTATO_NF_REMESSA ContatoNFRemessa,
                                                           OPO.CONTATO_NF_RETORNO ContatoNFRetorno,
                                                           OPO.SECAO_OFICINA SecaoOficina,
                                                           OPO.VAL_BASE_GARANTIA ValBaseGarantia,
                                                           OPO.VAL_ICMS_COMO_DESCONTO ValICMSComoDesconto,
                                                           OPO.BASE_ICMS_RETIDO BaseICMSRetido,
                                                           OPO.VALOR_ICMS_RETIDO ValorICMSRetido,
                                                           OPO.SOMA_ICMS_RETIDO SomaICMSRetido,
                                                           OPO.VAL_FRETE ValFrete,
                                                           OPO.VAL_SEGURO ValSeguro,
                                                           OPO.VAL_EMBALAGEM ValEmbalagem,
                                                           OPO.VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
                                                           OPO.CALC_ICMS_RETIDO_SEM_SOMARNF CalcICMSRetidoSemSomar,
                                                           OPO.VAL_BASE_PCC ValBasePCC,
                                                           OPO.VAL_PIS_ST ValPISST,
                                                           OPO.VAL_COFINS_ST ValCofinsST,
                                                           OPO.VAL_CSLL ValCSLL,
                                                           OPO.VAL_DESCONTO_IRRF ValDescontoIRRF,
                                                           OPO.ITEM_ESTOQUE_PUB_PAF ItemEstoquePUBPAF,
                                                           OPO.CLAIM_NO_ILS ClaimNOILS,
                                                           OPO.DAMAGE_CAUSING_ILS DamageCausingILS,
                                                           OPO.PECA_EXTERNA_ILS PecaExternaILS,
                                                           OPO.VAL_BASE_PIS_ST ValBasePisST,
                                                           OPO.VAL_BASE_COFINS_ST ValBaseCofinsST,
                                                           OPO.VAL_RETENCAO_PIS ValRetencaoPis,
                                                           OPO.VAL_RETENCAO_COFINS ValRetencaoCofins,
                                                           OPO.VAL_BC_FCP ValBcFcp,
                                                           OPO.ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre,
                                                           OPO.VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
                                                           OPO.VAL_BCFCP_ST ValBcfcpST,
                                                           OPO.ALIQ_FCP_ST AliqFcpST,
                                                           OPO.VAL_FCP_ST ValFcpSt,
                                                           OPO.FRACIONA_AUTOPART_ATUAL FracionaAutopartAtual,
	                                                       OPO.ITEM_RECON ItemRecon,
	                                                       OPO.EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
	                                                       OPO.REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
	                                                       OPO.NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
	                                                       OPO.SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
	                                                       OPO.TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
	                                                       OPO.CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz,
	                                                       OPO.CONTATO_NF_DEVOLUCAO_TERCEIRO ContatoNfDevolucaoTerceiro,
	                                                       OPO.ORDEM_NFSE_DESTE_ITEM OrdemNfseDesteItem,
	                                                       OPO.DESCRICAO Descricao,
	                                                       OPO.APROVACAO Aprovacao,
	                                                       OPO.PACOTE_PPS PacotePps,
	                                                       OPO.PACOTE_ORIGINAL_PPS PacoteOriginalPps,
	                                                       OPO.BASE_DESCONTO_IRRF BaseDescontoIrrf,
	                                                       OPO.PCT_IRRF PctIrrf,
	                                                       OPO.DESC_CATEGORIA_IRRF DescCategoriaIrrf,
	                                                       OPO.INDTOT IndTot";

        /// <summary>
        /// Base select that is combined with the WHERE constants below. Those filters use
        /// unqualified column names, which resolve because OFI_PECA_OS is the only table in the
        /// statement.
        /// </summary>
        private const String SELECT_OFI_PECA_OS = @"select " + COLUNAS_OFI_PECA_OS + " from OFI_PECA_OS OPO";

        /// <summary>
        /// The placeholders are named like OfiPecaOSModel properties, so the insert methods can
        /// pass the model itself as the parameter object. Columns absent here are not written on
        /// insert: ITEM_RECON, the *_REFERENCIAL_ARMAZ group, CONTATO_NF_DEVOLUCAO_TERCEIRO,
        /// ORDEM_NFSE_DESTE_ITEM, the PACOTE_PPS pair, and the IRRF base, percentage and category.
        /// Other methods in this class later update or clear some of them.
        /// </summary>
        private const String INSERT_OFI_PECA_OS = @"Insert into OFI_PECA_OS 
                                                               (EMPRESA,
                                                                REVENDA,
                                                                NRO_OS,
                                                                NRO_LANCAMENTO,
                                                                CONTATO,
                                                                NRO_SOLICITACAO,
                                                                NRO_LANCAMENTO_SOL,
                                                                KIT,
                                                                ITEM_ESTOQUE,
                                                                CODIGO_TRIBUTACAO,
                                                                MOTIVO,
                                                                VENDEDOR,
                                                                MECANICO,
                                                                TIPO_SERVICO,
                                                                DTA_REQUISICAO,
                                                                NRO_REQUISICAO,
                                                                QUANTIDADE,
                                                                VAL_DESCONTO,
                                                                PER_DESCONTO,
                                                                VAL_UNITARIO,
                                                                VAL_UNITARIO_IMP,
                                                                TIPO_DESCONTO,
                                                                TIPO_LANCAMENTO,
                                                                TIPO_ATENDIMENTO,
                                                                LOCAL_DEVOLUCAO,
                                                                QTD_DEVOLVIDA,
                                                                SITUACAO,
                                                                SIT_GARANTIA_GM,
                                                                VAL_DESCONTO_FRANQUIA,
                                                                VAL_IPI,
                                                                PER_IPI,
                                                                CONTATO_NF_REMESSA,
                                                                CONTATO_NF_RETORNO,
                                                                SECAO_OFICINA,
                                                                VAL_BASE_GARANTIA,
                                                                VAL_ICMS_COMO_DESCONTO,
                                                                BASE_ICMS_RETIDO,
                                                                VALOR_ICMS_RETIDO,
                                                                SOMA_ICMS_RETIDO,
                                                                VAL_FRETE,
                                                                VAL_SEGURO,
                                                                VAL_EMBALAGEM,
                                                                VAL_ENCARGOS_FINANCEIROS,
                                                                CALC_ICMS_RETIDO_SEM_SOMARNF,
                                                                VAL_BASE_PCC,
                                                                VAL_PIS_ST,
                                                                VAL_COFINS_ST,
                                                                VAL_CSLL,
                                                                VAL_DESCONTO_IRRF,
                                                                ITEM_ESTOQUE_PUB_PAF,
                                                                CLAIM_NO_ILS,
                                                                DAMAGE_CAUSING_ILS,
                                                                PECA_EXTERNA_ILS,
                                                                VAL_BASE_PIS_ST,
                                                                VAL_BASE_COFINS_ST,
                                                                VAL_RETENCAO_PIS,
                                                                VAL_RETENCAO_COFINS,
                                                                VAL_BC_FCP,
                                                                ALIQ_ICMS_COMB_POBRE,
                                                                VAL_ICMS_COMB_POBREZA,
                                                                VAL_BCFCP_ST,
                                                                ALIQ_FCP_ST,
                                                                VAL_FCP_ST,
                                                                FRACIONA_AUTOPART_ATUAL,
                                                                DESCRICAO,
                                                                APROVACAO,
                                                                INDTOT) 
                                                                Values 
                                                               (:Empresa ,
                                                                :Revenda ,
                                                                :NroOS ,
                                                                :NroLancamento ,
                                                                :Contato ,
                                                                :NroSolicitacao ,
                                                                :NroLancamentoSOL ,
                                                                :Kit ,
                                                                :ItemEstoque ,
                                                                :CodigoTributacao ,
                                                                :Motivo ,
                                                                :Vendedor ,
                                                                :Mecanico ,
                                                                :TipoServico ,
                                                                :DtaRequisicao ,
                                                                :NroRequisicao ,
                                                                :Quantidade ,
                                                                :ValDesconto ,
                                                                :PerDesconto ,
                                                                :ValUnitario ,
                                                                :ValUnitarioIMP ,
                                                                :TipoDesconto ,
                                                                :TipoLancamento ,
                                                                :TipoAtendimento ,
                                                                :LocalDevolucao ,
                                                                :QtdDevolvida ,
                                                                :Situacao ,
                                                                :SitGarantiaGM ,
                                                                :ValDescontoFranquia ,
                                                                :ValIPI ,
                                                                :PerIPI ,
                                                                :ContatoNFRemessa ,
                                                                :ContatoNFRetorno ,
                                                                :SecaoOficina ,
                                                                :ValBaseGarantia ,
                                                                :ValICMSComoDesconto ,
                                                                :BaseICMSRetido ,
                                                                :ValorICMSRetido ,
                                                                :SomaICMSRetido ,
                                                                :ValFrete ,
                                                                :ValSeguro ,
                                                                :ValEmbalagem ,
                                                                :ValEncargosFinanceiros ,
                                                                :CalcICMSRetidoSemSomar ,
                                                                :ValBasePCC ,
                                                                :ValPISST ,
                                                                :ValCofinsST ,
                                                                :ValCSLL ,
                                                                :ValDescontoIRRF ,
                                                                :ItemEstoquePUBPAF ,
                                                                :ClaimNOILS ,
                                                                :DamageCausingILS ,
                                                                :PecaExternaILS ,
                                                                :ValBasePisST ,
                                                                :ValBaseCofinsST ,
                                                                :ValRetencaoPis ,
                                                                :ValRetencaoCofins ,
                                                                :ValBcFcp ,
                                                                :AliqIcmsCombPobre ,
                                                                :ValIcmsCombPobreza ,
                                                                :ValBcfcpST ,
                                                                :AliqFcpST ,
                                                                :ValFcpSt ,
                                                                :FracionaAutopartAtual,
                                                                :Descricao,
                                                                :Aprovacao,
                                                                :IndTot)";

        /// <summary>
        /// Sets every non-key column the insert writes except INDTOT, so an update never changes
        /// the key or INDTOT. It has no WHERE of its own and ends with a space, which lets
        /// UpdateOfiPecaOS append WHERE_OFI_PECA_OS_PK directly. Run without that filter, it would
        /// rewrite every row of the table.
        /// </summary>
        private const String UPDATE_OFI_PECA_OS = @"update OFI_PECA_OS 
                                                       set CONTATO = :Contato,
                                                           NRO_SOLICITACAO = :NroSolicitacao,
                                                           NRO_LANCAMENTO_SOL = :NroLancamentoSOL,
                                                           KIT = :Kit,
                                                           ITEM_ESTOQUE = :ItemEstoque,
                                                           CODIGO_TRIBUTACAO = :CodigoTributacao,
                                                           MOTIVO = :Motivo,
                                                           VENDEDOR = :Vendedor,
                                                           MECANICO = :Mecanico,
                                                           TIPO_SERVICO = :TipoServico,
                                                           DTA_REQUISICAO = :DtaRequisicao,
                                                           NRO_REQUISICAO = :NroRequisicao,
                                                           QUANTIDADE = :Quantidade,
                                                           VAL_DESCONTO = :ValDesconto,
                                                           PER_DESCONTO = :PerDesconto,
                                                           VAL_UNITARIO = :ValUnitario,
                                                           VAL_UNITARIO_IMP = :ValUnitarioIMP,
                                                           TIPO_DESCONTO = :TipoDesconto,
                                                           TIPO_LANCAMENTO = :TipoLancamento,
                                                           TIPO_ATENDIMENTO = :TipoAtendimento,
                                                           LOCAL_DEVOLUCAO = :LocalDevolucao,
                                                           QTD_DEVOLVIDA = :QtdDevolvida,
                                                           SITUACAO = :Situacao,
                                                           SIT_GARANTIA_GM = :SitGarantiaGM,
                                                           VAL_DESCONTO_FRANQUIA = :ValDescontoFranquia,
                                                           VAL_IPI = :ValIPI,
                                                           PER_IPI = :PerIPI,
                                                           CONTATO_NF_REMESSA = :ContatoNFRemessa,
                                                           CONTATO_NF_RETORNO = :ContatoNFRetorno,
                                                           SECAO_OFICINA = :SecaoOficina,
                                                           VAL_BASE_GARANTIA = :ValBaseGarantia,
                                                           VAL_ICMS_COMO_DESCONTO = :ValICMSComoDesconto,
                                                           BASE_ICMS_RETIDO = :BaseICMSRetido,
                                                           VALOR_ICMS_RETIDO = :ValorICMSRetido,
                                                           SOMA_ICMS_RETIDO = :SomaICMSRetido,
                                                           VAL_FRETE = :ValFrete,
                                                           VAL_SEGURO = :ValSeguro,
                                                           VAL_EMBALAGEM = :ValEmbalagem,
                                                           VAL_ENCARGOS_FINANCEIROS = :ValEncargosFinanceiros,
                                                           CALC_ICMS_RETIDO_SEM_SOMARNF = :CalcICMSRetidoSemSomar,
                                                           VAL_BASE_PCC = :ValBasePCC,
                                                           VAL_PIS_ST = :ValPISST,
                                                           VAL_COFINS_ST = :ValCofinsST,
                                                           VAL_CSLL = :ValCSLL,
                                                           VAL_DESCONTO_IRRF = :ValDescontoIRRF,
                                                           ITEM_ESTOQUE_PUB_PAF = :ItemEstoquePUBPAF,
                                                           CLAIM_NO_ILS = :ClaimNOILS,
                                                           DAMAGE_CAUSING_ILS = :DamageCausingILS,
                                                           PECA_EXTERNA_ILS = :PecaExternaILS,
                                                           VAL_BASE_PIS_ST = :ValBasePisST,
                                                           VAL_BASE_COFINS_ST = :ValBaseCofinsST,
                                                           VAL_RETENCAO_PIS = :ValRetencaoPis,
                                                           VAL_RETENCAO_COFINS = :ValRetencaoCofins,
                                                           VAL_BC_FCP = :ValBcFcp,
                                                           ALIQ_ICMS_COMB_POBRE = :AliqIcmsCombPobre,
                                                           VAL_ICMS_COMB_POBREZA = :ValIcmsCombPobreza,
                                                           VAL_BCFCP_ST = :ValBcfcpST,
                                                           ALIQ_FCP_ST = :AliqFcpST,
                                                           VAL_FCP_ST = :ValFcpSt,
                                                           FRACIONA_AUTOPART_ATUAL = :FracionaAutopartAtual,
                                                           DESCRICAO = :Descricao,
                                                           APROVACAO = :Aprovacao ";
        /// <summary>
        /// Four-column key used by the single-line reads and by the update. It starts with a space
        /// so it can be appended to the select or update text.
        /// </summary>
        private const String WHERE_OFI_PECA_OS_PK = @" where EMPRESA = :Empresa
                                                         and REVENDA = :Revenda
                                                         and NRO_OS = :NroOS
                                                         and NRO_LANCAMENTO = :NroLancamento";

        /// <summary>
        /// Matches lines by solicitation item within one order.
        /// VerificaSeExistePecaCadastradaEAchaNroLancamento uses it to recover the lançamento
        /// number of a line already created for that item.
        /// </summary>
        private const String WHERE_OFI_PECA_OS_SOLICITACAO = @" where EMPRESA = :Empresa
                                                                  and REVENDA = :Revenda
                                                                  and NRO_OS = :NroOS
                                                                  and NRO_SOLICITACAO = :NroSolicitacao
                                                                  and NRO_LANCAMENTO_SOL = :NroLancamentoSOL";

        /// <summary>
        /// Filters on company, revenda, order and stock item only, so several lines of the same
        /// item in one order can match. ObterOfiPecaOSPorItemEstoque reads through it.
        /// </summary>
        private const String WHERE_OFI_PECA_OS_SOLICITACAO_ITEM_ESTOQUE = @" where EMPRESA = :Empresa
                                                                                  and REVENDA = :Revenda
                                                                                  and NRO_OS = :NroOS
                                                                                  and ITEM_ESTOQUE = :ItemEstoque";

        /// <summary>
        /// Lists an order's lines whose service type has TIPO_SERVICO_OS 'G', with public price,
        /// guarantee price, cash price and output tax code from PEC_ITEM_ESTOQUE. Only lines with
        /// positive quantity and QTD_DEVOLVIDA below QUANTIDADE are kept. That comparison is not
        /// true when QTD_DEVOLVIDA is null, so quantity 3 with 1 returned qualifies, but quantity 3
        /// with a null returned value does not.
        /// </summary>
        private const string SqlQueryObterPecaOsTipoServico = @"SELECT POS.ITEM_ESTOQUE ItemEstoque
                                                                    ,POS.QUANTIDADE Quantidade
                                                                    ,POS.QTD_DEVOLVIDA QtdDevolvida
                                                                    ,POS.CONTATO Contato
                                                                    ,POS.QTD_DEVOLVIDA QtdDevolvida                                                                
	                                                                ,IE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual
	                                                                ,IE.CODIGO_TRIBUTACAO_S CodigoTributacaoS
	                                                                ,IE.PRECO_GARANTIA PrecoGarantia
	                                                                ,IE.PRECO_A_VISTA PrecoAVista
                                                                FROM OFI_PECA_OS POS
	                                                                ,PEC_ITEM_ESTOQUE IE
	                                                                ,OFI_TIPO_SERVICO TS
                                                                WHERE POS.EMPRESA = :Empresa
	                                                                AND POS.REVENDA = :Revenda
	                                                                AND POS.NRO_OS = :NroOs
	                                                                AND IE.EMPRESA = POS.EMPRESA
	                                                                AND IE.ITEM_ESTOQUE = POS.ITEM_ESTOQUE
	                                                                AND TS.EMPRESA = POS.EMPRESA
	                                                                AND TS.REVENDA = POS.REVENDA
	                                                                AND TS.TIPO_SERVICO = POS.TIPO_SERVICO
	                                                                AND TS.TIPO_SERVICO_OS = 'G'
	                                                                AND POS.QTD_DEVOLVIDA < POS.QUANTIDADE
	                                                                AND POS.QUANTIDADE > 0";

        #endregion

        /// <summary>
        /// Passes a null context to the base, which leaves BaseModulo to decide what DbContext
        /// refers to.
        /// </summary>
        public OfiPecaOSModulo() : this(null)
        {
        }

        /// <summary>
        /// The given context becomes DbContext for every query here. Helper modules built with
        /// DbContext, such as OfiParametroModulo and MovimentaItemModulo, receive it too.
        /// </summary>
        public OfiPecaOSModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built without the context. Its Homologacao and UsaPAFECF calls in
            // ObterPecasFechamentoOs receive no transaction.
            gerRevendaModulo = new GerRevendaModulo();
        }

        /// <summary>
        /// Inserts through Conexao.GetInstance() rather than DbContext and takes no transaction
        /// argument, so the caller has no way to include this row in its own transaction.
        /// InsertOfiPecaOS is the variant that goes through DbContext.
        /// </summary>
        public void PostOfiPecaOS(OfiPecaOSModel model)
        {
            Conexao.GetInstance().Execute(INSERT_OFI_PECA_OS, model);
        }

        /// <summary>
        /// The model is the parameter object, so it must already carry the full key, including
        /// NroLancamento. GravaPecaPendenteOS, for example, gets that number from
        /// BuscaProximoNumero first. No check for an existing line happens here;
        /// VerificaSeExistePecaCadastradaEAchaNroLancamento is the lookup for that.
        /// </summary>
        public void InsertOfiPecaOS(OfiPecaOSModel model, System.Data.IDbTransaction dbTransaction = null)
        {
            DbContext.Execute(INSERT_OFI_PECA_OS, model, dbTransaction);
        }

        /// <summary>
        /// Rewrites every non-key column from the model for the line matched by its four key
        /// properties. Null or default properties overwrite the stored values with null or default,
        /// so the model has to hold the complete line and not just the fields being changed.
        /// </summary>
        public void UpdateOfiPecaOS(OfiPecaOSModel model, System.Data.IDbTransaction dbTransaction = null)
        {
            DbContext.Execute(UPDATE_OFI_PECA_OS + WHERE_OFI_PECA_OS_PK, model, dbTransaction);
        }

        /// <summary>
        /// Single-line read by key from scalar arguments. The anonymous property names must match
        /// the :Empresa, :Revenda, :NroOS and :NroLancamento placeholders exactly.
        /// </summary>
        public OfiPecaOSModel ObterOfiPecaOS(int empresa, int revenda, int nroOs, int nroLancamento, System.Data.IDbTransaction dbTransaction = null)
        {
            return DbContext.Obter<OfiPecaOSModel>(SELECT_OFI_PECA_OS + WHERE_OFI_PECA_OS_PK, new { Empresa = empresa, Revenda = revenda, NroOS = nroOs, NroLancamento = nroLancamento }, dbTransaction);
        }

        /// <summary>
        /// Same key read, taking the four key values from an existing model.
        /// </summary>
        public OfiPecaOSModel ObterOfiPecaOS(OfiPecaOSModel model, System.Data.IDbTransaction dbTransaction = null)
        {
            return DbContext.Obter<OfiPecaOSModel>(SELECT_OFI_PECA_OS + WHERE_OFI_PECA_OS_PK, model, dbTransaction);
        }

        /// <summary>
        /// Reads the line created for one solicitation item. It matches on the solicitation number
        /// and the solicitation's own lançamento, not on the order's NRO_LANCAMENTO.
        /// </summary>
        public OfiPecaOSModel ObterOfiPecaOS(int empresa, int revenda, int nroOs, int nroSolicitacao, int nroLancamentoSol, System.Data.IDbTransaction dbTransaction = null)
        {
            return DbContext.Obter<OfiPecaOSModel>(SELECT_OFI_PECA_OS + WHERE_OFI_PECA_OS_SOLICITACAO, new { Empresa = empresa, Revenda = revenda, NroOS = nroOs, NroSolicitacao = nroSolicitacao, NroLancamentoSOL = nroLancamentoSol }, dbTransaction);
        }

        /// <summary>
        /// Reads several lines of one order at once. The list is handed to the data layer for the
        /// IN clause, so [1, 3, 4] returns whichever of those three lançamentos exist.
        /// </summary>
        public List<OfiPecaOSModel> ObterOfiPecaOS(int empresa, int revenda, int nroOs, List<int> nroLancamento, System.Data.IDbTransaction dbTransaction = null)
        {
            return DbContext.ObterLista<OfiPecaOSModel>(SELECT_OFI_PECA_OS + @" where EMPRESA = :Empresa
                                                         and REVENDA = :Revenda
                                                         and NRO_OS = :NroOS
                                                         and NRO_LANCAMENTO in :nroLancamento ", new { Empresa = empresa, Revenda = revenda, NroOS = nroOs, nroLancamento = nroLancamento }, dbTransaction);
        }

        /// <summary>
        /// Returns the combined part value of one or more orders given as comma-separated text.
        /// Each line counts as quantity times unit price, less discount, plus IPI, retained ICMS
        /// and FCP ST, minus PIS ST, COFINS ST, CSLL and the IRRF discount, skipping situation 'B'.
        /// Example: 2 at 50 with discount 10, IPI 5, retained ICMS 3, FCP ST 1, PIS ST 0.5, COFINS
        /// ST 1 and IRRF 2 gives 100 − 10 + 5 + 3 + 1 − 1.5 − 2 = 95.5. With the autoshop
        /// zero-stock setting, solicited parts are added.
        /// </summary>
        public Decimal? ValorTotalPecasOS(int empresa, int revenda, string numerosOS, System.Data.IDbTransaction transaction = null)
        {
            // The parameter module shares DbContext, but the flag is read without the transaction
            // argument.
            OfiParametroModulo parametroModulo = new OfiParametroModulo(DbContext);
            Boolean autoshopEstoqueZero = parametroModulo.ObterAutoshopEstoqueZero(empresa, revenda);
            // Parsed once and bound to both IN clauses. A malformed number throws from Int32.Parse
            // before any SQL runs.
            List<int> listaNumerosOS = ObterListaNumerosOS(numerosOS);

            // COALESCE turns absent discount and tax values into 0, so one null field does not
            // null the whole line. QUANTIDADE and VAL_UNITARIO are not coalesced, so a line
            // missing either one yields null and SUM skips it. HAVING without GROUP BY applies to
            // the whole result: when the selected quantities add up to 0, no row comes back.
            string SQL = @"select SUM((OPO.QUANTIDADE * OPO.VAL_UNITARIO)
                                  - COALESCE(OPO.VAL_DESCONTO,0)
                                  + COALESCE(OPO.VAL_IPI,0)
                                  + COALESCE(OPO.VALOR_ICMS_RETIDO ,0)
                                  + COALESCE(OPO.VAL_FCP_ST ,0)
                                  - (COALESCE(OPO.VAL_PIS_ST, 0) + COALESCE(OPO.VAL_COFINS_ST, 0) + COALESCE(OPO.VAL_CSLL, 0))
                                  - COALESCE(OPO.VAL_DESCONTO_IRRF ,0)
                                  ) VALOR
                           from OFI_PECA_OS OPO
                          where OPO.EMPRESA = :empresa
                            and OPO.REVENDA = :revenda
                            and OPO.NRO_OS in :numerosOS
                            and OPO.SITUACAO <> 'B'
                         having SUM(OPO.QUANTIDADE) <> 0";

            // An empty result, meaning no lines or a net quantity of 0, arrives as null and
            // GetValueOrDefault turns it into 0. From here on the total is a plain decimal, so the
            // method never returns null.
            var valorTotalPecasOS = DbContext.ExecuteScalar<Decimal?>(SQL, new
            {
                empresa = empresa,
                revenda = revenda,
                numerosOS = listaNumerosOS,
            }, transaction: transaction).GetValueOrDefault(0);

            // Without the autoshop flag, the total covers OFI_PECA_OS lines only.
            if (autoshopEstoqueZero)
            {
                // Links solicited parts to orders through the order's CONTATO, so every solicited
                // item of that contact with SITUACAO 4 counts. Each adds quantity times unit price
                // less discount, without the tax adjustments of the first query.
                SQL = @" SELECT SUM((OPS.QUANTIDADE ) * OPS.VAL_UNITARIO - (coalesce(OPS.VAL_DESCONTO,0))) VALOR
                          FROM OFI_PECA_SOLICITADA OPS
                          inner join OFI_ORDEM_SERVICO oos on (OOS.EMPRESA = OPS.EMPRESA and OOS.REVENDA = OPS.REVENDA and OOS.CONTATO = OPS.CONTATO)                        
                          WHERE OPS.EMPRESA = :empresa
                          AND OPS.REVENDA = :revenda
                          AND OOs.NRO_OS in :numerosOS
                          AND OPS.SITUACAO = 4";

                // A null from an empty sum becomes 0, so the addition leaves the first total
                // unchanged.
                valorTotalPecasOS += DbContext.ExecuteScalar<Decimal?>(SQL, new
                {
                    empresa = empresa,
                    revenda = revenda,
                    numerosOS = listaNumerosOS,
                }, transaction: transaction).GetValueOrDefault(0);
            }

            return valorTotalPecasOS;
        }

        /// <summary>
        /// Turns "'12', 15,,' 7 '" into [12, 15, 7]. It splits on commas and drops empty entries,
        /// trims spaces, strips single quotes, trims again, skips pieces left empty and parses the
        /// rest. Null yields an empty list. A non-numeric piece such as A throws FormatException,
        /// and a value beyond Int32 throws OverflowException.
        /// </summary>
        private static List<int> ObterListaNumerosOS(string numerosOS)
        {
            return (numerosOS ?? String.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(n => n.Trim().Trim('\'').Trim())
                .Where(n => n.Length > 0)
                .Select(n => Int32.Parse(n))
                .ToList();
        }

        /// <summary>
        /// Looks up the line already created for the model's solicitation item, using Empresa,
        /// Revenda, NroOS, NroSolicitacao and NroLancamentoSOL. When a positive number is found, it
        /// is written into ofiPecaOs.NroLancamento as a side effect and true is returned, so the
        /// same model can then be used with the key-based methods. When nothing is found, the model
        /// is left untouched and false is returned.
        /// </summary>
        public bool VerificaSeExistePecaCadastradaEAchaNroLancamento(OfiPecaOSModel ofiPecaOs, DbTransaction dbTransaction)
        {
            const string SQLVerificaPecaCadastrada = @"SELECT NRO_LANCAMENTO FROM OFI_PECA_OS " + WHERE_OFI_PECA_OS_SOLICITACAO;

            // A missing row or a null column comes back as null and becomes 0, which the checks
            // below treat as not found.
            var nroLancamento = DbContext.ObterScalar<int?>(SQLVerificaPecaCadastrada, ofiPecaOs, dbTransaction).GetValueOrDefault(0);

            if (nroLancamento > 0)
            {
                ofiPecaOs.NroLancamento = nroLancamento;
            }

            return nroLancamento > 0;
        }

        /// <summary>
        /// Deletes the line matching the model's four key properties, with no situation check,
        /// unlike DeleteOfiPecaOSSolicitacao.
        /// </summary>
        public void DeleteOfiPecaOS(OfiPecaOSModel ofiPecaOSLancada, System.Data.IDbTransaction dbTransaction)
        {            
            string sqlDelete = @"DELETE FROM OFI_PECA_OS
	                        WHERE EMPRESA = :Empresa
		                      AND REVENDA = :Revenda
		                      AND NRO_OS = :NroOS
		                      AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(sqlDelete, ofiPecaOSLancada, dbTransaction);
        }

        /// <summary>
        /// Lists the lines of one solicitation within an order, adding the public item code and
        /// description. The inner join to PEC_ITEM_ESTOQUE drops any line whose item has no row
        /// there.
        /// </summary>
        public List<OfiPecaOSModel> ObterLista(Int32 pEmpresa, Int32 pRevenda, Int32 pNroOs, Int32 pSolicitacao, IDbTransaction dbTransaction = null)
        {
            string SQL = @" Select " + COLUNAS_OFI_PECA_OS + @",
                                            PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                            PIE.DES_ITEM_ESTOQUE DescricaoItem
                                    From OFI_PECA_OS OPO 
                                        inner join PEC_ITEM_ESTOQUE PIE on
                                            (OPO.EMPRESA = PIE.EMPRESA and OPO.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                                    Where OPO.EMPRESA = :Empresa
                                        and OPO.REVENDA = :Revenda
                                        and OPO.NRO_OS = :NroOs
                                        and OPO.NRO_SOLICITACAO = :NroSolicitacao";

            return DbContext.ObterLista<OfiPecaOSModel>(SQL, new { Empresa = pEmpresa, Revenda = pRevenda, NroOs = pNroOs, NroSolicitacao = pSolicitacao }, dbTransaction);
        }

        /// <summary>
        /// Sums each line as quantity times unit price cast to Numeric(17,2), less VAL_DESCONTO,
        /// plus VAL_DESCONTO_FRANQUIA, across every situation. Adding the franchise back cancels
        /// the share that AlteraValorDiminuindoFranquia and AlteraOfiServicoOsValoresFechamentoOs
        /// treat as part of VAL_DESCONTO. Example: 2 at 12.50, discount 4, franchise 1 gives 25.00
        /// − 4 + 1 = 22.00. No lines yields null, and no transaction is used.
        /// </summary>
        public Decimal? ObterTotalPecasOS(int Empresa, int Revenda, int NroOS)
        {
            string sql = @"select sum(Cast((QUANTIDADE * VAL_UNITARIO) as Numeric(17,2)) - (coalesce(VAL_DESCONTO, 0)) + coalesce(VAL_DESCONTO_FRANQUIA, 0)) TotalPecas
                               from OFI_PECA_OS
                               where EMPRESA = :Empresa
                                 and REVENDA = :Revenda
                                 and NRO_OS = :NroOS";


            return DbContext.ExecuteScalar<Decimal?>(sql, new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS });

        }

        /// <summary>
        /// Lists part lines of one order whose service type has the given TIPO_SERVICO_OS letter,
        /// ordered by lançamento. The outer join to OFI_MECANICO adds no selected column. The comma
        /// joins to PEC_ITEM_ESTOQUE and OFI_TIPO_SERVICO drop lines with no item row or no
        /// service-type row.
        /// </summary>
        public List<DtsConPecasOSModel> ObterdtsConPecasOs(Int32 empresa, Int32 revenda, Int32 nroOS, String tipoOs)
        {
            string SQL = @"SELECT TIPO.TIPO_SERVICO_OS TipoServicoOs, 
                               	      IE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                               	      PECAOS.VAL_UNITARIO ValUnitario, 
                               	      PECAOS.QUANTIDADE Quantidade, 
                               	      PECAOS.VAL_DESCONTO ValDEsconto,
                               	      IE.ITEM_ESTOQUE ItemEstoque
                               FROM OFI_PECA_OS PECAOS 
                               LEFT OUTER JOIN OFI_MECANICO MEC ON MEC.EMPRESA = PECAOS.EMPRESA AND MEC.REVENDA = PECAOS.REVENDA AND MEC.MECANICO = PECAOS.MECANICO, 
                                               PEC_ITEM_ESTOQUE IE, OFI_TIPO_SERVICO TIPO
                               WHERE PECAOS.EMPRESA = :empresa 
                                 AND PECAOS.REVENDA = :revenda 
                                 AND PECAOS.NRO_OS = :nroOS 
                                 AND IE.EMPRESA = PECAOS.EMPRESA 
                                 AND IE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE 
                                 AND TIPO.EMPRESA = PECAOS.EMPRESA 
                                 AND TIPO.REVENDA = PECAOS.REVENDA 
                                 AND TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO
                                 AND TIPO.TIPO_SERVICO_OS = :tipoOs
                               ORDER BY PECAOS.NRO_LANCAMENTO";



            return DbContext.ObterLista<DtsConPecasOSModel>(SQL, new { Empresa = empresa, Revenda = revenda, NroOS = nroOS, TipoOs = tipoOs });


        }

        /// <summary>
        /// Checks for a line by solicitation item. pNroLancamento is the solicitation's lançamento
        /// and is bound to NRO_LANCAMENTO_SOL, not to the order's NRO_LANCAMENTO.
        /// BaseModulo.ExisteRegistro receives the table name and the filter text separately.
        /// </summary>
        public Boolean ExisteRegistro(int pEmpresa, int pRevenda, Int64 pContato, int pNroSolicitacao, int pNroLancamento, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("OFI_PECA_OS", "EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao and NRO_LANCAMENTO_SOL = :NroLancamento", new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroSolicitacao = pNroSolicitacao,
                NroLancamento = pNroLancamento
            }, transaction);
        }

        /// <summary>
        /// Uses the same per-line formula as ValorTotalPecasOS, limited to one order and one
        /// solicitation and skipping situation 'B'. The result is not defaulted: no lines, or
        /// quantities that add up to 0, return null. Example: lines of quantity 1 and −1 net to 0,
        /// so HAVING removes the row even if their values differ.
        /// </summary>
        public decimal? ValorTotalPecasOSPorSolicitacao(int empresa, int revenda, int nroOs, int nroSolicitacao, System.Data.IDbTransaction transaction = null)
        {

            string SQL = @"select SUM((OPO.QUANTIDADE * OPO.VAL_UNITARIO)
                                  - COALESCE(OPO.VAL_DESCONTO,0)
                                  + COALESCE(OPO.VAL_IPI,0)
                                  + COALESCE(OPO.VALOR_ICMS_RETIDO ,0)
                                  + COALESCE(OPO.VAL_FCP_ST ,0)
                                  - (COALESCE(OPO.VAL_PIS_ST, 0) + COALESCE(OPO.VAL_COFINS_ST, 0) + COALESCE(OPO.VAL_CSLL, 0))
                                  - COALESCE(OPO.VAL_DESCONTO_IRRF ,0)
                                  ) VALOR
                           from OFI_PECA_OS OPO
                          where OPO.EMPRESA = :empresa
                            and OPO.REVENDA = :revenda
                            and OPO.NRO_OS = :nroOs
                            and OPO.NRO_SOLICITACAO = :nroSolicitacao
                            and OPO.SITUACAO <> 'B'
                         having SUM(OPO.QUANTIDADE) <> 0";

            // Property shorthand gives the anonymous object the lowercase names that the
            // placeholders use.
            return DbContext.ExecuteScalar<decimal?>(SQL, new
            {
                empresa,
                revenda,
                nroOs,
                nroSolicitacao
            }, transaction);
        }

        /// <summary>
        /// Copies one solicited part into the order as a new line. It reads the solicitation
        /// summary, takes the next lançamento number for the order, and inserts the line with
        /// situation 'A'. It then records the quantity in the ORCADA stock column for the OFICINA
        /// origin. The insert and the stock movement share dbTransaction, so a caller that passes
        /// one can roll both back together.
        /// </summary>
        public void GravaPecaPendenteOS(int empresa, int revenda, int contato, int nroSolicitacao, int nroLancamento, int nroOs, IDbTransaction dbTransaction = null)
        {
            var pecOsModulo = new OfiPecaSolicitadaModulo(DbContext);
            // The summary must exist, and ItemEstoque, Quantidade, ValDesconto, PerDesconto and
            // ValUnitario must be filled. Each is read with .Value, which throws
            // InvalidOperationException when null.
            ResumoPecaSolicitadaModel ofiPecaSolicitada = pecOsModulo.ObterResumoPecaSolicitada(empresa, revenda, contato, nroSolicitacao, nroLancamento, dbTransaction);

            // The next number is requested by table name and order number as text, without
            // dbTransaction. Copying the solicitation key fields means
            // WHERE_OFI_PECA_OS_SOLICITACAO lookups will later find this line.
            OfiPecaOSModel pecaOs = new OfiPecaOSModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                NroOS = nroOs,
                NroLancamento = new FuncoesGerais().BuscaProximoNumero(empresa, revenda, "OFI_PECA_OS", nroOs.ToString()),
                Contato = contato,
                NroSolicitacao = nroSolicitacao,
                NroLancamentoSOL = nroLancamento,
                Kit = ofiPecaSolicitada.Kit,
                ItemEstoque = ofiPecaSolicitada.ItemEstoque.Value,
                Vendedor = ofiPecaSolicitada.Vendedor,
                TipoServico = ofiPecaSolicitada.TipoServico,
                Quantidade = Convert.ToDecimal(ofiPecaSolicitada.Quantidade.Value),
                ValDesconto = ofiPecaSolicitada.ValDesconto.Value,
                PerDesconto = ofiPecaSolicitada.PerDesconto.Value,
                ValUnitario = ofiPecaSolicitada.ValUnitario.Value,
                TipoLancamento = 1, //Lançamentos lançados automaticamente do solicitado são "Normais"
                TipoAtendimento = "1", //Lançamentos lançados automaticamente do solicitado são "Normais"
                Situacao = "A",
                TipoDesconto = ofiPecaSolicitada.TipoDesconto,
            };

            // The line is inserted before stock is moved, in the same transaction.
            InsertOfiPecaOS(pecaOs, dbTransaction);
            // Moves the summary's own quantity value, stamped with the local DateTime.Now.
            new MovimentaItemModulo(DbContext).MovimentaItem(empresa, revenda, ofiPecaSolicitada.ItemEstoque.Value, MovimentaItemEnum.Coluna.ORCADA, MovimentaItemEnum.Origem.OFICINA, ofiPecaSolicitada.Quantidade.Value, DateTime.Now, dbTransaction);
        }

        /// <summary>
        /// Rewrites unit price, discount percentage and discount value on every line tied to one
        /// solicitation item. The filter is contact, solicitation and the solicitation's
        /// lançamento; NRO_OS is not part of it, so lines of that item in any order of the contact
        /// change together.
        /// </summary>
        public void AtualizarValorPeloIdAtendimento(Int32 empresa, Int32 revenda, Int64 contato, Int32 nroSolicitacao, Int32 nroLancamento, double valUnitario, double valorDesconto, double perDesconto, IDbTransaction dbTransaction = null)
        {
            const String SQL_UPDATE = @"Update OFI_PECA_OS
                           set VAL_UNITARIO = :valUnitario
                             , PER_DESCONTO = :perDesconto
                             , VAL_DESCONTO = :valorDesconto
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and NRO_SOLICITACAO = :nroSolicitacao
                           and NRO_LANCAMENTO_SOL = :nroLancamento";
            DbContext.Execute(SQL_UPDATE, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, valUnitario, valorDesconto, perDesconto }, dbTransaction);
        }

        /// <summary>
        /// Moves lines from one solicitation item to another by rewriting NRO_SOLICITACAO,
        /// NRO_LANCAMENTO_SOL and TIPO_SERVICO. The old key is matched on contact, solicitation and
        /// solicitation lançamento. The order key is untouched, so the lines stay in their order,
        /// but later solicitation lookups must use the new key.
        /// </summary>
        public void TrocarDeSolicitacao(Int32 empresa, Int32 revenda, Int64 contato, Int32 nroSolicitacao, Int32 nroLancamento,  //chave atual
                                        Int32 nroSolicitacaoNovo, Int32 nroLancamentoSolNovo, String tipoServicoNovo, IDbTransaction dbTransaction = null)   //nova chave
        {
            const String SQL_UPDATE = @"Update OFI_PECA_OS
                           set NRO_SOLICITACAO = :nroSolicitacaoNovo
                             , NRO_LANCAMENTO_SOL = :nroLancamentoSolNovo
                             , TIPO_SERVICO = :tipoServicoNovo
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and NRO_SOLICITACAO = :nroSolicitacao
                           and NRO_LANCAMENTO_SOL = :nroLancamento";
            DbContext.Execute(SQL_UPDATE, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, nroSolicitacaoNovo, nroLancamentoSolNovo, tipoServicoNovo }, dbTransaction);
        }

        /// <summary>
        /// Counts the order's lines in situation 'T'. COUNT skips null ITEM_ESTOQUE and returns 0,
        /// not null, when nothing matches, so the Int64 scalar always receives a number.
        /// </summary>
        public Int64 RetornaTotalItensNroOS(int empresa, int revenda, int nroOs)
        {
            string SQL = @"Select count(ITEM_ESTOQUE) NRO_ITENS
                  from OFI_PECA_OS
                 where EMPRESA  = :empresa
                   and REVENDA  = :revenda
                   and NRO_OS   = :nroOs
                   and SITUACAO = 'T' ";

            return DbContext.ExecuteScalar<Int64>(SQL, new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Adds the quantity of one stock item over lines in situation 'T' that have no remessa
        /// invoice contact yet. The requisition date must fall between the two dates, and BETWEEN
        /// includes both bounds. With no matching lines SUM gives null, which is returned as is.
        /// </summary>
        public Double? RetornaTotalQuantidadePecaOs(int empresa, int revenda, int itemEstoque, DateTime dataInicio, DateTime dataFim)
        {
            string SQL = @"SELECT SUM(QUANTIDADE) QUANTIDADE  
                         FROM OFI_PECA_OS 
                         where EMPRESA = :empresa
                         and   REVENDA = :revenda
                         and   ITEM_ESTOQUE = :itemEstoque
                         AND SITUACAO = 'T' 
                         AND DTA_REQUISICAO BETWEEN :dataInicio AND :dataFim
                         AND CONTATO_NF_REMESSA IS NULL ";

            return DbContext.ExecuteScalar<Double?>(SQL, new { empresa, revenda, itemEstoque, dataInicio, dataFim });
        }
        
        /// <summary>
        /// True when any line of the revenda in situation 'T' has CONTATO_NF_REMESSA equal to the
        /// contact. A null count counts as 0.
        /// </summary>
        public Boolean PossuiPecasComTerceiros(int empresa, int revenda, long contato)
        {
            string SQL = @"Select count(EMPRESA) Conta
                  from OFI_PECA_OS
                 where EMPRESA  = :empresa
                   and REVENDA  = :revenda
                   and CONTATO_NF_REMESSA = :contato
                   and SITUACAO = 'T' ";

            return DbContext.ExecuteScalar<Int32?>(SQL, new { empresa, revenda, contato }).GetValueOrDefault(0) > 0;
        }

        /// <summary>
        /// Adds the quantities of an order's lines whose service type has TIPO_SERVICO_OS 'I'. The
        /// result is null when the order has none.
        /// </summary>
        public Double? RetornaTotalQuantidadeTipoOSI(int empresa, int revenda, int nroOs)
        {
            string SQL = @"SELECT sum(POS.QUANTIDADE) as Quantidade
                                                    from OFI_PECA_OS POS, OFI_TIPO_SERVICO TP
                                                   where POS.EMPRESA = :empresa
                                                     and POS.REVENDA = :revenda
                                                     and POS.NRO_OS = :nroOs
                                                     and TP.EMPRESA = POS.EMPRESA
                                                     and TP.REVENDA = POS.REVENDA
                                                     and TP.TIPO_SERVICO = POS.TIPO_SERVICO
                                                     and TP.TIPO_SERVICO_OS = 'I'";

            return DbContext.ObterScalar<Double?>(SQL, new { empresa, revenda, nroOs });

        }

        /// <summary>
        /// Sets situation 'R' on the lines of the listed orders whose service type has the given
        /// letter. condicaoNroSolicitacao is SQL text appended after removing {ALIAS_SUBSTITUIR},
        /// because this update uses no table alias. For example, " and
        /// {ALIAS_SUBSTITUIR}NRO_SOLICITACAO = 2" becomes " and NRO_SOLICITACAO = 2". The text must
        /// be empty or start with AND, and a null value throws from Replace.
        /// </summary>
        public void AlteraSituacaoComAlias(int empresa, int revenda, String OSSelec, String tipoServicoOS, String condicaoNroSolicitacao, IDbTransaction transaction = null) {
            String SQL = @"Update OFI_PECA_OS set SITUACAO = 'R'
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and NRO_OS in :OSSelec
                                                and TIPO_SERVICO in (SELECT TIPO_SERVICO FROM OFI_TIPO_SERVICO WHERE TIPO_SERVICO_OS = :tipoServicoOS)
                                                " + condicaoNroSolicitacao.Replace("{ALIAS_SUBSTITUIR}", "");
            // OSSelec arrives as comma-separated text and is parsed into a list for the IN clause,
            // so quoted values like '12' are accepted.
            DbContext.Execute(SQL, new { empresa, revenda, OSSelec = ObterListaNumerosOS(OSSelec), tipoServicoOS }, transaction);
        }

        /// <summary>
        /// Takes the franchise share out of the discount on lines with the chosen service-type
        /// letter. It also zeroes the franchise, IPI value and rate, freight, insurance, packaging
        /// and financial charges. Example: VAL_DESCONTO 30 with franchise 10 becomes 20 with 0. A
        /// null franchise counts as 0, but a null VAL_DESCONTO stays null. The extra condition is
        /// appended as in AlteraSituacaoComAlias.
        /// </summary>
        public void AlteraValorDiminuindoFranquia(int empresa, int revenda, String contatosSelec, String tipoServicoOS, String condicaoNroSolicitacao, IDbTransaction transaction = null)
        {
            String SQL = @"UPDATE OFI_PECA_OS set VAL_DESCONTO = VAL_DESCONTO - COALESCE(VAL_DESCONTO_FRANQUIA, 0),
                                                VAL_DESCONTO_FRANQUIA = 0, VAL_IPI = 0, PER_IPI = 0,
                                                VAL_FRETE = 0, VAL_SEGURO = 0, VAL_EMBALAGEM = 0,
                                                VAL_ENCARGOS_FINANCEIROS = 0
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda 
                                            and CONTATO in (:contatosSelec)
                                            and TIPO_SERVICO in (SELECT TIPO_SERVICO from OFI_TIPO_SERVICO WHERE TIPO_SERVICO_OS = :tipoServicoOS)
                                            " + condicaoNroSolicitacao.Replace("{ALIAS_SUBSTITUIR}", "");
            // contatosSelec is bound as a single parameter inside the parentheses, not expanded
            // into a list.
            DbContext.Execute(SQL, new { empresa, revenda, contatosSelec, tipoServicoOS }, transaction);
        }

        /// <summary>
        /// Totals quantity per stock item across the listed orders, for lines in situation 'R' with
        /// entry type 1 or 2 and the given service-type letter. The join keeps only solicitations
        /// whose recall flag is 'N' or null. The placeholder becomes "OPO." here, because
        /// OFI_SOLICITACAO also has NRO_SOLICITACAO and an unqualified name would be ambiguous.
        /// </summary>
        public List<OfiOrdemServicoPecaAux> ObterQuantidadeItemEstoqueAlias(Int32 empresa, Int32 revenda, String OSSelec, String condicaoNroSolicitacao, String tipoServicoOS)
        {
            String SQL = @"SELECT SUM(OPO.QUANTIDADE) Quantidade,
                                                                           OPO.ITEM_ESTOQUE ItemEstoque
                                                                      from OFI_PECA_OS OPO
                                                                     inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OPO.EMPRESA
                                                                                                   and OS.REVENDA = OPO.REVENDA
                                                                                                   and OS.CONTATO = OPO.CONTATO
                                                                                                   and OS.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                                                                                                   and COALESCE(OS.GAR_RECALL_LANRERIA, 'N') = 'N')
                                                                     where OPO.EMPRESA = :empresa
                                                                       and OPO.REVENDA = :revenda
                                                                       and OPO.NRO_OS in :osSelec
                                                                       and OPO.SITUACAO = 'R'
                                                                       and OPO.TIPO_LANCAMENTO in (1,2)
                                                                       " + condicaoNroSolicitacao.Replace("{ALIAS_SUBSTITUIR}", "OPO.") + @"
                                                                       and OPO.TIPO_SERVICO in (SELECT TIPO_SERVICO
                                                                                                  from OFI_TIPO_SERVICO
                                                                                                 where TIPO_SERVICO_OS = :tipoServicoOS)
                                                                     group by OPO.ITEM_ESTOQUE
                                                                     order by OPO.ITEM_ESTOQUE ";
            return DbContext.ObterLista<OfiOrdemServicoPecaAux>(SQL,
                                                                new
                                                                {
                                                                    empresa,
                                                                    revenda,
                                                                    osSelec = ObterListaNumerosOS(OSSelec),
                                                                    tipoServicoOS
                                                                });
        }

        /// <summary>
        /// Same per-item totals without the solicitation join or extra condition, so every
        /// solicitation counts. Example: lines of 2 and 3 of one item in situation 'R' yield a
        /// single row with Quantidade 5.
        /// </summary>
        public List<ListaQuantidadeAuxiliar> ObtemQuantidadeEItemEstoqueFiltrados(Int32 empresa, Int32 revenda, String OSSelec, String tipoServicoOS, IDbTransaction transaction = null)
        {
            String SQL = @"SELECT SUM (QUANTIDADE) Quantidade, ITEM_ESTOQUE ItemEstoque
                                                                    from OFI_PECA_OS
                                                                   where EMPRESA = :empresa
                                                                     and REVENDA = :revenda
                                                                     and NRO_OS in :OSSelec
                                                                     and SITUACAO = 'R'
                                                                     and TIPO_LANCAMENTO in (1,2)
                                                                     and TIPO_SERVICO in (SELECT TIPO_SERVICO
                                                                                            from OFI_TIPO_SERVICO
                                                                                           where TIPO_SERVICO_OS = :tipoServicoOS)
                                                                     group by ITEM_ESTOQUE
                                                                     order by ITEM_ESTOQUE ";

            return DbContext.ObterLista<ListaQuantidadeAuxiliar>(SQL, new { empresa, revenda, OSSelec = ObterListaNumerosOS(OSSelec), tipoServicoOS }, transaction);
        }
        
        /// <summary>
        /// Clears the six referential storage columns on every line of the contact, across all its
        /// orders, in one statement.
        /// </summary>
        public void AtualizarReferencial(int empresa, int revenda, long contato, DbTransaction dbTransaction = null){
            
            const String SQL = @"Update OFI_PECA_OS
                           set EMPRESA_REFERENCIAL_ARMAZ  = null,
                               REVENDA_REFERENCIAL_ARMAZ = null, 
                               NOTA_FISCAL_REFERENCIAL_ARMAZ = null, 
                               CONTADOR_REFERENCIAL_ARMAZ  = null, 
                               TRANSACAO_REFERENCIAL_ARMAZ = null, 
                               SERIE_REFERENCIAL_ARMAZ = null 
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato";
            DbContext.Execute(SQL, new { empresa, revenda, contato}, dbTransaction);
        }

        /// <summary>
        /// Built only from constants, so the concatenation happens at compile time. It returns full
        /// lines of one order with a single TIPO_LANCAMENTO value.
        /// </summary>
        public List<OfiPecaOSModel> ObterListaItensPorTipoLancamento(Int32 empresa, Int32 revenda, Int32 nroOs, Int32 tipoLancamento, DbTransaction dbTransaction = null)
        {
            const String SQL = SELECT_OFI_PECA_OS +
                               @" where OPO.EMPRESA = :empresa
                           and OPO.REVENDA = :revenda
                           and OPO.NRO_OS  = :nroOs
                           and OPO.TIPO_LANCAMENTO = :tipoLancamento";

            return DbContext.ObterLista<OfiPecaOSModel>(SQL, new { empresa, revenda, nroOs, tipoLancamento }, dbTransaction);
        }

        /// <summary>
        /// Gives each stock item's net quantity in the order and leaves out items whose lines sum
        /// to 0 or less. Lines of +2 and −2 of one item, for example, drop out.
        /// </summary>
        public List<OfiPecaOSQtdePorItemModel> ObterListaQtdePorItem(Int32 empresa, Int32 revenda, Int32 nroOs, DbTransaction dbTransaction = null)
        {
            const String SQL = @"Select ITEM_ESTOQUE, SUM(QUANTIDADE)
                          from OFI_PECA_OS
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs
                         group by ITEM_ESTOQUE
                        having SUM(QUANTIDADE) > 0";

            return DbContext.ObterLista<OfiPecaOSQtdePorItemModel>(SQL, new { empresa, revenda, nroOs }, dbTransaction);
        }

        /// <summary>
        /// Deletes every part line of the order regardless of situation. The transaction parameter
        /// has no default, so callers must pass one or null explicitly.
        /// </summary>
        public void ExcluirPorOs(Int32 empresa, Int32 revenda, Int32 nroOs, DbTransaction dbTransaction)
        {
            const String SqlExcluirPecasOs = @"Delete from OFI_PECA_OS
	                        where EMPRESA = :empresa
		                      and REVENDA = :revenda
		                      and NRO_OS  = :nroOs";

            DbContext.Execute(SqlExcluirPecasOs, new { empresa, revenda, nroOs }, dbTransaction);
        }

        /// <summary>
        /// Lists a contact's lines with their second-taxation entry-note reference and the quantity
        /// still held, which is QUANTIDADE less QTD_DEVOLVIDA with null counted as 0.
        /// OFI_PECA_OS_MAISTRIB is left-joined, but the next inner join compares its columns. As a
        /// result, only lines with matching rows in both tables come back.
        /// </summary>
        public List<OfiPecaOSMaisTributacaoModel> BuscaOfiPecaOsMaisTribItem(Int32 empresa, Int32 revenda, Int64 contato, int? nroSolicitacao, int? nroLancamento, DbTransaction transaction = null)
        {
            string SQL = @"Select OSTRIB.EMPRESA_NOTA_FISCAL_E as EmpresaNotaFiscalE,
                               OSTRIB.REVENDA_NOTA_FISCAL_E as RevendaNotaFiscalE,
                               OSTRIB.NUMERO_NOTA_FISCAL_E as NumeroNotaFiscalE,
                               OSTRIB.SERIE_NOTA_FISCAL_E as SerieNotaFiscalE,
                               OSTRIB.TIPO_TRANSACAO_E as TipoTransacaoE,
                               OSTRIB.CONTADOR_E as ContadorE,
                               OSTRIB.ORDEM_ITEM_NF_E as OrdemItemNfE,
                               OPO.ITEM_ESTOQUE as ItemEstoque,
                               (OPO.QUANTIDADE - coalesce(OPO.QTD_DEVOLVIDA, 0)) as Quantidade
                          from OFI_PECA_OS OPO
                               left join OFI_PECA_OS_MAISTRIB OSTRIB on (OPO.EMPRESA = OSTRIB.EMPRESA and
                                                                         OPO.REVENDA = OSTRIB.REVENDA and
                                                                         OPO.NRO_OS = OSTRIB.NRO_OS and
                                                                         OPO.NRO_LANCAMENTO = OSTRIB.NRO_LANCAMENTO and
                                                                         OPO.CONTATO = OSTRIB.CONTATO and
                                                                         OPO.NRO_SOLICITACAO = OSTRIB.NRO_SOLICITACAO)
                               inner join PEC_PECA_DUAS_TRIBUTACOES BITRI on (OSTRIB.EMPRESA_NOTA_FISCAL_E = BITRI.EMPRESA and
                                                                              OSTRIB.REVENDA_NOTA_FISCAL_E = BITRI.REVENDA and
                                                                              OSTRIB.NUMERO_NOTA_FISCAL_E = BITRI.NUMERO_NOTA_FISCAL and
                                                                              OSTRIB.SERIE_NOTA_FISCAL_E = BITRI.SERIE_NOTA_FISCAL and
                                                                              OSTRIB.TIPO_TRANSACAO_E = BITRI.TIPO_TRANSACAO and
                                                                              OSTRIB.CONTADOR_E = BITRI.CONTADOR and
                                                                              OSTRIB.ORDEM_ITEM_NF_E = BITRI.ORDEM_ITEM_NF)
                         where OPO.EMPRESA = :empresa
                           and OPO.REVENDA = :revenda
                           and OPO.CONTATO = :contato";

            // A filter is added only for a positive value. A null or 0 makes the lifted comparison
            // false, so the filter is left out while the parameter is still bound and unused.
            if (nroSolicitacao > 0)
            {
                SQL += " and OPO.NRO_SOLICITACAO = :nroSolicitacao";
            }

            if (nroLancamento > 0)
            {
                SQL += " and OPO.NRO_LANCAMENTO = :nroLancamento";
            }

            return DbContext.ObterLista<OfiPecaOSMaisTributacaoModel>(SQL, new
            {
                empresa,
                revenda,
                contato,
                nroSolicitacao,
                nroLancamento
            }, transaction);
        }

        /// <summary>
        /// Metodo responsável por obter a lista de itens disponíveis de um lançamento da O.S. conforme a situação
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public List<OfiPecaDisponivelPorOs> ObterListaPecasDisponiveisPorItem(ParamSelecionaPecasModel param, System.Data.IDbTransaction transaction = null)
        {
            // Narrows the projection of ObterListaPecasDisponiveisPorOs to one lançamento. Lines
            // qualify when TIPO_LANCAMENTO is 1, the situation matches and some quantity is not
            // yet returned: QTD_DEVOLVIDA is null, or QUANTIDADE is above it. Locacao joins
            // LOCACAO_ZONA, RUA, ESTANTE, PRATELEIRA and NUMERO with spaces, casting the numeric
            // parts to fixed-width char. INDTOT defaults to 1 when null.
            string SQL = $@" select coalesce(POS.INDTOT, 1) IndTot,
                                    POS.EMPRESA as Empresa,
                                    POS.REVENDA as Revenda,
                                    POS.NRO_OS as NroOs,
                                    POS.NRO_LANCAMENTO as NroLancamento,
                                    POS.NRO_LANCAMENTO_SOL as NroLancamentoSol,
                                    POS.CONTATO as Contato,
                                    POS.NRO_SOLICITACAO as NroSolicitacao,
                                    POS.ITEM_ESTOQUE as ItemEstoque,
                                    POS.ITEM_RECON as ItemRecon,
                                    POS.QUANTIDADE as Quantidade,
                                    POS.VAL_UNITARIO as ValUnitario,
                                    POS.VAL_DESCONTO as ValDesconto,
                                    POS.PER_DESCONTO as PerDesconto,
                                    POS.TIPO_SERVICO as TipoServico,
                                    POS.KIT as Kit,
                                    POS.SECAO_OFICINA as SecaoOficina,
                                    POS.CONTATO_NF_DEVOLUCAO_TERCEIRO as ContatoNfDevolucaoTerceiro,
                                    TS.TIPO_SERVICO_OS as TipoServicoOs,
                                    MEC.NOME as NomeMecanico,
                                    (select DES_SECAO
                                       from OFI_SECAO
                                      where EMPRESA = POS.EMPRESA
                                        and REVENDA = POS.REVENDA
                                        and SECAO_OFICINA = POS.SECAO_OFICINA) as DesSecao,
                                    (select ITEM_ESTOQUE_PUB
                                       from PEC_ITEM_ESTOQUE
                                      where EMPRESA = POS.EMPRESA
			                            and ITEM_ESTOQUE = POS.ITEM_ESTOQUE
                                    ) as ItemEstoquePub,
                                    (select DES_ITEM_ESTOQUE
                                      from PEC_ITEM_ESTOQUE
                                     where EMPRESA = POS.EMPRESA
                                       and ITEM_ESTOQUE = POS.ITEM_ESTOQUE
                                    ) as DesItemEstoque,
                                    (select concat(LOCACAO_ZONA, concat(concat(' ', cast(LOCACAO_RUA as char(2))), concat(concat(' ', cast(LOCACAO_ESTANTE as char(3))), concat(concat(' ', LOCACAO_PRATELEIRA), concat(' ', cast(LOCACAO_NUMERO as char(3)))))))
                                       from PEC_ITEM_REVENDA
                                      where EMPRESA = POS.EMPRESA
                                        and REVENDA = POS.REVENDA
                                        and ITEM_ESTOQUE = POS.ITEM_ESTOQUE) as Locacao,
                                    coalesce(POS.ITEM_RECON, (select Item_Recon
                                                                from PEC_ITEM_ESTOQUE
                                                               where EMPRESA = POS.EMPRESA
                                                                 and ITEM_ESTOQUE = POS.ITEM_ESTOQUE
                                                             )) as ItemRecon
                               from OFI_PECA_OS POS left outer join OFI_MECANICO MEC ON (    MEC.EMPRESA = POS.EMPRESA
                                                                                         and MEC.REVENDA = POS.REVENDA
                                                                                         and MEC.MECANICO = POS.MECANICO),
                                    OFI_TIPO_SERVICO TS
                              where   POS.EMPRESA = :Empresa
                                and   POS.REVENDA = :Revenda
                                and   POS.NRO_OS = :NroOs
                                and   POS.SITUACAO = :Situacao
                                and   POS.NRO_LANCAMENTO = :NroLancamento
                                and   POS.TIPO_LANCAMENTO = 1
                                and ((POS.QTD_DEVOLVIDA IS NULL) or (POS.QUANTIDADE > POS.QTD_DEVOLVIDA))
                                and   TS.EMPRESA = POS.EMPRESA
                                and   TS.REVENDA = POS.REVENDA
                                and   TS.TIPO_SERVICO = POS.TIPO_SERVICO
                           order by POS.NRO_OS,
                                    POS.NRO_LANCAMENTO ";

            // The parameter names come from ParamSelecionaPecasModel properties and must match
            // :Empresa, :Revenda, :NroOs, :Situacao and :NroLancamento.
            return DbContext.ObterLista<OfiPecaDisponivelPorOs>(SQL,
                                          new
                                          {
                                              param.Empresa,
                                              param.Revenda,
                                              param.NroOs,
                                              param.Situacao,
                                              param.NroLancamento
                                          }, transaction);
        }

        /// <summary>
        /// Matches on Empresa, Revenda, NroOS and ItemEstoque from the filter. The query itself
        /// does not single out one line when the item appears more than once.
        /// </summary>
        public OfiPecaOSModel ObterOfiPecaOSPorItemEstoque(ObterOfiPecaOSPorItemEstoqueRequestModel pFiltro, System.Data.IDbTransaction dbTransaction = null)
        {
            return DbContext.Obter<OfiPecaOSModel>(SELECT_OFI_PECA_OS + WHERE_OFI_PECA_OS_SOLICITACAO_ITEM_ESTOQUE, pFiltro, dbTransaction);
        }

        /// <summary>
        /// The filter object supplies Empresa, Revenda and NroOs for the 'G' service-type query.
        /// </summary>
        public List<ObterPecaOsTipoServicoResponseModel> ObterPecaOsTipoServico(ObterPecaOsTipoServicoRequestModel pFiltro, System.Data.IDbTransaction dbTransaction = null)
        {
            return DbContext.ObterLista<ObterPecaOsTipoServicoResponseModel>(SqlQueryObterPecaOsTipoServico, pFiltro, dbTransaction);
        }

        /// <summary>
        /// Stamps the remessa invoice contact on the order's lines in situation 'T' whose
        /// requisition number is in the array. Lines in other situations or requisitions keep their
        /// value.
        /// </summary>
        public void AtualizarContatoNfRemessa(int empresa, int revenda, long contatoNfRemessa, int nroOs, long[] listaNroRequisicao, System.Data.Common.DbTransaction dbTransaction = null)
        {
            const String SQL = @"UPDATE OFI_PECA_OS 
                           SET CONTATO_NF_REMESSA = :contatoNfRemessa
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND NRO_OS  = :nroOs
                           AND NRO_REQUISICAO IN :listaNroRequisicao
                           AND SITUACAO = 'T'";


            DbContext.Execute(SQL, new { empresa, revenda, contatoNfRemessa, nroOs, listaNroRequisicao }, dbTransaction);
        }

        /// <summary>
        /// True only when the scalar is 1, meaning at least one line of the listed requisitions
        /// already has a remessa contact. No transaction is taken.
        /// </summary>
        public bool NotaFiscalRemessaEmitida(int empresa, int revenda, int nroOs, long[] romaneios)
        {
            const String SQL = @"SELECT 1
                            FROM OFI_PECA_OS
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND NRO_OS  = :nroOs
                             AND NRO_REQUISICAO IN :romaneios
                             AND CONTATO_NF_REMESSA IS NOT NULL";
            return DbContext.ObterScalar<int>(SQL, new { empresa, revenda, nroOs, romaneios }) == 1;
        }

        /// <summary>
        /// Same per-line total as ObterTotalPecasOS, limited to lines whose service type has the
        /// given TIPO_SERVICO_OS letter. The scalar is read as non-nullable decimal.
        /// </summary>
        public decimal ObterTotalPecasOSPorTipoServico(Int32 empresa, Int32 revenda, Int32 nroOs, string tipoServicoOs)
        {
            const String SQL = @"select sum(Cast((OPO.QUANTIDADE * OPO.VAL_UNITARIO) as Numeric(17,2)) - (coalesce(OPO.VAL_DESCONTO, 0)) + coalesce(OPO.VAL_DESCONTO_FRANQUIA, 0)) TotalPecas
                                 from OFI_PECA_OS OPO, OFI_TIPO_SERVICO OTS
                                where OPO.EMPRESA = :empresa
                                  and OPO.REVENDA = :revenda
                                  and OPO.NRO_OS  = :nroOs
                                  and OTS.EMPRESA = OPO.EMPRESA
                                  and OTS.REVENDA = OPO.REVENDA
                                  and OTS.TIPO_SERVICO = OPO.TIPO_SERVICO
                                  and OTS.TIPO_SERVICO_OS = :tipoServicoOs";

            return DbContext.ExecuteScalar<decimal>(SQL, new { empresa, revenda, nroOs, tipoServicoOs });
        }

        /// <summary>
        /// Builds the grouped part list used when closing an order. Without multiple taxation,
        /// lines with the same item, price, kit, service type, section and tax attributes collapse
        /// into one row with gross quantity. With it, each lançamento stays a separate row with
        /// quantity net of returns. Example: item at 10.00 in lançamento 1 (qty 2) and lançamento 2
        /// (qty 3, 1 returned) gives one row of 5 without the flag, and rows of 2 and 2 with it.
        /// </summary>
        public List<PecasOSModel> ObterPecasFechamentoOs(Int32 empresa, Int32 revenda, Int32 nroOs, Char tipoServicoOS, Boolean usaMaisDeUmaTributacao, String codigoTransacao, IDbTransaction dbTransaction = null)
        {
            string SQL;
            // The brand read here is checked below to add the good-will join, its filters and the
            // extra GROUP BY column.
            var marcaTick = GerMarcaModulo.ObterMarca(empresa, revenda);

            // Não usa mais de uma tributacao
            var tratarTributacao = @" 0 as NroOS, 
                                              0 as Contato, 
                                              0 as NroSolicitacao, 
                                              0 as NroLancamento,";
            // Empty by default, so lançamentos are grouped together. The zeros in tratarTributacao
            // are constants and need no grouping.
            var grupoBy = "";
            // Gross quantity: returned amounts are not subtracted in this case.
            var sumQuantidade = " SUM(PECAOS.QUANTIDADE) Quantidade,";
            // Groups whose quantities cancel out, such as +1 and −1, are dropped, while negative
            // totals are kept.
            var having = " having SUM(PECAOS.QUANTIDADE) <> 0 ";

            // Usa mais de uma tributacao
            if (usaMaisDeUmaTributacao)
            {
                // Selects the real key columns so that each row traces back to a single
                // lançamento.
                tratarTributacao = @" PECAOS.NRO_OS as NroOS, 
                                           PECAOS.CONTATO as Contato, 
                                           PECAOS.NRO_SOLICITACAO as NroSolicitacao, 
                                           PECAOS.NRO_LANCAMENTO as NroLancamento,";
                // Must list the same four columns as tratarTributacao, since they are selected
                // without aggregation.
                grupoBy = @" PECAOS.NRO_OS, PECAOS.CONTATO, PECAOS.NRO_SOLICITACAO, PECAOS.NRO_LANCAMENTO,";

                // Subtracts returned quantity, with null counted as 0, so 3 with 1 returned yields
                // 2.
                sumQuantidade = " SUM(PECAOS.QUANTIDADE) - SUM(COALESCE(PECAOS.QTD_DEVOLVIDA, 0)) Quantidade,";
                // Keeps only rows with quantity left after returns, so a lançamento of 3 with 3
                // returned disappears.
                having = " having sum(PECAOS.QUANTIDADE - COALESCE(PECAOS.QTD_DEVOLVIDA, 0)) > 0";
            }

            //No autoshop o campo valor_unitario_imp vem como referencia. Em alguns casos o posto pode estar cobrando um valordo autoshop completamente diferente do que tem cadastrado na OFI_PECA_OS
            //Exemplo: o posto pode estar cobrando um valor de pecas visando o link, porém, o valor fisico da peca (imp) pode ser menor para fins de acerto com o autoshop
            SQL = @"Select PECAOS.ITEM_ESTOQUE as ItemEstoque,
                               PECAOS.VAL_UNITARIO as ValUnitario,
                               PECA.ITEM_ESTOQUE_PUB as ItemEstoquePub,";

            // Both calls must be true. When they are, the PAF column is selected here and also
            // added to GROUP BY further down, because it is not aggregated.
            bool usaPafHomologacao = gerRevendaModulo.Homologacao(empresa, revenda) && gerRevendaModulo.UsaPAFECF(empresa, revenda);
            if (usaPafHomologacao)
            {
                //Estes campos serão utilizados quando no parametro 1313 da revenda estiver definido para usar PAF nas mesmas tabelas e na geração do arquivo N4, base para o SINTEGRA
                //Quando o lojista/revenda estiver homologando é gerado o Código PAF no ato do fechamento da OS, e quando a OS for convertida em vendas no ato do fechamento é gerado o arquivo N4, base para o SINTEGRA.
                //Para gerar o N4 é utilizado o código PAF gravado na OS, com isso se o cliente for trocar a peça, o Balcão não conseguirá trocar porque o código gravado na OS está gravado com PAF da peça.

                SQL += @"     PECAOS.ITEM_ESTOQUE_PUB_PAF as ItemEstoquePubPAF,";
            }

            // Non-aggregated columns must match the GROUP BY built below. TRANS_REF picks a
            // transaction per solicited part: order type 450 or 480 uses TRANSACAO_REPOSICAO and
            // 490 uses TRANSACAO_REEMBOLSO, each falling back to :codigoTransacao, and other types
            // use :codigoTransacao. COD_TRIB then finds a reference tax code for the item's output
            // code and that transaction. CodigoTributacaoS prefers it over the item's code, and
            // Substituicao is 'ST' when that code's SUBSTITUICAO is 'S', otherwise 'PN'.
            SQL += $@"         PECA.DES_ITEM_ESTOQUE as DesItemEstoque,
                               PECA.POSICAO_FISCAL as PosicaoFiscal,                                                                        
                               PECAOS.KIT as Kit,                                                                                  
                               SUM(COALESCE(PECAOS.VAL_FRETE,0)) ValFrete,                                                 
                               SUM(COALESCE(PECAOS.VAL_SEGURO,0)) ValSeguro,                                               
                               SUM(COALESCE(PECAOS.VAL_EMBALAGEM,0)) ValEmbalagem,                                         
                               SUM(COALESCE(PECAOS.VAL_ENCARGOS_FINANCEIROS,0)) ValEncargosFinanceiros,                   
                               PECA.ACRESCIMO_DESCONTO as AcrescimoDesconto,                                                                     
                               PECA.ALIQUOTA_IPI as AliquotaIPI,                                                                           
                               PECA.IPI_VENDA as IPIVenda,                                                                              
                               PECA.PCT_PIS_IMPORTA as PctPisImporta,                                                                        
                               PECA.PCT_COFINS_IMPORTA as PctCofinsImporta,                                                                     
                               PECA.BASE_PIS as BasePis,                                                                               
                               PECA.BASE_COFINS as BaseCofins,                                                                            
                               PECAOS.TIPO_SERVICO as TipoServico,                                                                         
                               PECAOS.SECAO_OFICINA as SecaoOficina,                                                                        
                               {tratarTributacao}
                               SOL.TIPO_SERVICO_OS as TipoServicoOS,                                                                         
                               SOL.POLITICA_PRECO_PECA as PoliticaPrecoPeca,                                                                     
                               SUM(coalesce(PECAOS.VAL_ICMS_COMO_DESCONTO,0)) as ValICMSComoDesconto,                                   
                               {sumQuantidade}
                               SUM(PECAOS.VAL_DESCONTO) as ValDesconto,                                                       
                               MAX(PECAOS.PER_DESCONTO) as PerDesconto,                                                       
                               TRANS_REF.TIPO_PEDIDO_RENAULT as TipoPedidoRenault,       
                               PECA.CODIGO_TRIBUTACAO_BONIF as CodigoTributacaoBonif,
                               COALESCE(COD_TRIB.CODIGO_TRIBUTACAO_S, PECA.CODIGO_TRIBUTACAO_S) as CodigoTributacaoS,        
                               CASE WHEN COD_TRIB.CODIGO_TRIBUTACAO_S IS NOT NULL THEN                                         
                                         (SELECT CASE SUBSTITUICAO WHEN 'S' then 'ST'                                                                       
                                                 else 'PN' END SUBSTITUICAO                                                                 
                                            FROM GER_CODIGO_TRIBUTACAO                                                            
                                           WHERE EMPRESA = PECAOS.EMPRESA                                                         
                                             AND CODIGO_TRIBUTACAO = COD_TRIB.CODIGO_TRIBUTACAO_S)                                
                                    ELSE (SELECT CASE SUBSTITUICAO WHEN 'S' then 'ST'                                                                       
                                                 ELSE 'PN' END SUBSTITUICAO                                                                 
                                            FROM GER_CODIGO_TRIBUTACAO                                                            
                                           WHERE EMPRESA = PECAOS.EMPRESA                                                         
                                             AND CODIGO_TRIBUTACAO = PECA.CODIGO_TRIBUTACAO_S) END Substituicao,                                                                            
                               SUM(COALESCE(PECAOS.VAL_BCFCP_ST,0)) VAL_BCFCP_ST,                                           
                               MAX(COALESCE(PECAOS.ALIQ_FCP_ST,0)) ALIQ_FCP_ST,                                             
                               SUM(COALESCE(PECAOS.VAL_FCP_ST,0)) VAL_FCP_ST,                                               
                               PECA.CALCULA_PIS_COFINS_ST_MONOFASE as CalculaPisCofinsSTMonofase,                                                         
                               PECA.CALCULA_PIS_COFINS_ST_NAOMONOF as CalculaPisCofinsSTNaomonof,                                                         
                               SUM(COALESCE(PECAOS.VAL_BC_FCP,0)) ValBCFCP,                                               
                               MAX(COALESCE(PECAOS.ALIQ_ICMS_COMB_POBRE,0)) AliqICMSCombPobre,                           
                               SUM(COALESCE(PECAOS.VAL_ICMS_COMB_POBREZA,0)) ValICMSCombPobreza,                         
                               PECAOS.SITUACAO as Situacao,      
                               coalesce(PECAOS.INDTOT, 1) IndTot,
                               PECA.DRT_RENNOTIA as DrtRENNOTIA,                         
                               SOL.GAR_RECALL_LANRERIA as GarRecallLANRERIA                   
                          FROM OFI_PECA_OS PECAOS                                                                           
                               INNER JOIN OFI_TIPO_SERVICO TP                                                                     
                            ON (TP.EMPRESA = PECAOS.EMPRESA                                                                 
                           AND TP.REVENDA = PECAOS.REVENDA                                                                  
                           AND TP.TIPO_SERVICO = PECAOS.TIPO_SERVICO )                                                      
                               INNER JOIN PEC_ITEM_ESTOQUE PECA                                                                   
                            ON (PECA.EMPRESA = PECAOS.EMPRESA and                                                           
                               PECA.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE)                                                     
                               INNER joiN OFI_SOLICITACAO SOL                                                                     
                            ON (SOL.EMPRESA = PECAOS.EMPRESA                                                                
                           AND SOL.REVENDA = PECAOS.REVENDA                                                                 
                           AND SOL.CONTATO = PECAOS.CONTATO                                                                 
                           AND SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO)                                                
                               LEFT OUTER JOIN (SELECT OPS.TIPO_PEDIDO_RENAULT,                                                  
                                                       RP.EMPRESA,                                                               
                                                       RP.REVENDA,                                                               
                                                       OPS.CONTATO,                                                              
                                                       OPS.NRO_SOLICITACAO,                                                      
                                                       OPS.NRO_LANCAMENTO,                                                       
                                                       CASE WHEN (OPS.TIPO_PEDIDO_RENAULT = 450) OR                                 
                                                                 (OPS.TIPO_PEDIDO_RENAULT = 480) THEN                               
                                                                 COALESCE(TRANSACAO_REPOSICAO, :codigoTransacao)  
                                                            ELSE                                                                    
                                                                 CASE WHEN OPS.TIPO_PEDIDO_RENAULT = 490 THEN                             
                                                                           COALESCE(TRANSACAO_REEMBOLSO, :codigoTransacao)
                                                                      ELSE :codigoTransacao
                                                                  END                                                                   
                                                       END TRANSACAO_REF                                                         
                                                  FROM REN_PARAMETRO RP, OFI_PECA_SOLICITADA OPS                                 
                                                 WHERE RP.EMPRESA = OPS.EMPRESA                                                  
                                                   AND RP.REVENDA = OPS.REVENDA) TRANS_REF                                       
                            ON (TRANS_REF.EMPRESA = PECAOS.EMPRESA                                                          
                           AND TRANS_REF.REVENDA = PECAOS.REVENDA                                                           
                           AND TRANS_REF.CONTATO = PECAOS.CONTATO                                                           
                           AND TRANS_REF.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO                                           
                           AND TRANS_REF.NRO_LANCAMENTO = PECAOS.NRO_LANCAMENTO_SOL)                                        
                               LEFT OUTER JOIN (SELECT FRCT.EMPRESA,                                                             
                                                       FRCT.REVENDA,                                                             
                                                       FRCT.TIPO_TRANSACAO TRANSACAO,                                            
                                                       FRCT.CODIGO_TRIBUTACAO,                                                   
                                                       FRCT.CODTRIBUTACAO_ITEM CODIGO_TRIBUTACAO_S                               
                                                  FROM FAT_REF_CODIGO_TRIBUTACAO FRCT) COD_TRIB                                  
                            ON (COD_TRIB.EMPRESA = PECAOS.EMPRESA                                                           
                           AND COD_TRIB.REVENDA = PECAOS.REVENDA                                                            
                           AND COD_TRIB.CODIGO_TRIBUTACAO = PECA.CODIGO_TRIBUTACAO_S                                        
                           AND COD_TRIB.TRANSACAO = TRANS_REF.TRANSACAO_REF)";

            // True only for the brand checked here together with service-type 'G'. The flag later
            // decides whether ITEM_ESTOQUE_PUB_PAF joins the GROUP BY.
            bool solicitacaoGoodWill = MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaTick, "SCA") && tipoServicoOS == 'G';

            // Same condition as solicitacaoGoodWill. The SOTS join must be added before WHERE,
            // because the filter appended later reads SOTS.GOOD_WILL.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaTick, "SCA") && tipoServicoOS == 'G')
            {
                SQL += @" LEFT OUTER JOIN SCA_OFI_TIPO_SERVICO SOTS ON (SOTS.EMPRESA = PECAOS.EMPRESA
                                                                    AND SOTS.REVENDA = PECAOS.REVENDA
                                                                    AND SOTS.TIPO_SERVICO = PECAOS.TIPO_SERVICO)";
            }

            // nroOs is a single integer inside IN ( ), so exactly one order is read. Lines in
            // situation 'B' are excluded.
            SQL += @" WHERE PECAOS.EMPRESA = :empresa
                         AND PECAOS.REVENDA = :revenda
                         AND PECAOS.NRO_OS IN ( :nroOs )
                         AND PECAOS.SITUACAO <> 'B'";


            //TipoServicoOS
            switch (tipoServicoOS)
            {
                // Each listed letter restricts the result to solicitations with the same
                // TIPO_SERVICO_OS.
                case 'I':
                    SQL += @" AND SOL.TIPO_SERVICO_OS = 'I'";
                    break;
                case 'E':
                    SQL += @" AND SOL.TIPO_SERVICO_OS = 'E'";
                    break;
                case 'G':
                    SQL += @" AND SOL.TIPO_SERVICO_OS = 'G'";
                    break;
                case 'R':
                    SQL += @" AND SOL.TIPO_SERVICO_OS = 'R'";
                    break;
                case 'F':
                    SQL += @" AND SOL.TIPO_SERVICO_OS = 'F'";
                    break;
                // 'H' and any unlisted letter add no filter, so solicitations of every
                // service-type letter are included.
                case 'H':
                default:
                    break;
            }

            // For this brand, solicitations with letter 'C' are always excluded. For 'G',
            // good-will service types and maintenance-contract service types are excluded too,
            // with null flags treated as 'N'.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaTick, "SCA"))
            {
                SQL += @" AND SOL.TIPO_SERVICO_OS <> 'C'";

                if (tipoServicoOS == 'G')
                {
                    SQL += @" AND COALESCE(SOTS.GOOD_WILL,'N') = 'N'
                              AND COALESCE(TP.SCA_CONTRATO_MANUTENCAO,'N') = 'N'";
                }
            }

            // Must list every non-aggregated select column; grupoBy adds the four key columns only
            // in the multiple-taxation case. Rates such as PER_DESCONTO, ALIQ_FCP_ST and
            // ALIQ_ICMS_COMB_POBRE are taken with MAX, so a group mixing 5 and 10 percent discount
            // reports 10.
            SQL = SQL + @" GROUP BY PECAOS.ITEM_ESTOQUE,   
                                coalesce(PECAOS.INDTOT, 1),
                                PECAOS.VAL_UNITARIO,                 
                                PECA.ITEM_ESTOQUE_PUB,               
                                PECA.DES_ITEM_ESTOQUE,               
                                PECA.POSICAO_FISCAL,                 
                                PECAOS.KIT,                          
                                PECA.ACRESCIMO_DESCONTO,             
                                PECA.ALIQUOTA_IPI,                   
                                PECA.IPI_VENDA,                      
                                PECA.BASE_PIS,                       
                                PECA.BASE_COFINS,                    
                                PECA.PCT_PIS_IMPORTA,                
                                PECA.PCT_COFINS_IMPORTA,             
                                PECAOS.TIPO_SERVICO,                 
                                PECAOS.SECAO_OFICINA,                
                                " + grupoBy + @"
                                SOL.TIPO_SERVICO_OS,                 
                                SOL.POLITICA_PRECO_PECA,             
                                PECA.CODIGO_TRIBUTACAO_S,   
                                PECA.CODIGO_TRIBUTACAO_BONIF,
                                PECAOS.EMPRESA,                      
                                TRANS_REF.TIPO_PEDIDO_RENAULT,       
                                COD_TRIB.CODIGO_TRIBUTACAO_S,        
                                PECA.CALCULA_PIS_COFINS_ST_MONOFASE, 
                                PECA.CALCULA_PIS_COFINS_ST_NAOMONOF, 
                                PECAOS.SITUACAO,                     
                                PECA.DRT_RENNOTIA,                        
                                GAR_RECALL_LANRERIA";

            // Needed whenever the PAF column is selected. In the good-will case it also splits
            // groups by PAF code even though that column is not selected.
            if (solicitacaoGoodWill || usaPafHomologacao)
            {
                SQL += @"      , PECAOS.ITEM_ESTOQUE_PUB_PAF ";
            }
            // HAVING must come last, after GROUP BY and any PAF column.
            SQL = SQL + " " + having;

            // codigoTransacao feeds every fallback branch in TRANS_REF. The other three names
            // match the WHERE placeholders.
            return DbContext.ObterLista<PecasOSModel>(SQL, new { empresa = empresa, nroOs = nroOs, revenda, codigoTransacao }, dbTransaction);
        }

        /// <summary>
        /// Finds lines of one order and stock item, narrowed by optional service type, section and
        /// kit and by three switches. possuiQuantidade (default true) keeps only lines with
        /// quantity left after returns. permiteDesconto (default true) restricts TIPO_DESCONTO to
        /// 'G' or 'N', and false drops that restriction. icmsComoDesconto adds
        /// VAL_ICMS_COMO_DESCONTO &gt; 0.
        /// </summary>
        public List<OfiPecaOSModel> ObterPecaOSPorItem(ObterPecaOSPorItemModel parametro, System.Data.IDbTransaction dbTransaction = null, bool possuiQuantidade = true, bool permiteDesconto = true, bool icmsComoDesconto = false)
        {
            const string SQL = " Select " + COLUNAS_OFI_PECA_OS +
                               @" from OFI_PECA_OS OPO
                           where OPO.EMPRESA = :Empresa
                             and OPO.REVENDA = :Revenda
                             and OPO.NRO_OS = :NroOs
                             and OPO.ITEM_ESTOQUE = :ItemEstoque";
            // Quantity 2 with 1 returned qualifies and 2 with 2 returned does not. Quantity 2 with
            // null returned qualifies, but 0 with null returned does not.
            var sqlPossuiQuantidadeEstoque = " and ((OPO.QUANTIDADE > OPO.QTD_DEVOLVIDA)\n                            or  (OPO.QUANTIDADE > 0 and OPO.QTD_DEVOLVIDA is null))";
            // An empty or null TipoServico, SecaoOficina or Kit means no filter on that column.
            // The parameters are still bound and simply unused.
            var sqlTipoServicoCondicao = !string.IsNullOrEmpty(parametro.TipoServico) ? " and OPO.TIPO_SERVICO = :TipoServico" : "";
            var sqlSecaoOficinaCondicao = !string.IsNullOrEmpty(parametro.SecaoOficina) ? " and OPO.SECAO_OFICINA = :SecaoOficina" : "";
            var sqlKitCondicao = !string.IsNullOrEmpty(parametro.Kit) ? " and OPO.KIT = :Kit" : "";
            var sqlDescContObterPecasPorItem = @" and OPO.TIPO_DESCONTO in ('G', 'N')";
            var sqlICMSComoDescontoObterPecasPorItem = " and OPO.VAL_ICMS_COMO_DESCONTO > 0";

            // Each fragment starts with " and ", so they can be appended in fixed order after the
            // base WHERE in any combination.
            string sqlFinal = !possuiQuantidade ? SQL : SQL + sqlPossuiQuantidadeEstoque;
            sqlFinal += sqlTipoServicoCondicao + sqlSecaoOficinaCondicao + sqlKitCondicao + (permiteDesconto ? sqlDescContObterPecasPorItem : "") + (icmsComoDesconto ? sqlICMSComoDescontoObterPecasPorItem : "");

            return DbContext.ObterLista<OfiPecaOSModel>(sqlFinal, new { parametro.Empresa, parametro.Revenda, parametro.NroOs, parametro.ItemEstoque, parametro.TipoServico, parametro.SecaoOficina, parametro.Kit }, dbTransaction);
        }

        /// <summary>
        /// Rewrites the discount, franchise, discount-type, IRRF and ICMS-as-discount fields of one
        /// line matched by its four key properties. Other columns are left as they are.
        /// </summary>
        public void AtualizarValoresPorLancamento(AtualizarValoresPorLancamentoModel model, System.Data.Common.DbTransaction dbTransaction = null)
        {
            String SQL = @"Update OFI_PECA_OS
                           set PER_DESCONTO = :PerDesconto,
                               VAL_DESCONTO = :ValDesconto,
                               VAL_DESCONTO_FRANQUIA = :ValDescontoFranquia,
                               TIPO_DESCONTO = :TipoDesconto,
                               VAL_DESCONTO_IRRF = :ValDescontoIrrf,
                               PCT_IRRF = :PctIrrf,
                               BASE_DESCONTO_IRRF = :BaseDescontoIrrf,
                               DESC_CATEGORIA_IRRF = :DescCategoriaIrrf,
                               VAL_ICMS_COMO_DESCONTO = :ValIcmsComoDesconto
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS  = :NroOS
                           and NRO_LANCAMENTO = :NroLancamento";

            this.DbContext.Execute(SQL, model, dbTransaction);
        }

        /// <summary>
        /// Returns the stock item of one line by key, read as non-nullable int.
        /// </summary>
        public int ObterItemEstoque(int empresa, int revenda, int nroOs, int nroLancamento)
        {
            const string SQL = @"Select ITEM_ESTOQUE
                          from OFI_PECA_OS
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs
                           and NRO_LANCAMENTO = :nroLancamento";

            return DbContext.ObterScalar<int>(SQL, new { empresa, revenda, nroOs, nroLancamento });
        }

        /// <summary>
        /// Returns the service-type letter of one line through its OFI_TIPO_SERVICO row, read as
        /// char.
        /// </summary>
        public char ObterTipoServicoOs(int empresa, int revenda, int nroOs, int nroLancamento)
        {
            const String SQL = @"select OTS.TIPO_SERVICO_OS
                                 from OFI_PECA_OS OPO, OFI_TIPO_SERVICO OTS
                                where OPO.EMPRESA = :empresa
                                  and OPO.REVENDA = :revenda
                                  and OPO.NRO_OS  = :nroOs
                                  and OPO.NRO_LANCAMENTO = :nroLancamento
                                  and OTS.EMPRESA = OPO.EMPRESA
                                  and OTS.REVENDA = OPO.REVENDA
                                  and OTS.TIPO_SERVICO = OPO.TIPO_SERVICO";

            return DbContext.ObterScalar<char>(SQL, new { empresa, revenda, nroOs, nroLancamento });
        }

        /// <summary>
        /// Lists every part line of the order with ValTotal, which is quantity times unit price
        /// minus discount: 4 at 7.50 with discount 2 gives 28. No situation filter applies. The
        /// comma joins drop lines with no item row or no service-type row.
        /// </summary>
        public List<InicializaAbaPecasContatosInteressesModel> InicializaAbaPecasContatosInteresses(Int32 empresa, Int32 revenda, Int32 nroOs)
        {
            String SQL = @"SELECT 
                                PECAOS.Nro_Lancamento NroLancamento, 
                                PECAOS.Quantidade Quantidade, 
                                PECAOS.TIPO_SERVICO TipoServico,
                                PECAOS.Val_Unitario ValUnitario, 
                                PECAOS.Per_Desconto PerDesconto, 
                                PECAOS.Val_Desconto ValDesconto, 
                                PECA.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                                PECA.DES_ITEM_ESTOQUE DesItemEstoque, 
                                TIPO.TIPO_SERVICO_OS TipoServicoOs, 
                                (PECAOS.QUANTIDADE * PECAOS.VAL_UNITARIO - COALESCE(PECAOS.VAL_DESCONTO, 0)) AS ValTotal 
                            FROM 
                                OFI_PECA_OS PECAOS, 
                                PEC_ITEM_ESTOQUE PECA, 
                                OFI_TIPO_SERVICO TIPO 
                            WHERE 
                                PECAOS.EMPRESA = :empresa 
                                AND PECAOS.REVENDA = :revenda 
                                AND PECAOS.NRO_OS = :nroOs 
                                AND PECA.EMPRESA = PECAOS.EMPRESA 
                                AND PECA.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE 
                                AND TIPO.EMPRESA = PECAOS.EMPRESA 
                                AND TIPO.REVENDA = PECAOS.REVENDA 
                                AND TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO";

            return DbContext.ObterLista<InicializaAbaPecasContatosInteressesModel>(SQL, new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Same rows and ValTotal formula as InicializaAbaPecasContatosInteresses, returned as
        /// IEnumerable and without the service-type letter.
        /// </summary>
        public IEnumerable<ListarPecasOrdemServicoModel> ListarPecasOrdemServico(Int32 empresa, Int32 revenda, Int32 nroOs)
        {
            String SQL = @"SELECT PECAOS.NRO_LANCAMENTO NroLancamento,
                                 PECA.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                                 PECA.DES_ITEM_ESTOQUE DesItemEstoque, 
                                 PECAOS.QUANTIDADE Quantidade,
                                 PECAOS.VAL_UNITARIO ValUnitario, 
                                 PECAOS.PER_DESCONTO PerDesconto,
                                 PECAOS.VAL_DESCONTO ValDesconto, 
                                 PECAOS.TIPO_SERVICO TipoServico,
                                 (PECAOS.QUANTIDADE * PECAOS.VAL_UNITARIO - COALESCE(PECAOS.VAL_DESCONTO, 0)) ValTotal
                            FROM OFI_PECA_OS PECAOS, PEC_ITEM_ESTOQUE PECA, OFI_TIPO_SERVICO TIPO 
                           WHERE PECAOS.EMPRESA = :empresa
                             AND PECAOS.REVENDA = :revenda
                             AND PECAOS.NRO_OS = :nroOs 
                             AND PECA.EMPRESA = PECAOS.EMPRESA 
                             AND PECA.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE 
                             AND TIPO.EMPRESA = PECAOS.EMPRESA 
                             AND TIPO.REVENDA = PECAOS.REVENDA 
                             AND TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO";

            return DbContext.ObterLista<ListarPecasOrdemServicoModel>(SQL, new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Lists all lines of an order in the given situation that have TIPO_LANCAMENTO 1 and
        /// quantity not yet returned. Each row carries section, item code, description, location,
        /// mechanic name and service-type letter. A line whose mechanic has no row still appears,
        /// with a null NomeMecanico, because of the outer join.
        /// </summary>
        public List<OfiPecaDisponivelPorOs> ObterListaPecasDisponiveisPorOs(int empresa, int revenda, int nroOs, char situacao, System.Data.IDbTransaction transaction = null)
        {
            string SQL = @" select coalesce(POS.INDTOT, 1) IndTot,
                                    POS.EMPRESA as Empresa,
                                    POS.REVENDA as Revenda,
                                    POS.NRO_OS as NroOs,
                                    POS.NRO_LANCAMENTO as NroLancamento,
                                    POS.NRO_LANCAMENTO_SOL as NroLancamentoSol,
                                    POS.CONTATO as Contato,
                                    POS.NRO_SOLICITACAO as NroSolicitacao,
                                    POS.ITEM_ESTOQUE as ItemEstoque,
                                    POS.ITEM_RECON as ItemRecon,
                                    POS.QUANTIDADE as Quantidade,
                                    POS.VAL_UNITARIO as ValUnitario,
                                    POS.VAL_DESCONTO as ValDesconto,
                                    POS.PER_DESCONTO as PerDesconto,
                                    POS.TIPO_SERVICO as TipoServico,
                                    POS.KIT as Kit,
                                    POS.SECAO_OFICINA as SecaoOficina,
                                    POS.CONTATO_NF_DEVOLUCAO_TERCEIRO as ContatoNfDevolucaoTerceiro,
                                    TS.TIPO_SERVICO_OS as TipoServicoOs,
                                    MEC.NOME as NomeMecanico,
                                    (select DES_SECAO
                                       from OFI_SECAO
                                      where EMPRESA = POS.EMPRESA
                                        and REVENDA = POS.REVENDA
                                        and SECAO_OFICINA = POS.SECAO_OFICINA) as DesSecao,
                                    (select ITEM_ESTOQUE_PUB
                                       from PEC_ITEM_ESTOQUE
                                      where EMPRESA = POS.EMPRESA
			                            and ITEM_ESTOQUE = POS.ITEM_ESTOQUE
                                    ) as ItemEstoquePub,
                                    (select DES_ITEM_ESTOQUE
                                      from PEC_ITEM_ESTOQUE
                                     where EMPRESA = POS.EMPRESA
                                       and ITEM_ESTOQUE = POS.ITEM_ESTOQUE
                                    ) as DesItemEstoque,
                                    (select concat(LOCACAO_ZONA, concat(concat(' ', cast(LOCACAO_RUA as char(2))), concat(concat(' ', cast(LOCACAO_ESTANTE as char(3))), concat(concat(' ', LOCACAO_PRATELEIRA), concat(' ', cast(LOCACAO_NUMERO as char(3)))))))
                                       from PEC_ITEM_REVENDA
                                      where EMPRESA = POS.EMPRESA
                                        and REVENDA = POS.REVENDA
                                        and ITEM_ESTOQUE = POS.ITEM_ESTOQUE) as Locacao,
                                    coalesce(POS.ITEM_RECON, (select Item_Recon
                                                                from PEC_ITEM_ESTOQUE
                                                               where EMPRESA = POS.EMPRESA
                                                                 and ITEM_ESTOQUE = POS.ITEM_ESTOQUE
                                                             )) as ItemRecon
                               from OFI_PECA_OS POS left outer join OFI_MECANICO MEC ON (    MEC.EMPRESA = POS.EMPRESA
                                                                                         and MEC.REVENDA = POS.REVENDA
                                                                                         and MEC.MECANICO = POS.MECANICO),
                                    OFI_TIPO_SERVICO TS
                              where   POS.EMPRESA = :empresa
                                and   POS.REVENDA = :revenda
                                and   POS.NRO_OS = :nroOs
                                and   POS.SITUACAO = :situacao
                                and   POS.TIPO_LANCAMENTO = 1
                                and ((POS.QTD_DEVOLVIDA IS NULL) or (POS.QUANTIDADE > POS.QTD_DEVOLVIDA))
                                and   TS.EMPRESA = POS.EMPRESA
                                and   TS.REVENDA = POS.REVENDA
                                and   TS.TIPO_SERVICO = POS.TIPO_SERVICO
                           order by POS.NRO_OS,
                                    POS.NRO_LANCAMENTO ";

            // The char situacao is bound to :situacao.
            return DbContext.ObterLista<OfiPecaDisponivelPorOs>(SQL,
                                          new
                                          {
                                              empresa = empresa,
                                              revenda = revenda,
                                              nroOs = nroOs,
                                              situacao = situacao
                                          }, transaction);
        }

        /// <summary>
        /// Variant of PossuiPecasComTerceiros that checks the revenda passed as revendaNfImp. A
        /// null contato makes the equality unknown in SQL, so the count is 0 and the result false.
        /// </summary>
        public bool PossuiPecasComTerceiros(int empresa, long? contato, int revendaNfImp)
        {
            string SQL = @"select count(EMPRESA) CONTA
                      from OFI_PECA_OS
                     where EMPRESA = :empresa
                       and REVENDA = :revendaNfImp
                       and CONTATO_NF_REMESSA = :contato
                       and SITUACAO = 'T' ";

            return DbContext.ObterScalar<int>(SQL, new
            {
                empresa,
                contato,
                revendaNfImp
            }) > 0;
        }

        /// <summary>
        /// Adds one item's quantity over the situation 'R' lines of one solicitation in the order.
        /// The scalar is read as non-nullable decimal.
        /// </summary>
        public decimal ObterSomatorioQuantidadeDevolucao(Int32 empresa, Int32 revenda, Int32 nroOs, Int32 itemEstoque, int nroSolicitacao, IDbTransaction transaction = null)
        {
            const String SQL = @" select sum(QUANTIDADE) as QUANTIDADE
                               from OFI_PECA_OS
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and NRO_OS  = :nroOs
                                and ITEM_ESTOQUE = :itemEstoque
                                and NRO_SOLICITACAO = :nroSolicitacao
                                and SITUACAO = 'R' ";

            return DbContext.ExecuteScalar<decimal>(SQL, new { empresa, revenda, nroOs, itemEstoque, nroSolicitacao }, transaction);
        }

        /// <summary>
        /// Returns every line of an order with all shared columns, in no fixed order.
        /// </summary>
        public List<OfiPecaOSModel> ObterListaPorOs(int empresa, int revenda, int nroOs, System.Data.IDbTransaction dbTransaction = null)
        {
            string SQL = @" select " + COLUNAS_OFI_PECA_OS + @" from OFI_PECA_OS OPO
                              where OPO.EMPRESA = :empresa
                                and OPO.REVENDA = :revenda
                                and OPO.NRO_OS = :nroOs ";
            return DbContext.ObterLista<OfiPecaOSModel>(SQL, new { empresa, revenda, nroOs }, dbTransaction);
        }

        /// <summary>
        /// Net quantity per item for an order, leaving out situation 'N' and items whose lines sum
        /// to 0 or less.
        /// </summary>
        public List<RetornaQuantidadeItemEstoqueModel> RetornaQuantidadeItemNroOs(int empresa, int revenda, int nroOs)
        {
            string SQL = @" Select ITEM_ESTOQUE ItemEstoque, SUM(QUANTIDADE) Quantidade from OFI_PECA_OS
                                                  where EMPRESA = :empresa
                                                  and REVENDA = :revenda
                                                  and NRO_OS = :nroOs
                                                  and SITUACAO <> 'N'
                                                  group by ITEM_ESTOQUE
                                                  having SUM(QUANTIDADE) > 0 ";
            return DbContext.ObterLista<RetornaQuantidadeItemEstoqueModel>(SQL, new { empresa, revenda, nroOs });
        }

        /// <summary>
        /// Deletes lines by solicitation item: contact, solicitation and solicitation lançamento.
        /// NRO_OS is not in the filter, so matching lines in any order are removed. With
        /// validaSituacao true, the default, only lines still in situation 'A' go, and a line in
        /// another situation survives.
        /// </summary>
        public void DeleteOfiPecaOSSolicitacao(OfiPecaOSModel ofiPecaOSLancada, System.Data.IDbTransaction dbTransaction, bool validaSituacao = true)
        {
            string sqlDelete = @"DELETE FROM OFI_PECA_OS
	                        WHERE EMPRESA = :Empresa
		                      AND REVENDA = :Revenda
		                      AND CONTATO = :Contato
                              AND NRO_SOLICITACAO = :NroSolicitacao
                              AND NRO_LANCAMENTO_SOL = :NroLancamentoSOL";

            if (validaSituacao)
            {
                sqlDelete += " AND SITUACAO = 'A' ";
            }

            DbContext.Execute(sqlDelete, ofiPecaOSLancada, dbTransaction);
        }

        /// <summary>
        /// Returns the service type of a line for the stock item whose contact appears in
        /// FAT_MOVIMENTO_CAPA under the given FATOPERACAO. A null itemEstoque or fatoperacao
        /// matches nothing.
        /// </summary>
        public String ObterTipoServicoFatMovimentoCapaOperacao(Int32 empresa, Int32 revenda, Int32? itemEstoque, Int32? fatoperacao, DbTransaction transaction = null)
        {
            const String SQL = @"SELECT
	                                OPO.TIPO_SERVICO
                                FROM
	                                OFI_PECA_OS OPO
                                WHERE
	                                OPO.EMPRESA = :Empresa
	                                AND OPO.REVENDA = :Revenda
	                                AND OPO.ITEM_ESTOQUE = :ItemEstoque
	                                AND OPO.CONTATO IN (
	                                SELECT
		                                FMC.CONTATO
	                                FROM
		                                FAT_MOVIMENTO_CAPA FMC
	                                WHERE
		                                FMC.EMPRESA = OPO.EMPRESA
		                                AND FMC.REVENDA = OPO.REVENDA
		                                AND FMC.FATOPERACAO = :Fatoperacao)";

            return DbContext.ObterScalar<String>(SQL, new
            {
                empresa,
                revenda,
                itemEstoque,
                fatoperacao
            }, transaction);
        }

        /// <summary>
        /// Net quantity per item for the order's lines in 'G' solicitations, excluding situation
        /// 'B', with the public code and SIST_CODIFICACAO_MB. Items whose lines cancel out are left
        /// out.
        /// </summary>
        public List<OfiPecaOsLancamentoReferenteItemModel> ObterListaOfiPecaOsLancamentosReferentesItens(Int32 empresa, Int32 revenda, Int32 nroOs)
        {
            const string SQL = @"SELECT
	                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                                PIE.SIST_CODIFICACAO_MB SistCodificacaoMb,
	                                PIE.ITEM_ESTOQUE ItemEstoque,
	                                SUM(OPO.QUANTIDADE) Quantidade
                                FROM
	                                OFI_PECA_OS OPO,
	                                PEC_ITEM_ESTOQUE PIE,
	                                OFI_SOLICITACAO SOL
                                WHERE
	                                OPO.EMPRESA = :Empresa
	                                AND OPO.REVENDA = :Revenda
	                                AND OPO.NRO_OS = :NroOs
	                                AND OPO.SITUACAO <> 'B'
	                                AND PIE.EMPRESA = OPO.EMPRESA
	                                AND PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE
	                                AND SOL.EMPRESA = OPO.EMPRESA
	                                AND SOL.REVENDA = OPO.REVENDA
	                                AND SOL.CONTATO = OPO.CONTATO
	                                AND SOL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
	                                AND SOL.TIPO_SERVICO_OS = 'G'
                                GROUP BY
	                                PIE.ITEM_ESTOQUE_PUB,
	                                PIE.SIST_CODIFICACAO_MB,
	                                PIE.ITEM_ESTOQUE
                                HAVING
	                                SUM(OPO.QUANTIDADE) <> 0";

            return DbContext.ObterLista<OfiPecaOsLancamentoReferenteItemModel>(SQL, new { empresa, revenda, nroOs });
        }
        /// <summary>
        /// Sets the situation letter of one line by key.
        /// </summary>
        public void AlteraSituacaoPecaOs(Int32 empresa, Int32 revenda, Int32 nroOs, Int32 nroLancamento, Char situacao, System.Data.Common.DbTransaction dbTransaction = null)
        {
            String SQL = @"update OFI_PECA_OS 
                         set SITUACAO = :situacao
                       where EMPRESA = :empresa
                         and REVENDA = :revenda
                         and NRO_OS = :nroOs
                         and NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(SQL, new { empresa, revenda, nroOs, nroLancamento, situacao }, dbTransaction);
        }

        /// <summary>
        /// The caller supplies the complete SET clause text. Only the four key parameters are
        /// bound, so that text cannot refer to other placeholders.
        /// </summary>
        public void MarcaPecaOSExternaInterna(Int32 empresa, Int32 revenda, Int32 nroOs, Int32 nroLancamento, String set, System.Data.Common.DbTransaction dbTransaction = null)
        {
            String SQL = @"update OFI_PECA_OS 
                         " + set + @"
                       where EMPRESA = :empresa
                         and REVENDA = :revenda
                         and NRO_OS = :nroOs
                         and NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(SQL, new { empresa, revenda, nroOs, nroLancamento }, dbTransaction);
        }

        /// <summary>
        /// Counts the order's lines whose SERIE_REFERENCIAL_ARMAZ is null.
        /// </summary>
        public Int32 RetornaTotalItemEstoque(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            const String SQL = @"SELECT COUNT(ITEM_ESTOQUE) Total
                                                  from OFI_PECA_OS
                                                 where EMPRESA = :empresa
                                                   and REVENDA = :revenda
                                                   and NRO_OS = :nroOs
                                                   and SERIE_REFERENCIAL_ARMAZ IS NULL";

            return DbContext.ObterScalar<Int32>(SQL, new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// For lines not in situation 'N' with a positive franchise, VAL_DESCONTO loses
        /// VAL_DESCONTO_FRANQUIA and the franchise becomes 0, so 50 and 15 become 35 and 0. The
        /// &gt; 0 test skips null franchises, so the subtraction never meets a null franchise.
        /// </summary>
        public void AlteraOfiServicoOsValoresFechamentoOs(Int32 empresa, Int32 revenda, Int32 nroOs, IDbTransaction transaction = null)
        {
            const string SQL = @"UPDATE OFI_PECA_OS set VAL_DESCONTO = VAL_DESCONTO - VAL_DESCONTO_FRANQUIA,
                                                          VAL_DESCONTO_FRANQUIA = 0
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and NRO_OS = :nroOs
                                   and SITUACAO <> 'N'
                                   and VAL_DESCONTO_FRANQUIA > 0";

            DbContext.Execute(SQL, new
            {
                empresa,
                revenda,
                nroOs
            }, transaction);
        }

        /// <summary>
        /// Sets the third-party return contact on every line of one item within one solicitation of
        /// the order.
        /// </summary>
        public void AtualizaContatoNfDevolucaoTerceiro(Int32 empresa, Int32 revenda, Int64 novoContato, Int32 nroOs, Int32 nroSolicitacao, Int32 itemEstoque, IDbTransaction transaction = null)
        {
            const string SQL = @"UPDATE OFI_PECA_OS SET CONTATO_NF_DEVOLUCAO_TERCEIRO = :novoContato
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and NRO_OS = :nroOs
                                   and NRO_SOLICITACAO = :nroSolicitacao
                                   and ITEM_ESTOQUE = :itemEstoque";

            DbContext.Execute(SQL, new
            {
                empresa,
                revenda,
                novoContato,
                nroOs,
                nroSolicitacao,
                itemEstoque
            }, transaction);
        }

        /// <summary>
        /// Writes requisition number and date on one line; null arguments store null. A null nroOs
        /// or nroLancamento matches no row.
        /// </summary>
        public void AlteraRequisicaoPecaOs(int empresa, int revenda, int? nroOs, int? nroLancamento, DateTime? dtaRequisicao, long? nroRequisicao, System.Data.Common.DbTransaction dbTransaction = null)
        {
            String SQL = @"update OFI_PECA_OS 
                         set NRO_REQUISICAO = :nroRequisicao,
                             DTA_REQUISICAO = :dtaRequisicao 
                       where EMPRESA = :empresa
                         and REVENDA = :revenda
                         and NRO_OS = :nroOs
                         and NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(SQL, new { empresa, revenda, nroOs, nroLancamento, dtaRequisicao, nroRequisicao }, dbTransaction);
        }

        /// <summary>
        /// Groups one item's quantities in an order by unit price. Lines of 2 and 1 at 10 and 3 at
        /// 12 give (3, 10) and (3, 12).
        /// </summary>
        public List<ConsultaSomaQtdePecaOsModel> ConsultaSomaQtdePecaOs(int empresa, int revenda, int nroOs, int itemEstoque, System.Data.Common.DbTransaction dbTransaction = null)
        {
            String SQL = @"Select SUM(QUANTIDADE) Qtde, VAL_UNITARIO ValUnitario 
                        from OFI_PECA_OS where
                            EMPRESA = :empresa and 
                            REVENDA = :revenda and 
                            NRO_OS = :nroOs and 
                            ITEM_ESTOQUE = :itemEstoque group by VAL_UNITARIO ";

            return DbContext.ObterLista<ConsultaSomaQtdePecaOsModel>(SQL, new { empresa, revenda, nroOs, itemEstoque }, dbTransaction);

        }

        /// <summary>
        /// Loads one line for the maintenance screen. The lançamento must exist, since InfoPecaOs
        /// is dereferenced below without a check. When VisualizaOrdcompItemordcomp equals 83, the
        /// purchase-order fields become visible and the solicited part is loaded. MecanicoEnabled
        /// comes from PermissaoFuncao for the request's user.
        /// </summary>
        public ConsultaMntPecaOsResult ConsultaMntPecaOs(ConsultaMntPecaOsRequest request, IPecParametroModulo pecParametro)
        {
            var resultado = new ConsultaMntPecaOsResult();

            PecParametroModel pecParametroModel = pecParametro.ObterRegistroPecParametro(request.Empresa, request.Revenda);

            resultado.InfoPecaOs = ObterOfiPecaOS(request.Empresa, request.Revenda, request.NroOS, request.NroLancamento);

            if (pecParametroModel.VisualizaOrdcompItemordcomp.HasValue && pecParametroModel.VisualizaOrdcompItemordcomp == 83)
            {
                resultado.CodItemPedidoCompraVisible = true;
                resultado.OrdemCompraClienteVisible = true;

                // Uses a new OfiPecaSolicitadaModulo built without this context. A null
                // NroLancamentoSOL is passed as 0.
                resultado.InfoPecaSolicitada = new OfiPecaSolicitadaModulo().ObterOfiPecaSolicitada(request.Empresa, request.Revenda, resultado.InfoPecaOs.Contato, resultado.InfoPecaOs.NroSolicitacao, resultado.InfoPecaOs.NroLancamentoSOL.GetValueOrDefault());
            }

            // Example: 3 at 10.00 gives 30.00, and with ValDesconto 5 the next branch replaces it
            // with 25.00.
            resultado.Valor = (resultado.InfoPecaOs.Quantidade * resultado.InfoPecaOs.ValUnitario);
            if (resultado.InfoPecaOs.ValDesconto.HasValue)
            {
                resultado.Valor = ((resultado.InfoPecaOs.Quantidade * resultado.InfoPecaOs.ValUnitario) - resultado.InfoPecaOs.ValDesconto.GetValueOrDefault());
            }
            resultado.MecanicoEnabled = new FuncoesGerais().PermissaoFuncao(request.Usuario, 324);

            return resultado;
        }

        /// <summary>
        /// Grava as alterações feitas em peças de O.S.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public string GravaMntPecaOs(GravaMntPecaOsRequest request)
        {
            // Saving a line follows this order. First it confirms the order has a solicitation
            // with the requested service type, then that the order still accepts changes for that
            // type. Next it reads the stored line, updates it, logs mechanic and service-type
            // changes, and finally updates the solicited part. The lookup uses Select *, so any
            // non-empty first column counts as found.
            const string SQL_PESQUISA_SOLICITACAO = @"Select * from OFI_ORDEM_SERVICO OS, OFI_SOLICITACAO SOL
                                                            where OS.EMPRESA = :Empresa
                                                              and OS.REVENDA = :Revenda
                                                              and OS.NRO_OS  = :NroOS
                                                              and SOL.EMPRESA = OS.EMPRESA
                                                              and SOL.REVENDA = OS.REVENDA
                                                              and SOL.CONTATO = OS.CONTATO
                                                              and SOL.TIPO_SERVICO = :TipoServico ";
            // An empty or null scalar means no solicitation matched, and the request is refused
            // with 412 before anything is written.
            if (string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(SQL_PESQUISA_SOLICITACAO, new { Empresa = request.Empresa, Revenda = request.Revenda, NroOS = request.NroOS, request.InfoPecaOs.TipoServico })))
            {
                throw new BeltaroException("Não foi encontrada uma solicitação na O.S. com o mesmo tipo de serviço informado.", null, 412);
            }

            // Both checks run before the update, so a closed order or finished service type leaves
            // the line unchanged.
            String tipoServicoSelecionado = new OfiTipoServicoModulo().RetornaTipoServicoSelecionado(request.Empresa, request.Revenda, request.InfoPecaOs.TipoServico);
            if (!new OfiOrdemServicoModulo().LiberaManutencao(request.Empresa, request.Revenda, request.NroOS, tipoServicoSelecionado))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.", null, 412);
            }

            // Read before the update; reading it afterwards would make the comparisons below
            // always equal and skip the logs.
            var registroAntigo = ObterOfiPecaOS(request.Empresa, request.Revenda, request.NroOS, request.NroLancamento);

            // Rewrites the whole line from request.InfoPecaOs, whose key must name the same line
            // as request.NroOS and request.NroLancamento. No transaction is passed.
            UpdateOfiPecaOS(request.InfoPecaOs);
            // A mechanic change produces a log statement with type 'P' and code 'M', holding the
            // old and new mechanic as text. The generated SQL runs with an empty parameter object.
            if (registroAntigo.Mecanico != request.InfoPecaOs.Mecanico)
            {
                FuncoesGeraisOficinaModulo geraLogOS = new FuncoesGeraisOficinaModulo(DbContext);
                string SQLLog = geraLogOS.SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario, "P", request.InfoPecaOs.Contato.ToString(), request.InfoPecaOs.NroLancamento.ToString(), request.Descricao, request.InfoPecaOs.NroSolicitacao.ToString(), "", registroAntigo.Mecanico.ToString(), request.InfoPecaOs.Mecanico.ToString(), request.NroOS.ToString(), "M");
                DbContext.Execute(SQLLog, new { });
            }

            // Same logging for a service-type change, with code 'C'; one save can write both logs.
            if (registroAntigo.TipoServico != request.InfoPecaOs.TipoServico)
            {
                FuncoesGeraisOficinaModulo geraLogOS = new FuncoesGeraisOficinaModulo(DbContext);
                string SQLLog = geraLogOS.SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario, "P", request.InfoPecaOs.Contato.ToString(), request.InfoPecaOs.NroLancamento.ToString(), request.Descricao, request.InfoPecaOs.NroSolicitacao.ToString(), "", registroAntigo.TipoServico.ToString(), request.InfoPecaOs.TipoServico.ToString(), request.NroOS.ToString(), "C");
                DbContext.Execute(SQLLog, new { });
            }

            // The solicited part is updated last, with a module built without this context. A
            // failure here comes after the line and the logs are already written.
            OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo();

            ofiPecaSolicitadaModulo.AlteraOfiPecaSolicitada(request.InfoPecaSolicitada);

            return String.Format("{0} alterado com sucesso!", "Peça");
        }

        /// <summary>
        /// Sets the mechanic of one line by key; a null novoMecanico clears it.
        /// </summary>
        public void AtualizaMecanicoPeca(int empresa, int revenda, int nroOs, int nroLancamento, int? novoMecanico, IDbTransaction transaction = null)
        {
            String SQL = @"update OFI_PECA_OS 
                         set MECANICO = :novoMecanico
                       where EMPRESA = :empresa
                         and REVENDA = :revenda
                         and NRO_OS = :nroOs
                         and NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(SQL, new { empresa, revenda, nroOs, nroLancamento, novoMecanico }, transaction);
        }
    }
}
