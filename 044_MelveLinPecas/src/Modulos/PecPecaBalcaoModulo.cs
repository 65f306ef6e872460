/*
 * Reads and writes PEC_PECA_BALCAO, the part lines of a counter attendance. A line is located by
 * EMPRESA, REVENDA and ATENDE_BALCAO (passed as contato or nroAtendimento), plus ITEM_ESTOQUE
 * and/or ORDEM. Each method keeps its SQL in a local string with colon placeholders, binds them by
 * name to an anonymous object or model, and runs it through the DbContext held by BaseModulo. Most
 * write methods take an optional transaction. A caller can therefore read the next ORDEM with
 * SelecionaMaxOrdem, insert with it and adjust the quantities as one unit.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecPecaBalcaoModulo : BaseModulo, IPecPecaBalcaoModulo
    {
        /// <summary>
        /// Forwards the given context to BaseModulo. With the default null, the base constructor
        /// decides which context DbContext ends up being.
        /// </summary>
        public PecPecaBalcaoModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        /// <summary>
        /// Totals the whole romaneio, not one contact. It adds VAL_TOTAL of every line carrying
        /// that NRO_ROMANEIO within the empresa and revenda. For example, two lines of 10.5 and 4.5
        /// give 15.0.
        /// </summary>
        public double ObterValorTotal(int empresa,
                                      int revenda,
                                      long romaneio)
        {
            // When no line matches, SUM yields SQL NULL, so the result then rests on how
            // ExecuteScalar<double> converts a null. The placeholders are capitalised and must
            // keep matching the Empresa, Revenda and Romaneio properties below.
            const string cRetornaValorTotal = @" SELECT
                                   SUM(VAL_TOTAL) ValorTotal
                                FROM
                                   PEC_PECA_BALCAO 
                                WHERE 
                                   EMPRESA = :Empresa AND
                                   REVENDA = :Revenda AND
                                   NRO_ROMANEIO = :Romaneio";

            double dValor = DbContext.ExecuteScalar<double>(cRetornaValorTotal, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Romaneio = romaneio
            });

            return dValor;
        }
        /// <summary>
        /// Metodo resposavel por retornar as informações de rentabilidade de pecas do atendimento
        /// Parametros: empresa atendimento, revenda atendimento, numero do atendimento, item estoque da peca.
        /// </summary>        
        public List<PecPecaBalcaoModel> ListaPecaBalcaoNroAtendimento(int empresa, int revenda, int nroAtendimento, int itemEstoque)
        {

            // The join to PEC_ITEM_ESTOQUE matches on EMPRESA and ITEM_ESTOQUE only, because the
            // item record is not split by revenda. A part line with no item record is dropped by
            // the INNER JOIN. COALESCE turns a missing PIS or COFINS base into 0. The two CALCULA
            // flags are not coalesced and can arrive as null. Each alias must equal a
            // PecPecaBalcaoModel property name, or that column is not mapped. Every line of the
            // item in the attendance is returned, one per ORDEM.
            const string cRetornaValorTotal = @"SELECT PPB.EMPRESA Empresa,
                                       PPB.REVENDA Revenda, 
                                       PPB.ITEM_ESTOQUE ItemEstoque,
                                       PPB.QUANTIDADE Quantidade,
                                       PPB.VAL_UNITARIO ValUnitario,
                                       PPB.VAL_DESCONTO ValDesconto,
                                       COALESCE(PIE.BASE_PIS, 0) ValBasePisSt, 
                                       COALESCE(PIE.BASE_COFINS, 0) ValBaseCofinsSt, 
                                       PIE.CALCULA_PIS_COFINS_ST_NAOMONOF CalculaPisCofinsStNaoMonoF,
                                       PIE.CALCULA_PIS_COFINS_ST_MONOFASE CalculaPisCofinsStMonoFase
                                FROM PEC_PECA_BALCAO PPB 
                                INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPB.EMPRESA
                                                                    AND PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
                                WHERE PPB.EMPRESA = :empresa 
                                  AND PPB.REVENDA = :revenda 
                                  AND PPB.ATENDE_BALCAO = :nroAtendimento 
                                  AND PPB.ITEM_ESTOQUE = :itemEstoque";

            // The anonymous object's property names are what bind :empresa, :revenda,
            // :nroAtendimento and :itemEstoque, so renaming a parameter also renames the
            // placeholder it feeds.
            List<PecPecaBalcaoModel> listaRetorno = DbContext.ObterLista<PecPecaBalcaoModel>(
                                cRetornaValorTotal,
                                new { empresa, revenda, nroAtendimento, itemEstoque }, null, true);

            return listaRetorno;
        }

        /// <summary>
        /// Consulta se existe demanda criada.
        /// </summary>
        public string VerificaDemandaCriada(int empresa, int revenda, int contato)
        {
            // An attendance has one row per part line. The query can therefore match several rows,
            // and the value read is the one ObterScalar picks from that result.
            const string cRetorna = @"SELECT DEMANDA_CRIADA 
                                  FROM PEC_PECA_BALCAO 
                                 WHERE EMPRESA = :empresa 
                                   AND REVENDA = :revenda 
                                   AND ATENDE_BALCAO = :contato";

            var demCria =  DbContext.ObterScalar<string>(cRetorna, new { empresa, revenda, contato });
            // Collapses the column to two outcomes: exactly "S" returns "S", and anything else
            // returns null. That includes "N", a lowercase "s", a padded "S " or no row at all.
            // Callers can test for null instead of comparing strings.
            return (demCria == "S" ? "S" : null);
        }

        /// <summary>
        /// Reads the stored IPI rate of one item in one attendance. USUARIO is part of the filter,
        /// so a line saved under another user is not found. COALESCE turns a stored NULL rate into
        /// 0. When no row matches at all there is nothing to coalesce, and the result depends on
        /// ObterScalar. Passing the open dbTransaction lets the read see lines written earlier in
        /// that same transaction.
        /// </summary>
        public double ObtemAliquotaIpiAtendimento(int empresa, int revenda, int usuario, long contato, int itemEstoque, DbTransaction dbTransaction = null)
        {
            #region SQL
            string cRetorna = @"SELECT COALESCE(ALIQUOTA_IPI, 0) AS ALIQUOTA_IPI  
                            FROM PEC_PECA_BALCAO
                            WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND USUARIO = :usuario
                            AND ATENDE_BALCAO = :contato
                            AND ITEM_ESTOQUE = :itemEstoque";
            #endregion
            return DbContext.ObterScalar<double>(cRetorna, new { empresa, revenda, usuario, contato, itemEstoque }, dbTransaction);
        }

        /// <summary>
        /// Same lookup as ObtemAliquotaIpiAtendimento but for the ICMS rate, with the same USUARIO
        /// filter and the same 0 for a stored NULL. This method takes no transaction, so it cannot
        /// join a caller's transaction.
        /// </summary>
        public double ObtemAliquotaIcmsAtendimento(int empresa, int revenda, int usuario, long contato, int itemEstoque)
        {
            #region SQL
            string cRetorna = @"SELECT COALESCE(ALIQUOTA_ICMS, 0) AS ALIQUOTA_ICMS  
                            FROM PEC_PECA_BALCAO
                            WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND USUARIO = :usuario
                            AND ATENDE_BALCAO = :contato
                            AND ITEM_ESTOQUE = :itemEstoque";
            #endregion
            return DbContext.ObterScalar<double>(cRetorna, new { empresa, revenda, usuario, contato, itemEstoque });
        }

        /// <summary>
        /// Cria um registro na tabela de peças do atendimento.
        /// </summary>
        public int CriaRegistroPecPecaBalcao(PecaBalcaoModel model, IDbTransaction transaction = null)
        {
            #region SQL
            // Writes a full line. Every column is bound by name to a PecaBalcaoModel property, so
            // each placeholder's spelling, such as :ValUnitario4casas, :ValBcfcpSt or :IndTot,
            // must match the model exactly. The column list and the VALUES list pair up by
            // position. Adding or removing a column means editing both lists at the same position,
            // or values land in the wrong columns.
            var sql = @"INSERT INTO PEC_PECA_BALCAO (
                                   EMPRESA,
                                   REVENDA,
                                   USUARIO,
                                   ATENDE_BALCAO,
                                   ITEM_ESTOQUE,
                                   ORDEM,
                                   QTDE_DISPONIVEL,
                                   QUANTIDADE,
                                   QTDE_ROMANEIO,
                                   VAL_DESCONTO,
                                   VAL_UNITARIO,
                                   BASE_ICMS_RETIDO,
                                   VAL_TOTAL,
                                   VALOR_ICMS_RETIDO,
                                   AUTORIZADO,
                                   SOMA_ICMS_RETIDO,
                                   COMPROMETIDO,
                                   ROMANEIO,
                                   SITUACAO,
                                   TIPO_VENDA,
                                   QTDE_COMPROMETIDA,
                                   CALCULA_IPI,
                                   VAL_IPI,
                                   BASE_IPI,
                                   TIPO_TRANSACAO,
                                   NRO_SOLICITA_CREDITO,
                                   VAL_CUSTO,
                                   VAL_DESPESAS,
                                   RENTABILIDADE,
                                   OPERACAO_ORIGINAL,
                                   SOLICITACAO,
                                   POLITICA,
                                   ALIQUOTA_IPI,
                                   VAL_ICMS_OPER_PROPRIA,
                                   PER_DESCONTO,
                                   VAL_FRETE,
                                   VAL_TAXA,
                                   USUARIO_EXPEDICAO,
                                   USUARIO_EXP_AUTO,
                                   QTD_EXPEDICAO,
                                   DTA_EXPEDICAO,
                                   MOTIVO,
                                   DTA_VALIDADE_ATENDIMENTO,
                                   NRO_ROMANEIO,
                                   VAL_UNITARIO_4CASAS,
                                   VAL_ICMS_COMO_DESCONTO,
                                   VAL_SEGURO,
                                   VAL_EMBALAGEM,
                                   VAL_ENCARGOS_FINANCEIROS,
                                   VAL_TOTAL_ORIGINAL,
                                   MOTIVO_VENDA,
                                   CALC_ICMS_RETIDO_SEM_SOMARNF,
                                   ORDEM_COMPRA_CLIENTE,
                                   VAL_DESCONTO_IRRF,
                                   VAL_BASE_PCC,
                                   VAL_PIS_ST,
                                   VAL_COFINS_ST,
                                   VAL_CSLL,
                                   CLIENTE_ATENDIMENTO,
                                   ITEM_ESTOQUE_PUB_PAF,
                                   COD_ITEM_PEDIDO_COMPRA,
                                   CONTATO_BOUTIQUE,
                                   VAL_RETENCAO_PIS,
                                   VAL_RETENCAO_COFINS,
                                   PEDIDO,
                                   CLIENTE_ARMAZEM,
                                   VAL_BASE_PIS_ST,
                                   VAL_BASE_COFINS_ST,
                                   DTA_EXPEDICAO_FIM,
                                   ICMS_DA_NF_ENTRADA,
                                   BASE_ICMS,
                                   VALOR_ICMS,
                                   ALIQUOTA_ICMS,
                                   VAL_ISENTO,
                                   VAL_OUTROS,
                                   BASE_ICMS_FSEE,
                                   VAL_ICMS_FRETE_SEGURO,
                                   VAL_ISENTO_FSEE,
                                   VAL_OUTROS_FSEE,
                                   ENCOMENDA_VENDA_FUTURA,
                                   CONTATO_NFSIMPLES_FAT_SAI,
                                   ATUALIZAR_PRECO,
                                   PRIORIDADE_ITEM_ORDEM,
                                   VAL_BC_FCP,
                                   ALIQ_ICMS_COMB_POBRE,
                                   VAL_ICMS_COMB_POBREZA,
                                   ORDEM_DEVOLUCAO,
                                   CUSTO_FIN,
                                   PERC_CUSTO_FIN,
                                   VAL_BCFCP_ST,
                                   ALIQ_FCP_ST,
                                   VAL_FCP_ST,
                                   VAL_CUSTO_MEDIO_TERCEIROS,
                                   PCT_MARGEM_LUCRO_ITEM,
                                   CODIGO_TRIBUTACAO,
                                   ALIQ_ICMS_RETIDO,
                                   CODFISCAL_OPERACAO,
                                   DEMANDA_CRIADA,
                                   RENTABILIDADE_GRUPO,
                                   ITEM_RECON,
                                   EMPRESA_REFERENCIAL_ARMAZ,
                                   REVENDA_REFERENCIAL_ARMAZ,
                                   NOTA_FISCAL_REFERENCIAL_ARMAZ,
                                   SERIE_REFERENCIAL_ARMAZ,
                                   TRANSACAO_REFERENCIAL_ARMAZ,
                                   CONTADOR_REFERENCIAL_ARMAZ,
                                   DTA_ENTREGA_PEDIDO_WMS,
                                   ESTRATEGIA_ENTREGA_WMS,
                                   TRANSPORTADORA_WMS,
                                   BASE_ICMS_ANTECIPADO,
                                   ALIQ_ICMS_ANTECIPADO_NF_ORIGEM,
                                   ALIQ_ICMS_ANTECIPADO_INTERNA,
                                   VAL_ICMS_ANTECIPADO,
                                   COND_BLOQUEIO_DESC,
                                   PERDESC_COND_BLOQUEADO,
                                   BASE_ICMSRET_ARECOLHER,
                                   VALOR_ICMSRET_ARECOLHER,
                                   DESCRICAO,
                                   EMPRESA_NOTA_FISCAL_E,
                                   REVENDA_NOTA_FISCAL_E,
                                   NUMERO_NOTA_FISCAL_E,
                                   SERIE_NOTA_FISCAL_E,
                                   TIPO_TRANSACAO_E,
                                   CONTADOR_E,
                                   ORDEM_ITEM_NF_E,
                                   NFE_CHAVE_ACESSO,
                                   CODTRIBUTACAO_ITEM_E,
                                   CODFISCAL_OPERACAO_E,
                                   BASE_DESCONTO_IRRF,
                                   PCT_IRRF,
                                   DESC_CATEGORIA_IRRF,
                                   INDTOT)
                                   VALUES (
                                   :Empresa,
                                   :Revenda,
                                   :Usuario,
                                   :AtendeBalcao,
                                   :ItemEstoque,
                                   :Ordem,
                                   :QtdeDisponivel,
                                   :Quantidade,
                                   :QtdeRomaneio,
                                   :ValDesconto,
                                   :ValUnitario,
                                   :BaseIcmsRetido,
                                   :ValTotal,
                                   :ValorIcmsRetido,
                                   :Autorizado,
                                   :SomaIcmsRetido,
                                   :Comprometido,
                                   :Romaneio,
                                   :Situacao,
                                   :TipoVenda,
                                   :QtdeComprometida,
                                   :CalculaIpi,
                                   :ValIpi,
                                   :BaseIpi,
                                   :TipoTransacao,
                                   :NroSolicitaCredito,
                                   :ValCusto,
                                   :ValDespesas,
                                   :Rentabilidade,
                                   :OperacaoOriginal,
                                   :Solicitacao,
                                   :Politica,
                                   :AliquotaIpi,
                                   :ValIcmsOperPropria,
                                   :PerDesconto,
                                   :ValFrete,
                                   :ValTaxa,
                                   :UsuarioExpedicao,
                                   :UsuarioExpAuto,
                                   :QtdExpedicao,
                                   :DtaExpedicao,
                                   :Motivo,
                                   :DtaValidadeAtendimento,
                                   :NroRomaneio,
                                   :ValUnitario4casas,
                                   :ValIcmsComoDesconto,
                                   :ValSeguro,
                                   :ValEmbalagem,
                                   :ValEncargosFinanceiros,
                                   :ValTotalOriginal,
                                   :MotivoVenda,
                                   :CalcIcmsRetidoSemSomarnf,
                                   :OrdemCompraCliente,
                                   :ValDescontoIrrf,
                                   :ValBasePcc,
                                   :ValPisSt,
                                   :ValCofinsSt,
                                   :ValCsll,
                                   :ClienteAtendimento,
                                   :ItemEstoquePubPaf,
                                   :CodItemPedidoCompra,
                                   :ContatoBoutique,
                                   :ValRetencaoPis,
                                   :ValRetencaoCofins,
                                   :Pedido,
                                   :ClienteArmazem,
                                   :ValBasePisSt,
                                   :ValBaseCofinsSt,
                                   :DtaExpedicaoFim,
                                   :IcmsDaNfEntrada,
                                   :BaseIcms,
                                   :ValorIcms,
                                   :AliquotaIcms,
                                   :ValIsento,
                                   :ValOutros,
                                   :BaseIcmsFsee,
                                   :ValIcmsFreteSeguro,
                                   :ValIsentoFsee,
                                   :ValOutrosFsee,
                                   :EncomendaVendaFutura,
                                   :ContatoNfsimplesFatSai,
                                   :AtualizarPreco,
                                   :PrioridadeItemOrdem,
                                   :ValBcFcp,
                                   :AliqIcmsCombPobre,
                                   :ValIcmsCombPobreza,
                                   :OrdemDevolucao,
                                   :CustoFin,
                                   :PercCustoFin,
                                   :ValBcfcpSt,
                                   :AliqFcpSt,
                                   :ValFcpSt,
                                   :ValCustoMedioTerceiros,
                                   :PctMargemLucroItem,
                                   :CodigoTributacao,
                                   :AliqIcmsRetido,
                                   :CodfiscalOperacao,
                                   :DemandaCriada,
                                   :RentabilidadeGrupo,
                                   :ItemRecon,
                                   :EmpresaReferencialArmaz,
                                   :RevendaReferencialArmaz,
                                   :NotaFiscalReferencialArmaz,
                                   :SerieReferencialArmaz,
                                   :TransacaoReferencialArmaz,
                                   :ContadorReferencialArmaz,
                                   :DtaEntregaPedidoWms,
                                   :EstrategiaEntregaWms,
                                   :TransportadoraWms,
                                   :BaseIcmsAntecipado,
                                   :AliqIcmsAntecipadoNfOrigem,
                                   :AliqIcmsAntecipadoInterna,
                                   :ValIcmsAntecipado,
                                   :CondBloqueioDesc,
                                   :PerdescCondBloqueado,
                                   :BaseIcmsretArecolher,
                                   :ValorIcmsretArecolher,
                                   :Descricao,
                                   :EmpresaNotaFiscalE,
                                   :RevendaNotaFiscalE,
                                   :NumeroNotaFiscalE,
                                   :SerieNotaFiscalE,
                                   :TipoTransacaoE,
                                   :ContadorE,
                                   :OrdemItemNfE,
                                   :NfeChaveAcesso,
                                   :CodtributacaoItemE,
                                   :CodfiscalOperacaoE,
                                   :BaseDescontoIrrf,
                                   :PctIrrf,
                                   :DescCategoriaIrrf,
                                   :IndTot)";


            #endregion

            // The int result is handed back unchanged from DbContext.Execute. Passing the
            // transaction ties this insert to the caller's unit of work.
            return DbContext.Execute(sql, parameters: model, transaction: transaction);
        }
        /// <summary>
        /// Deleta a peça do atendimento.
        /// </summary>
        public void DeletaDadosPartnetPecPecaBalcao(int empresa, 
                                                    int revenda, 
                                                    long contato,
                                                    int itemEstoque,
                                                    IDbTransaction transaction = null)
        {
            #region SQL
            // Removes every line of that item in the contact, whatever its ORDEM. Nothing is
            // copied to PEC_PECA_BALCAO_HISTORICO here; that copy is a separate step in
            // PecPecaBalcaoHistoricoModulo.
            string cMyDel = @"DELETE from PEC_PECA_BALCAO
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and ATENDE_BALCAO = :contato
                                    and ITEM_ESTOQUE = :itemEstoque";
            #endregion

            DbContext.Execute(cMyDel, new { empresa, revenda, contato, itemEstoque }, transaction);

        }

        public List<RetornaDadosPecaOrdem> SelecionaOrdemPecPecaBalcao(int empresa, 
                                                                       int revenda, 
                                                                       long contato,
                                                                       int nroLancamento,
                                                                       IDbTransaction transaction = null)
        {
            // Reads the quantity and flag fields of the line whose ORDEM equals nroLancamento,
            // without filtering by item. The aliases must match RetornaDadosPecaOrdem property
            // names. These seven fields are the same ones InserePecPecaBalcao writes back, apart
            // from the keys.
            return DbContext.ObterListaScalar<RetornaDadosPecaOrdem>(@"SELECT ORDEM Ordem,
                                                                               QUANTIDADE Quantidade,
                                                                               QTDE_ROMANEIO QtdRomaneio,
                                                                               QTDE_COMPROMETIDA QtdComprometida,
                                                                               QTDE_DISPONIVEL QtdDisponivel,
                                                                               COMPROMETIDO Comprometido,
                                                                               ROMANEIO Romaneio
                                               from PEC_PECA_BALCAO
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and ATENDE_BALCAO = :contato
                                                and ORDEM = :nroLancamento", new { empresa, revenda, contato, nroLancamento }, transaction);
        }

        public int SelecionaMaxOrdem(int empresa, 
                                    int revenda, 
                                    long contato,
                                    IDbTransaction transaction = null)
        {
            // Computes the next line number from the current highest ORDEM. For example, lines
            // numbered 1, 2 and 5 give 6, and gaps are not reused. With no lines yet, MAX is NULL
            // and NULL+1 stays NULL, so the value returned for the first line depends on how
            // ObterScalar<int> handles null.
            return DbContext.ObterScalar<int>(@"select max(ORDEM)+1
                                                   FROM PEC_PECA_BALCAO
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and ATENDE_BALCAO = :contato", new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Metodo para inserir peças
        /// </summary>
        /// <param name="request">Objeto model a ser criado</param>
        /// <param name="transaction">Transacao atual do banco</param>
        public void InserePecPecaBalcao(EnvioPecaBalcao request, IDbTransaction transaction = null)
        {

            #region SQL
            // Inserts a partial line with only these ten columns; every other column takes the
            // table default or NULL. The placeholders bind to EnvioPecaBalcao properties by name.
            // Contato fills ATENDE_BALCAO, and QtdRomaneio, QtdComprometida and QtdDisponivel fill
            // the QTDE_ columns.
            string cMyIns = @"insert into PEC_PECA_BALCAO 
                                 (EMPRESA, REVENDA, ATENDE_BALCAO, ORDEM, QUANTIDADE, QTDE_ROMANEIO, QTDE_COMPROMETIDA, QTDE_DISPONIVEL, COMPROMETIDO, ROMANEIO)
                                 values 
                                 (:Empresa, :Revenda, :Contato, :Ordem, :Quantidade, :QtdRomaneio, :QtdComprometida, :QtdDisponivel, :Comprometido, :Romaneio)";
            #endregion

            // Runs with the caller's transaction when one is given, so the insert commits or rolls
            // back together with the other steps of that transaction.
            DbContext.Execute(cMyIns, parameters: request, transaction: transaction);
        }

        /// <summary>
        /// Metodo para atualizar as quantidades
        /// </summary>
        /// <param name="request">Objeto model a ser atualizado</param>
        /// <param name="transaction">Transacao atual do banco</param>
        public void AtualizaPecPecaBalcaoQtd(AtualizaPecPecaBalcao request, IDbTransaction transaction = null)
        {
            #region SQL
            // Changes COMPROMETIDO, QUANTIDADE and QTDE_COMPROMETIDA of the single line found by
            // contact, item and ORDEM (NroLancamento). If ItemEstoque does not match that line's
            // item, no row changes and no error is raised here. QTDE_DISPONIVEL is left alone;
            // AtualizaQtdDisponivel sets it with the same key.
            string cMyUpd = @"UPDATE PEC_PECA_BALCAO set COMPROMETIDO = :Comprometido,
                                                            QUANTIDADE = :Quantidade,
                                                            QTDE_COMPROMETIDA = :QtdComprometida
                                                      where EMPRESA = :Empresa
                                                        and REVENDA = :Revenda
                                                        and ATENDE_BALCAO = :Contato
                                                        and ITEM_ESTOQUE = :ItemEstoque
                                                        and ORDEM = :NroLancamento";
            #endregion

            // The properties of AtualizaPecPecaBalcao (Comprometido, Quantidade, QtdComprometida,
            // Empresa, Revenda, Contato, ItemEstoque, NroLancamento) must match the placeholders
            // above by name.
            DbContext.Execute(sqlCommand: cMyUpd, param: request, transaction: transaction);
        }

        public void AtualizaQtdDisponivel(int empresa, 
                                          int revenda, 
                                          long contato,
                                          int itemEstoque,
                                          int nroLancamento,
                                          double qtdDisponivel,
                                          IDbTransaction transaction = null)
        {
            #region SQL
            // Sets only QTDE_DISPONIVEL, on the same contact, item and ORDEM key used by
            // AtualizaPecPecaBalcaoQtd. The two updates can be run together in one transaction to
            // change all quantities of a line. A key that matches nothing updates zero rows
            // silently.
            string cMyUpd = @"UPDATE PEC_PECA_BALCAO set QTDE_DISPONIVEL = :qtdDisponivel
                                                      where EMPRESA = :empresa
                                                        and REVENDA = :revenda
                                                        and ATENDE_BALCAO = :contato
                                                        and ITEM_ESTOQUE = :itemEstoque
                                                        and ORDEM = :nroLancamento";
            #endregion
            // The property names of this anonymous object bind the lowercase placeholders.
            // qtdDisponivel is a double, so fractional quantities pass through unchanged.
            DbContext.Execute(cMyUpd, new
                                {
                                    empresa,
                                    revenda,
                                    contato,
                                    itemEstoque,
                                    nroLancamento,
                                    qtdDisponivel
                                }, transaction);
        }
    }
    
}
