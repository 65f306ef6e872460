/*
 * Reads and writes FAT_MOVIMENTO_VEICULO rows, the vehicle items of an invoice, each identified by
 * company, dealership, invoice number, series, transaction type, counter and item order (ORDEM).
 * Each method builds one SQL string with colon-prefixed named parameters and hands it, with an
 * anonymous object or a model whose property names match those parameters, to the inherited
 * DbContext. Most methods take an optional transaction and pass it through, so they can run inside
 * a unit of work opened by the caller. Cloning and deletion first read the row, then change the
 * table, then write a change log through FuncoesGerais. Other queries join the invoice header,
 * transaction type and vehicle tables to filter by status, type and chassis, including two
 * listings built around RENNOTIA_CIG.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Holds no row state between calls: the only instance data is the DbContext from BaseModulo
    /// and the FuncoesGerais helper, so one instance can serve many requests in sequence.
    /// </summary>
    public class FatMovimentoVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// Used only by ClonarNotaVeiculo and ExcluirNotaVeiculo to record the change log, always
        /// after their SQL has run and with the same transaction.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public FatMovimentoVeiculoModulo() : this(null)
        {
        }
        
        /// <summary>
        /// Every query in this class goes through the DbContext handed to BaseModulo here, so the
        /// context chosen at construction decides which database all methods talk to.
        /// </summary>
        public FatMovimentoVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The filter has no ORDEM condition, so an invoice with several vehicle items matches
        /// several rows and the caller gets the single model that DbContext.Obter builds from them.
        /// The Ordem of that model is what clone and delete place at the end of their log key.
        /// </summary>
        public VeiAlteraRevendaEntradaBaseModel ObterNotaVeiculo(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            // TIPO_TRANSACAO is aliased as Transacao, not TipoTransacao, so it fills the model
            // property of that name; only key columns and ORDEM are read, never the values.
            string sql = @"SELECT 
                                EMPRESA AS Empresa, 
                                REVENDA AS Revenda, 
                                TIPO_TRANSACAO AS Transacao, 
                                NUMERO_NOTA_FISCAL AS NumeroNotaFiscal, 
                                SERIE_NOTA_FISCAL AS SerieNotaFiscal, 
                                CONTADOR AS Contador, 
                                ORDEM AS Ordem
                           FROM FAT_MOVIMENTO_VEICULO 
                           WHERE EMPRESA = :empresa 
                           AND REVENDA = :revenda 
                           AND TIPO_TRANSACAO = :tipoTransacao 
                           AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal 
                           AND SERIE_NOTA_FISCAL = :serieNotaFiscal 
                           AND CONTADOR = :contador";

            return DbContext.Obter<VeiAlteraRevendaEntradaBaseModel>(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador }, transaction);
        }

        /// <summary>
        /// Copies every item row of the given invoice into novaRevenda, keeping company, number,
        /// series, type, counter and ORDEM unchanged. Only the columns named in the INSERT are
        /// copied; columns such as VAL_OPCIONAIS, VAL_FRETE or XPROD_XML are left out of the copy.
        /// Example: invoice 500, series "1", counter 0, items ORDEM 1 and 2 in dealership 1, cloned
        /// with novaRevenda 3, gives two new rows under dealership 3.
        /// </summary>
        public void ClonarNotaVeiculo(int novaRevenda, int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, DbTransaction transaction = null)
        {
            // The read happens before the insert so the log can include an Ordem; passing the same
            // transaction keeps the read inside the caller's unit of work.
            VeiAlteraRevendaEntradaBaseModel veiculo = ObterNotaVeiculo(empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, transaction);
            // novaNota is the same object as veiculo, not a copy, so setting Revenda below changes
            // the model read from the database as well; the log therefore records the new
            // dealership.
            VeiAlteraRevendaEntradaBaseModel novaNota = veiculo;
            novaNota.Revenda = novaRevenda;

            // The rows are duplicated in the database by INSERT ... SELECT, not from the model
            // read above; :novaRevenda takes the place of REVENDA, so every source row matching
            // the six-part key is copied in one statement.
            string sql = @"INSERT INTO FAT_MOVIMENTO_VEICULO
                                            (EMPRESA, REVENDA, TIPO_TRANSACAO, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, 
                                            CONTADOR, ORDEM, VAL_TOTAL, VAL_CUSTO, VEICULO, CODFISCAL_OPERACAO, VAL_DESCONTO, VAL_SEGURO, 
                                            VAL_ICMS, VAL_ICMS_RETIDO, VAL_IPI, VAL_BASE_ICMS_RETIDO, VAL_BASE_ICMS) 
                                            SELECT EMPRESA, :novaRevenda AS REVENDA, TIPO_TRANSACAO, NUMERO_NOTA_FISCAL, 
                                                SERIE_NOTA_FISCAL, CONTADOR, ORDEM, VAL_TOTAL, VAL_CUSTO, VEICULO, CODFISCAL_OPERACAO, VAL_DESCONTO, VAL_SEGURO, 
                                                VAL_ICMS, VAL_ICMS_RETIDO, VAL_IPI, VAL_BASE_ICMS_RETIDO, VAL_BASE_ICMS 
                                            FROM FAT_MOVIMENTO_VEICULO 
                                            WHERE EMPRESA = :empresa 
                                                AND REVENDA = :revenda 
                                                AND TIPO_TRANSACAO = :tipoTransacao 
                                                AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal 
                                                AND SERIE_NOTA_FISCAL = :serieNotaFiscal 
                                                AND CONTADOR = :contador";

            // If the target dealership already holds rows with the same key, the insert depends on
            // the table's constraints; nothing here checks for existing rows first.
            DbContext.Execute(sql, 
                new {novaRevenda,empresa,revenda,numeroNotaFiscal,serieNotaFiscal,tipoTransacao,contador}, transaction);

            // Writes one log entry with code "I" under novaRevenda, even when several rows were
            // copied. The key text joins the parts with hyphens, e.g. company 1, new dealership 3,
            // invoice 500, series "1", type "V1", counter 0, Ordem 1 gives "1-3-500-1-V1-0-1"; the
            // same model is given as both log values.
            _funcoesGerais.GravaLogAlteracao(empresa, novaRevenda, "I", "FAT_MOVIMENTO_VEICULO",
                $"{empresa}-{novaRevenda}-{numeroNotaFiscal}-{serieNotaFiscal}-{tipoTransacao}-{contador}-{veiculo.Ordem}", novaNota, novaNota, transaction);
        }

        /// <summary>
        /// Removes every item row of the invoice (the DELETE has no ORDEM condition), after first
        /// reading one row so the log can describe what was there.
        /// </summary>
        public void ExcluirNotaVeiculo(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            // This read must stay before the DELETE; run afterwards it would find nothing to log.
            VeiAlteraRevendaEntradaBaseModel veiculo =
                ObterNotaVeiculo(empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, transaction);

            string sql = @"DELETE FROM FAT_MOVIMENTO_VEICULO 
                                WHERE EMPRESA = :empresa 
                                AND REVENDA = :revenda 
                                AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal 
                                AND SERIE_NOTA_FISCAL = :serieNotaFiscal 
                                AND TIPO_TRANSACAO = :tipoTransacao 
                                AND CONTADOR = :contador";

            DbContext.Execute(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador }, transaction);

            // Code "E" with the original dealership in the key; the model read before deletion is
            // given as both log values, so the entry keeps the removed values.
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "FAT_MOVIMENTO_VEICULO",
                $"{empresa}-{revenda}-{numeroNotaFiscal}-{serieNotaFiscal}-{tipoTransacao}-{contador}-{veiculo.Ordem}", veiculo, veiculo, transaction);
        }

        /// <summary>
        /// Returns the chassis of the vehicle on one item of an invoice, joined through VEI_VEICULO
        /// by company and vehicle code. Parameters bind by name from parametros: Empresa, Revenda,
        /// NumeroNotaFiscal, SerieNotaFiscal, TipoTransacao, Contador, and Ordem when an exact item
        /// is wanted.
        /// </summary>
        public System.String ObterChassi(FatMovimentoVeiculoBaseModel parametros, Boolean pLocalizaPrimerioRegistro = false, IDbTransaction transaction = null)
        {
            // The fragment starts at the column list with no SELECT keyword; each branch below
            // completes it, so it cannot be run as it stands.
            String sql = @"VV.CHASSI 
                            From FAT_MOVIMENTO_VEICULO FMV
                                inner join VEI_VEICULO VV on
                                    (FMV.EMPRESA = VV.EMPRESA
                                        and FMV.VEICULO = VV.VEICULO)
                            Where FMV.EMPRESA = :Empresa
                                and FMV.REVENDA = :Revenda
                                and FMV.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                and FMV.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                and FMV.TIPO_TRANSACAO = :TipoTransacao
                                and FMV.CONTADOR = :Contador";

            // First-record mode: the fragment goes through CNPUtils.MontaSQLTop with the database
            // kind, then is sorted by FMV.ORDEM so the lowest item order comes first. Example:
            // items ORDEM 2 and 5 on the same invoice put ORDEM 2 first.
            if (pLocalizaPrimerioRegistro)
            {
                sql = CNPUtils.MontaSQLTop(sql, DbContext.IsOracle(), false);
                sql += " Order By FMV.ORDEM";
            }
            else
            {
                // Exact-item mode adds the SELECT prefix and an ORDEM condition, so
                // parametros.Ordem must hold the item wanted.
                sql = "Select " + sql + " and FMV.ORDEM = :Ordem";
            }

            return DbContext.ObterScalar<string>(sql, parametros, transaction);
        }
        /// <summary>
        /// Lists every finished (STATUS 'F') invoice item carrying the given vehicle across all
        /// dealerships of the company, since there is no REVENDA filter, newest processing date
        /// first. It takes no transaction argument, so it runs without the caller's transaction.
        /// </summary>
        public List<GetItemSaidaVeiculosModel> GetItemSaidaVeiculos(int empresa, string veiculo)
        {
           var sql = @" select MC.EMPRESA Empresa, 
                       MC.REVENDA Revenda, 
                       MC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                       MC.SERIE_NOTA_FISCAL SerieNotaFiscal, 
                       MC.TIPO_TRANSACAO TipoTransacao,
                       MC.DTA_ENTRADA_SAIDA DtaEntradaSaida, 
                       MV.VEICULO Veiculo, 
                       VE.SITUACAO Situacao,
                       VE.REVENDA_ORIGEM 
                  from FAT_MOVIMENTO_VEICULO MV
                 inner join FAT_MOVIMENTO_CAPA MC
                   on (MC.EMPRESA = MV.EMPRESA and
                       MC.REVENDA = MV.REVENDA and
                       MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL and
                       MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL and
                       MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO and
                       MC.CONTADOR = MV.CONTADOR)
                 inner join VEI_VEICULO VE
                   on (VE.EMPRESA = MV.EMPRESA and
                       VE.VEICULO = MV.VEICULO)
                 where MV.EMPRESA = :empresa
                   and MV.VEICULO = :veiculo
                   and MC.STATUS  = 'F'
                 order by MC.DTA_PROCESSAMENTO desc ";

                // One result entry per matching item row; a vehicle sold, returned and sold again
                // gives one entry per invoice, with the latest at index 0.
                return DbContext.ObterLista<GetItemSaidaVeiculosModel>(sql, new {empresa, veiculo});
        }

        /// <summary>
        /// Shared full column list for reads into FatMovimentoVeiculoModel; each alias matches a
        /// model property name, so a new column needs both the column and the alias added here. It
        /// ends at the FROM clause, and callers append their own WHERE. The insert and update below
        /// also write BASE_DESCONTO_IRRF, PCT_IRRF and DESC_CATEGORIA_IRRF, which this list does
        /// not read.
        /// </summary>
        private static string GetSelectString()
        {
            string sql =
                @" SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						CONTADOR Contador,
						TIPO_TRANSACAO TipoTransacao,
						ORDEM Ordem,
						VAL_TOTAL ValTotal,
						VAL_CUSTO ValCusto,
						VEICULO Veiculo,
						CODFISCAL_OPERACAO CodfiscalOperacao,
						VAL_OPCIONAIS ValOpcionais,
						VAL_DESCONTO ValDesconto,
						VAL_FRETE ValFrete,
						VAL_SEGURO ValSeguro,
						VAL_ICMS ValIcms,
						VAL_ICMS_RETIDO ValIcmsRetido,
						VAL_IPI ValIpi,
						VAL_DEVERIA ValDeveria,
						VAL_BASE_PIS_SUBTRIBUTARIA ValBasePisSubtributaria,
						VAL_PIS_SUBTRIBUTARIA ValPisSubtributaria,
						VAL_BASE_ICMS_RETIDO ValBaseIcmsRetido,
						VAL_BASE_COFINS_SUBTRIBUTARIA ValBaseCofinsSubtributaria,
						VAL_COFINS_SUBTRIBUTARIA ValCofinsSubtributaria,
						VAL_BASE_PIS ValBasePis,
						VAL_BASE_COFINS ValBaseCofins,
						VAL_BASE_ICMS ValBaseIcms,
						VAL_PIS ValPis,
						VAL_COFINS ValCofins,
						ALIQUOTA_ICMS AliquotaIcms,
						VAL_BONIFICACAO_VEICULO ValBonificacaoVeiculo,
						VAL_ISENTO ValIsento,
						VAL_OUTROS_ICMS ValOutrosIcms,
						VAL_BASE_IPI ValBaseIpi,
						SITUACAO_ANTERIOR SituacaoAnterior,
						REVENDA_ORIGEM_ANTERIOR RevendaOrigemAnterior,
						VAL_ENCARGOS_FINANCEIROS ValEncargosFinanceiros,
						BC_OPER_PROPRIA BcOperPropria,
						PLANO_CAPITALIZACAO PlanoCapitalizacao,
						VAL_ICMS_FRETE_SEGURO ValIcmsFreteSeguro,
						BASE_ICMS_AUX_OUTROS BaseIcmsAuxOutros,
						VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros,
						ALIQ_ICMS_AUX_OUTROS AliqIcmsAuxOutros,
						VAL_ISS_RETIDO ValIssRetido,
						ALIQUOTA_ISSQN AliquotaIssqn,
						VAL_DESP_ADUANEIRA ValDespAduaneira,
						VAL_SERVICO_COMANDER ValServicoComander,
						IMPOSTO_IMPORTACAO ImpostoImportacao,
						BASE_ICMS_FSEE BaseIcmsFsee,
						VAL_ISENTO_FSEE ValIsentoFsee,
						VAL_OUTROS_FSEE ValOutrosFsee,
						VAL_ICMS_FRETE_PF ValIcmsFretePf,
						CODTRIBUTACAO_VEICULO CodtributacaoVeiculo,
						ICMS_DESONERADO IcmsDesonerado,
						VAL_BASE_MAJORACAO_COFINS ValBaseMajoracaoCofins,
						VAL_MAJORACAO_COFINS ValMajoracaoCofins,
						VAL_AFRMM ValAfrmm,
						VAL_ICMS_PARTIL_UF_REM ValIcmsPartilUfRem,
						VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUfDest,
						VAL_ICMS_COMB_POBREZA ValIcmsCombPobreza,
						ALIQ_ICMS_UF_DESTINO AliqIcmsUfDestino,
						ALIQ_ICMS_UF_ENVOLVI AliqIcmsUfEnvolvi,
						ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre,
						VAL_BCICMS_UF_DEST ValBcicmsUfDest,
						VAL_BASE_PCC ValBasePcc,
						VAL_CSLL ValCsll,
						VAL_DESCONTO_IRRF ValDescontoIrrf,
						ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
						ID_REQUISICAO_VENDA IdRequisicaoVenda,
						PENDENTE_ICA PendenteIca,
						VAL_BC_FCP ValBcFcp,
						VAL_BCFCP_ST ValBcfcpSt,
						ALIQ_FCP_ST AliqFcpSt,
						VAL_FCP_ST ValFcpSt,
						BASE_PIS_FRETE_PF BasePisFretePf,
						VAL_PIS_FRETE_PF ValPisFretePf,
						BASE_COFINS_FRETE_PF BaseCofinsFretePf,
						VAL_COFINS_FRETE_PF ValCofinsFretePf,
						VAL_ICMS_DIFERIDO ValIcmsDiferido,
						DIFERENCA_ICMS_REDUZIDO DiferencaIcmsReduzido,
						PCT_PIS PctPis,
						PCT_COFINS PctCofins,
						ALIQ_ICMS_RETIDO AliqIcmsRetido,
						COD_BENEF_FISCAL CodBenefFiscal,
						BASE_ICMS_RET_ULT_COMPRA BaseIcmsRetUltCompra,
						VAL_ICMS_RET_ULT_COMPRA ValIcmsRetUltCompra,
						ALIQ_ICMS_RET_ULT_COMPRA AliqIcmsRetUltCompra,
						BASE_ICMS_ULT_COMPRA BaseIcmsUltCompra,
						VAL_ICMS_ULT_COMPRA ValIcmsUltCompra,
						ALIQ_ICMS_ULT_COMPRA AliqIcmsUltCompra,
						ALIQUOTA_DIFERENCA_ICMS AliquotaDiferencaIcms,
						BASE_ICMSRET_ARECOLHER BaseIcmsretArecolher,
						ALIQ_ICMSRET_ARECOLHER AliqIcmsretArecolher,
						VALOR_ICMSRET_ARECOLHER ValorIcmsretArecolher,
						TEM_ICMSRET_ARECOLHER TemIcmsretArecolher,
						VAL_BASE_PIS_SEM_ICMS ValBasePisSemIcms,
						VAL_PIS_SEM_ICMS ValPisSemIcms,
						VAL_BASE_COFINS_SEM_ICMS ValBaseCofinsSemIcms,
						VAL_COFINS_SEM_ICMS ValCofinsSemIcms,
						PCT_FCP_DIFERIDO PctFcpDiferido,
						VAL_FCP_DIFERIDO ValFcpDiferido,
						VAL_FCP_EFETIVO ValFcpEfetivo,
						COD_MOT_REST_COMPL_TAB57 CodMotRestComplTab57,
						BASE_ICMS_RETIDO_FRETE_PF BaseIcmsRetidoFretePf,
						VAL_ICMS_RETIDO_FRETE_PF ValIcmsRetidoFretePf,
						COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,
						ALIQ_FCP_OUTROS AliqFcpOutros,
						VAL_BC_FCP_OUTROS ValBcFcpOutros,
						VAL_FCP_OUTROS ValFcpOutros,
						VAL_BCFCP_ST_ARECOLHER ValBcfcpStArecolher,
						VAL_FCP_ST_ARECOLHER ValFcpStArecolher,
						XPROD_XML XprodXml
					FROM Fat_movimento_veiculo";

            return sql;
        }

        /// <summary>
        /// Returns all item rows of one invoice, in no stated order. numeroNota is nullable; with
        /// null, the SQL comparison NUMERO_NOTA_FISCAL = NULL is never true, so the list comes back
        /// with no rows.
        /// </summary>
        public List<FatMovimentoVeiculoModel> ObterFatMovimentoVeiculoPelaNota(int empresa, int revenda, long? numeroNota, string serieNota, int contador, string tipoTransacao, IDbTransaction transaction = null)
        {
            string sql = GetSelectString() + @" WHERE EMPRESA = :empresa 
                                                       AND REVENDA = :revenda 
                                                       AND NUMERO_NOTA_FISCAL = :numeroNota 
                                                       AND SERIE_NOTA_FISCAL = :serieNota 
                                                       AND CONTADOR = :contador 
                                                       AND TIPO_TRANSACAO = :tipoTransacao ";

            return DbContext.ObterLista<FatMovimentoVeiculoModel>(sql, new
                { empresa, revenda, numeroNota, serieNota, contador, tipoTransacao }, transaction);
        }

        

        /// <summary>
        /// Finds the latest item of a vehicle in the current dealership that matches, by chassis,
        /// the vehicle on an invoice being imported from another company or dealership. The request
        /// supplies Empresa and Revenda for the current side, and EmpresaNota, RevendaNota,
        /// NumeroNotaFiscal, SerieNotaFiscal, Contador, TipoTransacao and Ordem to pick the
        /// imported item.
        /// </summary>
        public DetalhesVeiculoImportadoResult BuscarDetalhesUltimaTransacaoVeiculo(ImportaVeiculoRequest request)
        {
            // The subquery takes the imported item (MV1), finds vehicles with the same chassis in
            // the current company (V2), and for MV3's vehicle returns the highest OPERACAO among
            // its finished invoices in the current dealership, of any transaction type. The outer
            // query then keeps MV3 only if its own header has that OPERACAO and a type of TIPO 'S'
            // with SUBTIPO_TRANSACAO 'S'. Example: vehicle 10 with finished operations 5 and 9
            // returns the item of operation 9 only if that invoice is of such a type; otherwise no
            // row matches.
            const string sql = @" SELECT MV3.VEICULO Veiculo, MV3.VAL_OPCIONAIS ValOpcionais
                            FROM FAT_MOVIMENTO_VEICULO MV3   --ULTIMA NOTA DO VEICULO NA REVENDA ATUAL
                            INNER JOIN FAT_MOVIMENTO_CAPA MC1 ON   --CAPA DA ULTIMA NOTA DO VEICULO NA REVENDA ATUAL
                                 MC1.EMPRESA = MV3.EMPRESA AND
                                 MC1.REVENDA = MV3.REVENDA AND
                                 MC1.NUMERO_NOTA_FISCAL = MV3.NUMERO_NOTA_FISCAL AND
                                 MC1.SERIE_NOTA_FISCAL = MV3.SERIE_NOTA_FISCAL AND
                                 MC1.TIPO_TRANSACAO = MV3.TIPO_TRANSACAO AND
                                 MC1.CONTADOR = MV3.CONTADOR
                            INNER JOIN FAT_TIPO_TRANSACAO TT ON
                                 TT.TIPO_TRANSACAO = MC1.TIPO_TRANSACAO
                            WHERE MC1.EMPRESA = :Empresa     --EMPRESA ATUAL
                              AND MC1.REVENDA = :Revenda     -- REVENDA ATUAL
                              AND TT.TIPO = 'S'  --O TIPO DEVE SER SAÍDA E O SUBTIPO TERCEIROS ('S' E 'S')
                              AND TT.SUBTIPO_TRANSACAO = 'S'
                              AND MC1.OPERACAO =
                                          (SELECT MAX(MC.OPERACAO)
                                           FROM FAT_MOVIMENTO_VEICULO MV1 --NOTA DE TERCEIROS
                                           INNER JOIN VEI_VEICULO V1 ON        --VEÍCULO DA NOTA DE TERCEIROS
                                                V1.EMPRESA = MV1.EMPRESA AND
                                                V1.VEICULO = MV1.VEICULO
                                           INNER JOIN VEI_VEICULO V2 ON         --VEÍCULOS COM O MESMO CHASSI NA EMPRESA ATUAL
                                                V2.EMPRESA = :Empresa  AND        --EMPRESA ATUAL
                                                V2.CHASSI = V1.CHASSI
                                           INNER JOIN FAT_MOVIMENTO_VEICULO MV2 ON --ULTIMA NOTA DO VEICULO NA REVENDA ATUAL
                                                MV2.EMPRESA = :Empresa  AND       --EMPRESA ATUAL
                                                MV2.REVENDA = :Revenda  AND       --REVENDA ATUAL
                                                MV2.VEICULO = V2.VEICULO
                                           INNER JOIN FAT_MOVIMENTO_CAPA MC ON   --CAPA DA ULTIMA NOTA DO VEICULO NA REVENDA ATUAL
                                                MC.EMPRESA = MV2.EMPRESA AND
                                                MC.REVENDA = MV2.REVENDA AND
                                                MC.NUMERO_NOTA_FISCAL = MV2.NUMERO_NOTA_FISCAL AND
                                                MC.SERIE_NOTA_FISCAL = MV2.SERIE_NOTA_FISCAL AND
                                                MC.TIPO_TRANSACAO = MV2.TIPO_TRANSACAO AND
                                                MC.CONTADOR = MV2.CONTADOR
                                           INNER JOIN FAT_TIPO_TRANSACAO TT ON
                                                TT.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                                           WHERE V2.VEICULO = MV3.VEICULO
                                             AND MC.STATUS = 'F'
                                             AND MV1.EMPRESA = :EmpresaNota   --DADOS DA NOTA Q ESTOU IMPORTANDO
                                             AND MV1.REVENDA = :RevendaNota
                                             AND MV1.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                             AND MV1.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                             AND MV1.CONTADOR = :Contador
                                             AND MV1.TIPO_TRANSACAO = :TipoTransacao
                                             AND MV1.ORDEM = :Ordem )";

            // No transaction is passed, so this read runs outside any transaction the caller has
            // open.
            return DbContext.Obter<DetalhesVeiculoImportadoResult>(sql, request);
        }
        /// <summary>
        /// Reads VAL_OPCIONAIS of one item, keyed by all seven key parts including ORDEM. The
        /// nullable result type lets a NULL column come back as null; there is no transaction
        /// argument.
        /// </summary>
        public decimal? RetornaValOpcionaisNotaFiscal(int empresa, int revenda, long numeroNotaFiscal , string serieNotaFiscal , int contador , string tipoTransacao, int ordem )
        {
            var sql = @" select VAL_OPCIONAIS
                    from FAT_MOVIMENTO_VEICULO
                   where EMPRESA            = :empresa
                     and REVENDA            = :revenda
                     and NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                     and SERIE_NOTA_FISCAL  = :serieNotaFiscal
                     and CONTADOR           = :contador
                     and TIPO_TRANSACAO     = :tipoTransacao
                     and ORDEM              = :ordem";

            return DbContext.ObterScalar<decimal?>(sql, new {empresa, revenda, numeroNotaFiscal, serieNotaFiscal, contador, tipoTransacao, ordem});
        }
        /// <summary>
        /// The filter has no ORDEM condition and no ORDER BY, so on an invoice with several vehicle
        /// items all of them match and the returned text comes from whichever row the database
        /// yields first.
        /// </summary>
        public string BuscarXprodXmlVeiculo(int empresa, int revenda, long nota, string serie, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            var sql = @"SELECT XPROD_XML 
                 FROM FAT_MOVIMENTO_VEICULO 
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND NUMERO_NOTA_FISCAL = :nota
                   AND SERIE_NOTA_FISCAL = :serie
                   AND TIPO_TRANSACAO = :tipoTransacao
                   AND CONTADOR = :contador";

            
            // Uses DbContext.ExecuteScalar, unlike the other scalar reads here, which use
            // ObterScalar.
            return DbContext.ExecuteScalar<string>(sql, new {empresa, revenda, nota, serie, tipoTransacao, contador}, transaction);
        }
        /// <summary>
        /// Reads the freight, insurance, withheld ICMS, IPI, substitution PIS/COFINS values and
        /// their bases, plus BC_OPER_PROPRIA, for one item. The argument named sequencia is bound
        /// to ORDEM.
        /// </summary>
        public BuscaValoresVeiculoModel BuscarValoresVeiculo(int empresa,
            int revenda,
            long numeroNotaFiscal,
            string serieNotaFiscal,
            string tipoTransacao, 
            int contador, 
            int sequencia, 
            IDbTransaction transaction = null)
        {
            // Columns are not aliased, so filling BuscaValoresVeiculoModel relies on how the
            // DbContext maps raw column names onto its properties.
            var sql = @"SELECT VAL_FRETE, 
                        VAL_SEGURO, 
                        VAL_ICMS_RETIDO, 
                        VAL_IPI, 
                        VAL_PIS_SUBTRIBUTARIA,
                        VAL_COFINS_SUBTRIBUTARIA,
                        VAL_BASE_PIS_SUBTRIBUTARIA,
                        VAL_BASE_COFINS_SUBTRIBUTARIA,
                        VAL_BASE_IPI,
                        VAL_BASE_ICMS_RETIDO,
                        BC_OPER_PROPRIA 
                 FROM FAT_MOVIMENTO_VEICULO 
                 WHERE EMPRESA = :empresa 
                   AND REVENDA = :revenda 
                   AND TIPO_TRANSACAO = :tipoTransacao 
                   AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal 
                   AND SERIE_NOTA_FISCAL = :serieNotaFiscal 
                   AND CONTADOR = :contador 
                   AND ORDEM = :sequencia";

            return DbContext.Obter<BuscaValoresVeiculoModel>(sql,
                new {empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, sequencia},
                transaction);
        }

        /// <summary>
        /// Inserts one item row from registro; every :Name parameter binds to the
        /// FatMovimentoVeiculoModel property of the same name, so a column added here needs a
        /// matching property.
        /// </summary>
        public string CriaRegistroFatMovimentoVeiculo(FatMovimentoVeiculoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO FAT_MOVIMENTO_VEICULO (
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					CONTADOR,
					TIPO_TRANSACAO,
					ORDEM,
					VAL_TOTAL,
					VAL_CUSTO,
					VEICULO,
					CODFISCAL_OPERACAO,
					VAL_OPCIONAIS,
					VAL_DESCONTO,
					VAL_FRETE,
					VAL_SEGURO,
					VAL_ICMS,
					VAL_ICMS_RETIDO,
					VAL_IPI,
					VAL_DEVERIA,
					VAL_BASE_PIS_SUBTRIBUTARIA,
					VAL_PIS_SUBTRIBUTARIA,
					VAL_BASE_ICMS_RETIDO,
					VAL_BASE_COFINS_SUBTRIBUTARIA,
					VAL_COFINS_SUBTRIBUTARIA,
					VAL_BASE_PIS,
					VAL_BASE_COFINS,
					VAL_BASE_ICMS,
					VAL_PIS,
					VAL_COFINS,
					ALIQUOTA_ICMS,
					VAL_BONIFICACAO_VEICULO,
					VAL_ISENTO,
					VAL_OUTROS_ICMS,
					VAL_BASE_IPI,
					SITUACAO_ANTERIOR,
					REVENDA_ORIGEM_ANTERIOR,
					VAL_ENCARGOS_FINANCEIROS,
					BC_OPER_PROPRIA,
					PLANO_CAPITALIZACAO,
					VAL_ICMS_FRETE_SEGURO,
					BASE_ICMS_AUX_OUTROS,
					VALOR_ICMS_AUX_OUTROS,
					ALIQ_ICMS_AUX_OUTROS,
					VAL_ISS_RETIDO,
					ALIQUOTA_ISSQN,
					VAL_DESP_ADUANEIRA,
					VAL_SERVICO_COMANDER,
					IMPOSTO_IMPORTACAO,
					BASE_ICMS_FSEE,
					VAL_ISENTO_FSEE,
					VAL_OUTROS_FSEE,
					VAL_ICMS_FRETE_PF,
					CODTRIBUTACAO_VEICULO,
					ICMS_DESONERADO,
					VAL_BASE_MAJORACAO_COFINS,
					VAL_MAJORACAO_COFINS,
					VAL_AFRMM,
					VAL_ICMS_PARTIL_UF_REM,
					VAL_ICMS_PARTIL_UF_DEST,
					VAL_ICMS_COMB_POBREZA,
					ALIQ_ICMS_UF_DESTINO,
					ALIQ_ICMS_UF_ENVOLVI,
					ALIQ_ICMS_COMB_POBRE,
					VAL_BCICMS_UF_DEST,
					VAL_BASE_PCC,
					VAL_CSLL,
					VAL_DESCONTO_IRRF,
					ORDEM_COMPRA_CLIENTE,
					ID_REQUISICAO_VENDA,
					PENDENTE_ICA,
					VAL_BC_FCP,
					VAL_BCFCP_ST,
					ALIQ_FCP_ST,
					VAL_FCP_ST,
					BASE_PIS_FRETE_PF,
					VAL_PIS_FRETE_PF,
					BASE_COFINS_FRETE_PF,
					VAL_COFINS_FRETE_PF,
					VAL_ICMS_DIFERIDO,
					DIFERENCA_ICMS_REDUZIDO,
					PCT_PIS,
					PCT_COFINS,
					ALIQ_ICMS_RETIDO,
					COD_BENEF_FISCAL,
					BASE_ICMS_RET_ULT_COMPRA,
					VAL_ICMS_RET_ULT_COMPRA,
					ALIQ_ICMS_RET_ULT_COMPRA,
					BASE_ICMS_ULT_COMPRA,
					VAL_ICMS_ULT_COMPRA,
					ALIQ_ICMS_ULT_COMPRA,
					ALIQUOTA_DIFERENCA_ICMS,
					BASE_ICMSRET_ARECOLHER,
					ALIQ_ICMSRET_ARECOLHER,
					VALOR_ICMSRET_ARECOLHER,
					TEM_ICMSRET_ARECOLHER,
					VAL_BASE_PIS_SEM_ICMS,
					VAL_PIS_SEM_ICMS,
					VAL_BASE_COFINS_SEM_ICMS,
					VAL_COFINS_SEM_ICMS,
					PCT_FCP_DIFERIDO,
					VAL_FCP_DIFERIDO,
					VAL_FCP_EFETIVO,
					COD_MOT_REST_COMPL_TAB57,
					BASE_ICMS_RETIDO_FRETE_PF,
					VAL_ICMS_RETIDO_FRETE_PF,
					COD_ITEM_PEDIDO_COMPRA,
					ALIQ_FCP_OUTROS,
					VAL_BC_FCP_OUTROS,
					VAL_FCP_OUTROS,
					VAL_BCFCP_ST_ARECOLHER,
					VAL_FCP_ST_ARECOLHER,
					XPROD_XML,
					BASE_DESCONTO_IRRF,
					PCT_IRRF,
					DESC_CATEGORIA_IRRF)
					VALUES (
					:Empresa,
					:Revenda,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:Contador,
					:TipoTransacao,
					:Ordem,
					:ValTotal,
					:ValCusto,
					:Veiculo,
					:CodfiscalOperacao,
					:ValOpcionais,
					:ValDesconto,
					:ValFrete,
					:ValSeguro,
					:ValIcms,
					:ValIcmsRetido,
					:ValIpi,
					:ValDeveria,
					:ValBasePisSubtributaria,
					:ValPisSubtributaria,
					:ValBaseIcmsRetido,
					:ValBaseCofinsSubtributaria,
					:ValCofinsSubtributaria,
					:ValBasePis,
					:ValBaseCofins,
					:ValBaseIcms,
					:ValPis,
					:ValCofins,
					:AliquotaIcms,
					:ValBonificacaoVeiculo,
					:ValIsento,
					:ValOutrosIcms,
					:ValBaseIpi,
					:SituacaoAnterior,
					:RevendaOrigemAnterior,
					:ValEncargosFinanceiros,
					:BcOperPropria,
					:PlanoCapitalizacao,
					:ValIcmsFreteSeguro,
					:BaseIcmsAuxOutros,
					:ValorIcmsAuxOutros,
					:AliqIcmsAuxOutros,
					:ValIssRetido,
					:AliquotaIssqn,
					:ValDespAduaneira,
					:ValServicoComander,
					:ImpostoImportacao,
					:BaseIcmsFsee,
					:ValIsentoFsee,
					:ValOutrosFsee,
					:ValIcmsFretePf,
					:CodtributacaoVeiculo,
					:IcmsDesonerado,
					:ValBaseMajoracaoCofins,
					:ValMajoracaoCofins,
					:ValAfrmm,
					:ValIcmsPartilUfRem,
					:ValIcmsPartilUfDest,
					:ValIcmsCombPobreza,
					:AliqIcmsUfDestino,
					:AliqIcmsUfEnvolvi,
					:AliqIcmsCombPobre,
					:ValBcicmsUfDest,
					:ValBasePcc,
					:ValCsll,
					:ValDescontoIrrf,
					:OrdemCompraCliente,
					:IdRequisicaoVenda,
					:PendenteIca,
					:ValBcFcp,
					:ValBcfcpSt,
					:AliqFcpSt,
					:ValFcpSt,
					:BasePisFretePf,
					:ValPisFretePf,
					:BaseCofinsFretePf,
					:ValCofinsFretePf,
					:ValIcmsDiferido,
					:DiferencaIcmsReduzido,
					:PctPis,
					:PctCofins,
					:AliqIcmsRetido,
					:CodBenefFiscal,
					:BaseIcmsRetUltCompra,
					:ValIcmsRetUltCompra,
					:AliqIcmsRetUltCompra,
					:BaseIcmsUltCompra,
					:ValIcmsUltCompra,
					:AliqIcmsUltCompra,
					:AliquotaDiferencaIcms,
					:BaseIcmsretArecolher,
					:AliqIcmsretArecolher,
					:ValorIcmsretArecolher,
					:TemIcmsretArecolher,
					:ValBasePisSemIcms,
					:ValPisSemIcms,
					:ValBaseCofinsSemIcms,
					:ValCofinsSemIcms,
					:PctFcpDiferido,
					:ValFcpDiferido,
					:ValFcpEfetivo,
					:CodMotRestComplTab57,
					:BaseIcmsRetidoFretePf,
					:ValIcmsRetidoFretePf,
					:CodItemPedidoCompra,
					:AliqFcpOutros,
					:ValBcFcpOutros,
					:ValFcpOutros,
					:ValBcfcpStArecolher,
					:ValFcpStArecolher,
					:XprodXml,
					:BaseDescontoIrrf,
					:PctIrrf,
					:DescCategoriaIrrf)";

            // The result is a Portuguese status text, not a count: any positive affected-row count
            // gives the success text, zero gives the "nothing written" text. Database errors are
            // not caught here.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Rewrites every column of one item, the key columns included, so an item can be moved to
        /// another invoice or ORDEM. registro supplies the new values and identificadorRegistro the
        /// row to find.
        /// </summary>
        public string AlteraRegistroFatMovimentoVeiculo(FatMovimentoVeiculoModel registro, FatMovimentoVeiculoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The WHERE clause uses the Original* parameters, which FatMovimentoVeiculoUpdateModel
            // is expected to expose from identificadorRegistro, while the SET clause uses the
            // plain names from registro; mixing them up would update the wrong row or none.
            string sql = @"UPDATE FAT_MOVIMENTO_VEICULO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						CONTADOR = :Contador,
						TIPO_TRANSACAO = :TipoTransacao,
						ORDEM = :Ordem,
						VAL_TOTAL = :ValTotal,
						VAL_CUSTO = :ValCusto,
						VEICULO = :Veiculo,
						CODFISCAL_OPERACAO = :CodfiscalOperacao,
						VAL_OPCIONAIS = :ValOpcionais,
						VAL_DESCONTO = :ValDesconto,
						VAL_FRETE = :ValFrete,
						VAL_SEGURO = :ValSeguro,
						VAL_ICMS = :ValIcms,
						VAL_ICMS_RETIDO = :ValIcmsRetido,
						VAL_IPI = :ValIpi,
						VAL_DEVERIA = :ValDeveria,
						VAL_BASE_PIS_SUBTRIBUTARIA = :ValBasePisSubtributaria,
						VAL_PIS_SUBTRIBUTARIA = :ValPisSubtributaria,
						VAL_BASE_ICMS_RETIDO = :ValBaseIcmsRetido,
						VAL_BASE_COFINS_SUBTRIBUTARIA = :ValBaseCofinsSubtributaria,
						VAL_COFINS_SUBTRIBUTARIA = :ValCofinsSubtributaria,
						VAL_BASE_PIS = :ValBasePis,
						VAL_BASE_COFINS = :ValBaseCofins,
						VAL_BASE_ICMS = :ValBaseIcms,
						VAL_PIS = :ValPis,
						VAL_COFINS = :ValCofins,
						ALIQUOTA_ICMS = :AliquotaIcms,
						VAL_BONIFICACAO_VEICULO = :ValBonificacaoVeiculo,
						VAL_ISENTO = :ValIsento,
						VAL_OUTROS_ICMS = :ValOutrosIcms,
						VAL_BASE_IPI = :ValBaseIpi,
						SITUACAO_ANTERIOR = :SituacaoAnterior,
						REVENDA_ORIGEM_ANTERIOR = :RevendaOrigemAnterior,
						VAL_ENCARGOS_FINANCEIROS = :ValEncargosFinanceiros,
						BC_OPER_PROPRIA = :BcOperPropria,
						PLANO_CAPITALIZACAO = :PlanoCapitalizacao,
						VAL_ICMS_FRETE_SEGURO = :ValIcmsFreteSeguro,
						BASE_ICMS_AUX_OUTROS = :BaseIcmsAuxOutros,
						VALOR_ICMS_AUX_OUTROS = :ValorIcmsAuxOutros,
						ALIQ_ICMS_AUX_OUTROS = :AliqIcmsAuxOutros,
						VAL_ISS_RETIDO = :ValIssRetido,
						ALIQUOTA_ISSQN = :AliquotaIssqn,
						VAL_DESP_ADUANEIRA = :ValDespAduaneira,
						VAL_SERVICO_COMANDER = :ValServicoComander,
						IMPOSTO_IMPORTACAO = :ImpostoImportacao,
						BASE_ICMS_FSEE = :BaseIcmsFsee,
						VAL_ISENTO_FSEE = :ValIsentoFsee,
						VAL_OUTROS_FSEE = :ValOutrosFsee,
						VAL_ICMS_FRETE_PF = :ValIcmsFretePf,
						CODTRIBUTACAO_VEICULO = :CodtributacaoVeiculo,
						ICMS_DESONERADO = :IcmsDesonerado,
						VAL_BASE_MAJORACAO_COFINS = :ValBaseMajoracaoCofins,
						VAL_MAJORACAO_COFINS = :ValMajoracaoCofins,
						VAL_AFRMM = :ValAfrmm,
						VAL_ICMS_PARTIL_UF_REM = :ValIcmsPartilUfRem,
						VAL_ICMS_PARTIL_UF_DEST = :ValIcmsPartilUfDest,
						VAL_ICMS_COMB_POBREZA = :ValIcmsCombPobreza,
						ALIQ_ICMS_UF_DESTINO = :AliqIcmsUfDestino,
						ALIQ_ICMS_UF_ENVOLVI = :AliqIcmsUfEnvolvi,
						ALIQ_ICMS_COMB_POBRE = :AliqIcmsCombPobre,
						VAL_BCICMS_UF_DEST = :ValBcicmsUfDest,
						VAL_BASE_PCC = :ValBasePcc,
						VAL_CSLL = :ValCsll,
						VAL_DESCONTO_IRRF = :ValDescontoIrrf,
						ORDEM_COMPRA_CLIENTE = :OrdemCompraCliente,
						ID_REQUISICAO_VENDA = :IdRequisicaoVenda,
						PENDENTE_ICA = :PendenteIca,
						VAL_BC_FCP = :ValBcFcp,
						VAL_BCFCP_ST = :ValBcfcpSt,
						ALIQ_FCP_ST = :AliqFcpSt,
						VAL_FCP_ST = :ValFcpSt,
						BASE_PIS_FRETE_PF = :BasePisFretePf,
						VAL_PIS_FRETE_PF = :ValPisFretePf,
						BASE_COFINS_FRETE_PF = :BaseCofinsFretePf,
						VAL_COFINS_FRETE_PF = :ValCofinsFretePf,
						VAL_ICMS_DIFERIDO = :ValIcmsDiferido,
						DIFERENCA_ICMS_REDUZIDO = :DiferencaIcmsReduzido,
						PCT_PIS = :PctPis,
						PCT_COFINS = :PctCofins,
						ALIQ_ICMS_RETIDO = :AliqIcmsRetido,
						COD_BENEF_FISCAL = :CodBenefFiscal,
						BASE_ICMS_RET_ULT_COMPRA = :BaseIcmsRetUltCompra,
						VAL_ICMS_RET_ULT_COMPRA = :ValIcmsRetUltCompra,
						ALIQ_ICMS_RET_ULT_COMPRA = :AliqIcmsRetUltCompra,
						BASE_ICMS_ULT_COMPRA = :BaseIcmsUltCompra,
						VAL_ICMS_ULT_COMPRA = :ValIcmsUltCompra,
						ALIQ_ICMS_ULT_COMPRA = :AliqIcmsUltCompra,
						ALIQUOTA_DIFERENCA_ICMS = :AliquotaDiferencaIcms,
						BASE_ICMSRET_ARECOLHER = :BaseIcmsretArecolher,
						ALIQ_ICMSRET_ARECOLHER = :AliqIcmsretArecolher,
						VALOR_ICMSRET_ARECOLHER = :ValorIcmsretArecolher,
						TEM_ICMSRET_ARECOLHER = :TemIcmsretArecolher,
						VAL_BASE_PIS_SEM_ICMS = :ValBasePisSemIcms,
						VAL_PIS_SEM_ICMS = :ValPisSemIcms,
						VAL_BASE_COFINS_SEM_ICMS = :ValBaseCofinsSemIcms,
						VAL_COFINS_SEM_ICMS = :ValCofinsSemIcms,
						PCT_FCP_DIFERIDO = :PctFcpDiferido,
						VAL_FCP_DIFERIDO = :ValFcpDiferido,
						VAL_FCP_EFETIVO = :ValFcpEfetivo,
						COD_MOT_REST_COMPL_TAB57 = :CodMotRestComplTab57,
						BASE_ICMS_RETIDO_FRETE_PF = :BaseIcmsRetidoFretePf,
						VAL_ICMS_RETIDO_FRETE_PF = :ValIcmsRetidoFretePf,
						COD_ITEM_PEDIDO_COMPRA = :CodItemPedidoCompra,
						ALIQ_FCP_OUTROS = :AliqFcpOutros,
						VAL_BC_FCP_OUTROS = :ValBcFcpOutros,
						VAL_FCP_OUTROS = :ValFcpOutros,
						VAL_BCFCP_ST_ARECOLHER = :ValBcfcpStArecolher,
						VAL_FCP_ST_ARECOLHER = :ValFcpStArecolher,
						XPROD_XML = :XprodXml,
						BASE_DESCONTO_IRRF = :BaseDescontoIrrf,
						PCT_IRRF = :PctIrrf,
						DESC_CATEGORIA_IRRF = :DescCategoriaIrrf
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NUMERO_NOTA_FISCAL = :OriginalNumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :OriginalSerieNotaFiscal
					AND CONTADOR = :OriginalContador
					AND TIPO_TRANSACAO = :OriginalTipoTransacao
					AND ORDEM = :OriginalOrdem";

            try
            {
                // Zero affected rows, for example when the original key no longer exists, is not
                // an error: it returns the "nothing updated" text instead of throwing.
                if (DbContext.Execute(sql, new FatMovimentoVeiculoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception e)

            {
                // Any database error is rethrown as a `BeltaroException` with code 412. The
                // message includes the inner exception's full text, which points at tables in use
                // or foreign key conflicts.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_MOVIMENTO_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), statusCode: 412);
            }
        }
        /// <summary>
        /// Sets VAL_CUSTO on a single item selected by the full key including ORDEM; the
        /// affected-row count is discarded, so a key that matches nothing passes silently.
        /// </summary>
        public void AlteraValCustoMovimentoVeiculo(decimal valCustoContabil, int empresa, int revenda, string tipoTransacao,long numeroNotaFiscal,string serieNotaFiscal,int contador,int ordem , IDbTransaction transaction = null)
        {
            const string sql = @"UPDATE FAT_MOVIMENTO_VEICULO
                 SET VAL_CUSTO = :valCustoContabil
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND TIPO_TRANSACAO = :tipoTransacao
                   AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                   AND SERIE_NOTA_FISCAL = :serieNotaFiscal
                   AND CONTADOR = :contador
                   AND ORDEM = :ordem";
            
            var parametros = new{valCustoContabil, empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contador, ordem};
            DbContext.Execute(sql, parametros, transaction);
        }
        /// <summary>
        /// Returns the ORDEM of the item with the largest positive ICMS on the invoice. Example:
        /// items ORDEM 1 (ICMS 0), 2 (150.00) and 3 (300.00) sort as 3 then 2, with ORDEM 1
        /// excluded by the &gt; 0.00 filter; 3 comes first. If no item has ICMS above zero, no row
        /// matches. numeroNotaFiscal is a double here, while most methods in this class use long.
        /// </summary>
        public int? ObterOrdemPorValIcms(
            int empresa, 
            int revenda, 
            string tipoTransacao, 
            double numeroNotaFiscal,
            string serieNotaFiscal, 
            int contador,
            IDbTransaction transaction = null)
        {
            // Items with equal ICMS have no second sort key, so between them the database decides
            // which ORDEM comes first.
            const string sql = @"SELECT ORDEM FROM FAT_MOVIMENTO_VEICULO
                        WHERE EMPRESA = :empresa
                          AND REVENDA = :revenda
                          AND TIPO_TRANSACAO = :tipoTransacao
                          AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                          AND SERIE_NOTA_FISCAL = :serieNotaFiscal
                          AND CONTADOR = :contador
                          AND VAL_ICMS > 0.00
                        ORDER BY VAL_ICMS DESC";

            return DbContext.ObterScalar<int?>(sql,
                new {empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contador},
                transaction);
        }
        
        /// <summary>
        /// Same as the ICMS lookup above, but ranks by VAL_ICMS_RETIDO, returning the item order
        /// with the largest positive withheld ICMS.
        /// </summary>
        public int? ObterOrdemPorValIcmsRetido(
            int empresa,
            int revenda,
            string tipoTransacao,
            double numeroNotaFiscal,
            string serieNotaFiscal,
            int contador,
            IDbTransaction transaction = null)
        {
            const string sql = @"SELECT ORDEM FROM FAT_MOVIMENTO_VEICULO
                        WHERE EMPRESA = :empresa
                          AND REVENDA = :revenda
                          AND TIPO_TRANSACAO = :tipoTransacao
                          AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                          AND SERIE_NOTA_FISCAL = :serieNotaFiscal
                          AND CONTADOR = :contador
                          AND VAL_ICMS_RETIDO > 0.00
                        ORDER BY VAL_ICMS_RETIDO DESC";

            return DbContext.ObterScalar<int?>(sql,
                new { empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contador },
                transaction);
        }
        /// <summary>
        /// Sets VAL_CUSTO by vehicle code instead of ORDEM, so every item row of the invoice
        /// carrying that vehicle receives the same cost.
        /// </summary>
        public void AtualizarValorCustoMovimentoVeiculo(int empresa, int revenda, string tipoTransacao, long numeroNotaFiscal, string serieNotaFiscal, int contador, string veiculo, decimal valCustoContabil, IDbTransaction transaction = null)
        {
            const string sql = @"UPDATE FAT_MOVIMENTO_VEICULO
                    SET VAL_CUSTO = :valCustoContabil
                    WHERE EMPRESA = :empresa
                      AND REVENDA = :revenda
                      AND TIPO_TRANSACAO = :tipoTransacao
                      AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                      AND SERIE_NOTA_FISCAL = :serieNotaFiscal
                      AND CONTADOR = :contador
                      AND VEICULO = :veiculo ";
            

            DbContext.Execute(sql, new { valCustoContabil, empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contador, veiculo}, transaction);

        }

        /// <summary>
        /// Returns the vehicle items of an invoice whose transaction type is marked for storage
        /// (TIPO_ARMAZENAGEM 'S'), with header, salesperson and department data. There is no
        /// CONTADOR filter, so every counter of the same number, series and type is included.
        /// </summary>
        public List<RecuperarDetalhesNotasiscalArmazenagemResult>
            RecuperarDetalhesNotasiscalArmazenagem(int empresa, int revenda, string tipoTransacao, long numeroNotaFiscal,
                string serieNotaFiscal)
        {
            
                // Quantidade is the constant 1 because each row is one vehicle. The warning and
                // billing day counts fall back to 0 when NULL. Salesperson and department are left
                // joins, so items without them still appear; an invoice with two salespeople in
                // FAT_NOTAS_VENDEDOR yields each item twice.
                var sql = @" select FMC.DTA_DOCUMENTO DtaDocumento, 
							 	 FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						 	 	 FMC.SERIE_NOTA_FISCAL SerieNotaFiscal, 
								 FMI.VAL_TOTAL ValTotal,
						 		 1 Quantidade,
								 FMI.VEICULO ItemEstoquePub,
								 FMI.ORDEM Ordem,
								 FMC.CLIENTE Cliente,
								 coalesce(FTT.DIASAVISO_ARMAZENAGEM,0 ) DiasAvisaArmazenagem ,
								 coalesce(FTT.DIASFAT_ARMAZENAGEM,0) DiasfatArmazenagem,
								 Fmc.TIPO_TRANSACAO TipoTransacao,
								 FMC.CONTATO Contato,
								 FNV.VENDEDOR Vendedor,
								 FMC.USUARIO Usuario,
								 DEP.IDENTIFICACAO Identificacao 
                          from FAT_MOVIMENTO_VEICULO FMI 
                          inner join FAT_MOVIMENTO_CAPA FMC on (FMI.EMPRESA = FMC.EMPRESA 
                                                           and  FMI.REVENDA = FMC.REVENDA 
                                                           and  FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL 
                                                           and  FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL 
                                                           and  FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                                                           and  FMI.CONTADOR = FMC.CONTADOR) 
                          left outer join FAT_NOTAS_VENDEDOR FNV 
                           on (FNV.EMPRESA = FMC.EMPRESA and 
                               FNV.REVENDA = FMC.REVENDA and 
                               FNV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL and 
                               FNV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL and 
                               FNV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO and 
                               FNV.CONTADOR = FMC.CONTADOR)
                          LEFT outer join GER_DEPARTAMENTO DEP ON (DEP.EMPRESA = FMC.EMPRESA AND DEP.REVENDA = FMC.REVENDA 
                           AND DEP.DEPARTAMENTO = FMC.DEPARTAMENTO)                   
                          INNER JOIN FAT_TIPO_TRANSACAO FTT 
                             ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) 
                           where FMC.EMPRESA            =  :empresa
                             and FMC.REVENDA            =  :revenda
                             AND FMC.TIPO_TRANSACAO = :tipoTransacao
                             AND FMC.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                             AND FMC.SERIE_NOTA_FISCAL = :serieNotaFiscal
                             and FTT.TIPO_ARMAZENAGEM = 'S' ";
                // No transaction is passed, so this read does not see uncommitted changes made in
                // a caller's transaction.
                return DbContext
                    .ObterLista<RecuperarDetalhesNotasiscalArmazenagemResult>(sql,
                        new {empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal});
            
        }

        /// <summary>
        /// Overwrites PIS, COFINS and their bases for one item chosen by the full key including
        /// ORDEM, with all values taken by name from the model. It takes no transaction argument
        /// and discards the affected-row count.
        /// </summary>
        public void AtualizaImpostoVeiculo(AtualizaImpostoVeiculoModel model)
        {
            var sql = @"update FAT_MOVIMENTO_VEICULO 
                           set VAL_PIS = :ValPis,
                               VAL_COFINS = :ValCofins,
                               VAL_BASE_PIS = :ValBasePis,
                               VAL_BASE_COFINS = :ValBaseCofins
                           where EMPRESA = :Empresa
                           AND   REVENDA = :Revenda
                           AND   TIPO_TRANSACAO = :TipoTransacao
                           AND   NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                           AND   SERIE_NOTA_FISCAL = :SerieNotaFiscal
                           AND   CONTADOR = :Contador
                           AND   ORDEM = :Ordem ";
            
            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Finds the contact on a finished outgoing invoice (TIPO 'S', SUBTIPO_TRANSACAO 'N') of a
        /// vehicle-using transaction type that carries the given chassis in this dealership.
        /// </summary>
        public long ObterContatoViaChassi(int pEmpresa,
            int pRevenda, 
            string pChassi)
        {
            // The inner join to VEI_PROPOSTA keeps an invoice only if its contact also has a
            // proposal in the same company and dealership; several proposals for that contact
            // repeat the row. There is no ORDER BY, so when several invoices match, the returned
            // contact is whichever row the database gives first.
            const string sql = @"
                        select FMC.CONTATO Contato
                          from FAT_MOVIMENTO_VEICULO FMV
                        inner join FAT_MOVIMENTO_CAPA FMC on (FMV.EMPRESA = FMC.EMPRESA and
                                                              FMV.REVENDA = FMC.REVENDA and
                                                              FMV.NUMERO_NOTA_FISCAL =
                                                              FMC.NUMERO_NOTA_FISCAL and
                                                              FMV.SERIE_NOTA_FISCAL =
                                                              FMC.SERIE_NOTA_FISCAL and
                                                              FMV.CONTADOR = FMC.CONTADOR and
                                                              FMV.TIPO_TRANSACAO =
                                                              FMC.TIPO_TRANSACAO)
                        inner join FAT_TIPO_TRANSACAO FTT on (FMV.TIPO_TRANSACAO =
                                                              FTT.TIPO_TRANSACAO)
                        inner join VEI_VEICULO VV on (FMV.EMPRESA = VV.EMPRESA and
                                                      FMV.VEICULO = VV.VEICULO)
                        inner join VEI_PROPOSTA VP on (FMC.EMPRESA = VP.EMPRESA aND
                                                       FMC.REVENDA = VP.REVENDA and
                                                       FMC.CONTATO = VP.CONTATO)
                        inner join FAT_CLIENTE FC on FC.CLIENTE = FMC.CLIENTE
                          left join FAT_PESSOA_FISICA FPF on FPF.CLIENTE = FC.CLIENTE
                          left join FAT_PESSOA_JURIDICA FPJ on FPJ.CLIENTE = FC.CLIENTE
                        where FMV.EMPRESA = :Empresa
                           and FMV.REVENDA = :Revenda
                           and VV.CHASSI = :Chassi
                           and FTT.TIPO = 'S'
                           and FTT.SUBTIPO_TRANSACAO = 'N'
                           and FTT.UTILIZA_VEICULOS = 'S'
                           and FMC.STATUS = 'F'
                        ";
            
            // The result type is a non-nullable long, and the p-prefixed arguments are renamed to
            // Empresa, Revenda and Chassi to match the SQL parameters.
            return DbContext.ObterScalar<long>(sql, new{Empresa = pEmpresa, Revenda = pRevenda, Chassi = pChassi});
        }

        /// <summary>
        /// Lists the finished invoices of new vehicles ('N') in the dealership that have no RENNOTIA_CIG
        /// record yet, filtered by the chosen date kind.
        /// </summary>
        public List<FatMovimentoVeiculoNfVendaCigModel> ObterListaNfVendaCIG(FatMovimentoVeiculoNfVendaCigParametrosModel parametros)
        {
            // With nullable dates this comparison is false when either side is null, so an
            // inverted range such as start on the 10th and end on the 5th throws here, while a
            // missing date falls through to the next check.
            if (parametros.PeriodoDataInicial > parametros.PeriodoDataFinal) throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            // Both period dates must be set before any SQL is built; each missing case raises
            // BeltaroParametrosRequestInvalidos.
            if (!parametros.PeriodoDataInicial.HasValue || !parametros.PeriodoDataFinal.HasValue) throw new BeltaroParametrosRequestInvalidos("Período de Datas inválido.");
            
            // FMC and FTT are left joins, but the WHERE conditions on FMC.STATUS, FMC.EMPRESA and
            // the inner join to CAC_CONTATO all need a header row, so items without a matching
            // header drop out anyway.
            var sql = @"SELECT
									FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
									VV.VEICULO Veiculo,
									VV.MODELO Modelo,
									VV.CHASSI Chassi,
									CC.CLIENTE Cliente,
									CLI.NOME Nome,
									FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
									CLI.FISJUR Fisjur,
									OFI.GRUPO_MANUTENCAO GrupoManutencao,
									FTT.TIPO Tipo,
									FTT.SUBTIPO_TRANSACAO SubtipoTransacao
								FROM
									FAT_MOVIMENTO_VEICULO FMV
								LEFT JOIN FAT_MOVIMENTO_CAPA FMC 
									ON
									FMV.EMPRESA = FMC.EMPRESA
									AND FMV.REVENDA = FMC.REVENDA
									AND FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
									AND FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
									AND FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
									AND FMV.CONTADOR = FMC.CONTADOR
								LEFT JOIN FAT_TIPO_TRANSACAO FTT 
									ON
									FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
								INNER JOIN VEI_VEICULO VV 
									ON VV.EMPRESA = FMV.EMPRESA
									AND VV.VEICULO = FMV.VEICULO";
            // Whenever the date kind is not DataDocumento, these conditions are appended to the ON
            // clause of the VEI_VEICULO join, keeping only the item that is the vehicle's own
            // recorded exit invoice (the NFSAIDA columns). The text must stay right after the
            // VEI_VEICULO join to extend that ON clause.
            if (parametros.PeriodoDataUtilizar != (int)PeriodoDataUtilizar.DataDocumento)
            {
                sql += @"	AND FMV.EMPRESA = VV.EMPRESA
								AND FMV.REVENDA = VV.REVENDA_ORIGEM
								AND FMV.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFSAIDA
								AND FMV.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_FISCAL_NFSAIDA
								AND FMV.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFSAIDA
								AND FMV.CONTADOR = VV.CONTADOR_NFSAIDA";
            }
            // The follow-up sheet (OFI) is joined by chassis alone, so a chassis with several
            // sheets repeats the row. CAC_CONTATO is an inner join, so an invoice whose contact is
            // missing is left out.
            sql += @"	INNER JOIN CAC_CONTATO CC ON
								CC.EMPRESA = FMC.EMPRESA
								AND CC.REVENDA = FMC.REVENDA
								AND CC.CONTATO = FMC.CONTATO
							LEFT JOIN FAT_CLIENTE CLI 
							 ON
								CC.CLIENTE = CLI.CLIENTE
							LEFT JOIN OFI_FICHA_SEGUIMENTO OFI ON
								OFI.CHASSI = VV.CHASSI
							WHERE
								VV.NOVO_USADO = 'N'
								AND NOT EXISTS (
								SELECT
									EMPRESA
								FROM
									RENNOTIA_CIG
								WHERE
									EMPRESA = VV.EMPRESA
									AND VEICULO = VV.VEICULO)
								AND FMC.EMPRESA = :Empresa
								AND FMC.REVENDA = :Revenda
								AND FMC.STATUS = 'F'";
            
            // Each date kind adds its own BETWEEN on a different column; a PeriodoDataUtilizar
            // value matching none of the three adds no date filter, even though both dates were
            // checked above.
            if (parametros.PeriodoDataUtilizar == (int)PeriodoDataUtilizar.DataEntrega)
            {
                sql += $"	AND OFI.DTA_ENTREGA BETWEEN :PeriodoDataInicial AND :PeriodoDataFinal";
            }

            if (parametros.PeriodoDataUtilizar == (int)PeriodoDataUtilizar.DataSaida)
            {
                sql += $"	AND FMC.DTA_ENTRADA_SAIDA BETWEEN :PeriodoDataInicial AND :PeriodoDataFinal";
            }
            
            // Document-date mode also restricts the transaction type to TIPO 'S' with
            // SUBTIPO_TRANSACAO 'T', which the other modes do not.
            if (parametros.PeriodoDataUtilizar == (int)PeriodoDataUtilizar.DataDocumento)
            {
                sql += $"	AND FMC.DTA_DOCUMENTO BETWEEN :PeriodoDataInicial AND :PeriodoDataFinal" +
                       @"
								AND FTT.TIPO = 'S'
								AND FTT.SUBTIPO_TRANSACAO = 'T'";
            }

            sql += @" ORDER BY FMC.NUMERO_NOTA_FISCAL";

            // Parameters bind from the model by name: Empresa, Revenda, PeriodoDataInicial and
            // PeriodoDataFinal.
            return DbContext.ObterLista<FatMovimentoVeiculoNfVendaCigModel>(sql, parametros);
        }

        /// <summary>
        /// Returns the highest OPERACAO among the vehicle's entry invoices (TIPO 'E',
        /// SUBTIPO_TRANSACAO 'N') in this dealership whose status is not 'C'. Example: operations
        /// 12 and 40 sort as 40 then 12, so 40 comes first. The result type is nullable.
        /// </summary>
        public long? ObterOperacaoMovimento(int empresa, int revenda, string veiculo, IDbTransaction transaction = null)
        {
            // The tables are joined by comma list and WHERE conditions; these act as inner joins,
            // so an item without a header or transaction type is not considered.
            const string sql =
                @"SELECT MC.OPERACAO
                               FROM FAT_MOVIMENTO_VEICULO MV, 
                                    FAT_MOVIMENTO_CAPA MC,
                                    FAT_TIPO_TRANSACAO TT 
                              WHERE MV.EMPRESA = MC.EMPRESA 
                                AND MV.REVENDA = MC.REVENDA 
                                AND MV.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL 
                                AND MV.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                                AND MV.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                                AND MV.CONTADOR = MC.CONTADOR 
                                AND MC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO 
                                AND MV.EMPRESA = :empresa
                                AND MV.REVENDA = :revenda
                                AND MV.VEICULO = :veiculo
                                AND MC.STATUS <> 'C'
                                AND TT.TIPO = 'E'
                                AND TT.SUBTIPO_TRANSACAO = 'N'
                           ORDER BY MC.OPERACAO DESC";

            return DbContext.ObterScalar<long?>(sql, new {empresa, revenda, veiculo}, transaction);
                 
        }

        /// <summary>
        /// Lists the RENNOTIA_CIG rows still waiting to be sent (TRANSMITIR = 'S' and no transmission
        /// date), together with their invoice, vehicle, customer and address data.
        /// </summary>
        public List<FatMovimentoVeiculoCigModel> ObterListaFatMovimentoVeiculoCig(int empresa, int revenda)
        {
            // Two branches joined by UNION ALL, so a vehicle matching both appears twice. The
            // first branch keeps subtype 'N' sales whose item is the vehicle's recorded exit
            // invoice and whose follow-up sheet has a sale date; the second keeps subtype 'T' with
            // neither condition. The address pairs follow ENDERECO_MALA: 2 picks the billing
            // street and postal code, anything else the delivery ones. The concatenation SQL comes
            // from CNPUtils.SQLConcatCampos with the database kind, built into the string before
            // it runs. CPF is cast to text for 'F' clients, otherwise CGC is returned.
            var sql = $@"SELECT 
									MC.EMPRESA Empresa,
									MC.REVENDA Revenda,
									MC.NUMERO_CIG NumeroCig,
									MC.NUM_TRANSMISSAO NumTransmissao,
									MC.NUM_PRODUTO_RENNOTIA NumProdutoRennotia,
									MC.COD_UTILIZACAO CodUtilizacao,
									MC.COD_AREA_ATUACAO CodAreaAtuacao,
									MC.COD_RECURSO_1 CodRecurso1,
									MC.COD_RECURSO_2 CodRecurso2,
									MC.COD_RECURSO_3 CodRecurso3,
									MC.GRUPO_MANUTENCAO GrupoManutencao,
									MC.NOME_DECISOR NomeDecisor,
									MC.DDD_TELEFONE DddTelefone,
									MC.TELEFONE Telefone,
									FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
									VV.VEICULO Veiculo,
									VV.MODELO Modelo,
									VV.CHASSI Chassi,
									FMC.CLIENTE Cliente,
									CLI.NOME NomeCliente,
									OFI.DTA_ENTREGA DtaEntrega,
									OFI.DTA_VENDA DtaVenda,
									CLI.FISJUR Fisjur,
									CASE CLI.FISJUR
										WHEN 'F'
											THEN CAST(FPF.CPF AS VARCHAR(14))
										ELSE FPJ.CGC
										END CpfCnpj,
									CASE 
										WHEN ENDERECO_MALA = 2
											THEN {CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "TIPOVIA_COBRANCA", "' '", "LOGRADOURO_COBRANCA")}
										ELSE {CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "TIPOVIA_ENTREGA", "' '", "LOGRADOURO_ENTREGA")}
										END AS Endereco,
									CASE 
										WHEN ENDERECO_MALA = 2
											THEN CEP_COBRANCA
										ELSE CEP_ENTREGA
										END AS Cep
								FROM FAT_MOVIMENTO_VEICULO FMV
								INNER JOIN FAT_MOVIMENTO_CAPA FMC ON FMV.EMPRESA = FMC.EMPRESA
									AND FMV.REVENDA = FMC.REVENDA
									AND FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
									AND FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
									AND FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
									AND FMV.CONTADOR = FMC.CONTADOR
								INNER JOIN FAT_TIPO_TRANSACAO FTT ON FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
								INNER JOIN VEI_VEICULO VV ON VV.EMPRESA = FMV.EMPRESA
									AND VV.VEICULO = FMV.VEICULO
									AND FMV.EMPRESA = VV.EMPRESA
									AND FMV.REVENDA = VV.REVENDA_ORIGEM
									AND FMV.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFSAIDA
									AND FMV.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_FISCAL_NFSAIDA
									AND FMV.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFSAIDA
									AND FMV.CONTADOR = VV.CONTADOR_NFSAIDA
								INNER JOIN RENNOTIA_CIG MC ON VV.EMPRESA = MC.EMPRESA
									AND VV.VEICULO = MC.VEICULO
									AND MC.DTA_TRANSMISSAO IS NULL
									AND MC.TRANSMITIR = 'S'
								INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = FMC.EMPRESA
									AND CC.REVENDA = FMC.REVENDA
									AND CC.CONTATO = FMC.CONTATO
								INNER JOIN FAT_CLIENTE CLI ON CC.CLIENTE = CLI.CLIENTE
								LEFT JOIN FAT_PESSOA_FISICA FPF ON FPF.CLIENTE = CLI.CLIENTE
								LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON FPJ.CLIENTE = CLI.CLIENTE
								LEFT JOIN OFI_FICHA_SEGUIMENTO OFI ON OFI.CHASSI = VV.CHASSI
								WHERE 
									FMC.EMPRESA = :Empresa
									AND FMC.REVENDA = :Revenda
									AND OFI.DTA_VENDA IS NOT NULL
									AND FTT.TIPO = 'S'
									AND FTT.SUBTIPO_TRANSACAO = 'N'

								UNION ALL

								SELECT 
									MC.EMPRESA Empresa,
									MC.REVENDA Revenda,
									MC.NUMERO_CIG NumeroCig,
									MC.NUM_TRANSMISSAO NumTransmissao,
									MC.NUM_PRODUTO_RENNOTIA NumProdutoRennotia,
									MC.COD_UTILIZACAO CodUtilizacao,
									MC.COD_AREA_ATUACAO CodAreaAtuacao,
									MC.COD_RECURSO_1 CodRecurso1,
									MC.COD_RECURSO_2 CodRecurso2,
									MC.COD_RECURSO_3 CodRecurso3,
									MC.GRUPO_MANUTENCAO GrupoManutencao,
									MC.NOME_DECISOR NomeDecisor,
									MC.DDD_TELEFONE DddTelefone,
									MC.TELEFONE Telefone,
									FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
									VV.VEICULO Veiculo,
									VV.MODELO Modelo,
									VV.CHASSI Chassi,
									FMC.CLIENTE Cliente,
									CLI.NOME NomeCliente,
									OFI.DTA_ENTREGA DtaEntrega,
									OFI.DTA_VENDA DtaVenda,
									CLI.FISJUR Fisjur,
									CASE CLI.FISJUR
										WHEN 'F'
											THEN CAST(FPF.CPF AS VARCHAR(14))
										ELSE FPJ.CGC
										END CpfCnpj,
									CASE 
										WHEN ENDERECO_MALA = 2
											THEN {CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "TIPOVIA_COBRANCA", "' '", "LOGRADOURO_COBRANCA")}
										ELSE {CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "TIPOVIA_ENTREGA", "' '", "LOGRADOURO_ENTREGA")} 
										END AS Endereco,
									CASE 
										WHEN ENDERECO_MALA = 2
											THEN CEP_COBRANCA
										ELSE CEP_ENTREGA
										END AS Cep
								FROM FAT_MOVIMENTO_VEICULO FMV
								INNER JOIN FAT_MOVIMENTO_CAPA FMC ON FMV.EMPRESA = FMC.EMPRESA
									AND FMV.REVENDA = FMC.REVENDA
									AND FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
									AND FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
									AND FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
									AND FMV.CONTADOR = FMC.CONTADOR
								INNER JOIN FAT_TIPO_TRANSACAO FTT ON FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
								INNER JOIN VEI_VEICULO VV ON VV.EMPRESA = FMV.EMPRESA
									AND VV.VEICULO = FMV.VEICULO
								INNER JOIN RENNOTIA_CIG MC ON VV.EMPRESA = MC.EMPRESA
									AND VV.VEICULO = MC.VEICULO
									AND MC.DTA_TRANSMISSAO IS NULL
									AND MC.TRANSMITIR = 'S'
								INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = FMC.EMPRESA
									AND CC.REVENDA = FMC.REVENDA
									AND CC.CONTATO = FMC.CONTATO
								INNER JOIN FAT_CLIENTE CLI ON CC.CLIENTE = CLI.CLIENTE
								LEFT JOIN FAT_PESSOA_FISICA FPF ON FPF.CLIENTE = CLI.CLIENTE
								LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON FPJ.CLIENTE = CLI.CLIENTE
								LEFT JOIN OFI_FICHA_SEGUIMENTO OFI ON OFI.CHASSI = VV.CHASSI
								WHERE 
									FMC.EMPRESA = :Empresa
									AND FMC.REVENDA = :Revenda
									AND FTT.TIPO = 'S'
									AND FTT.SUBTIPO_TRANSACAO = 'T'";
            
            // Only Empresa and Revenda are bound; the RENNOTIA_CIG conditions on transmission date
            // and TRANSMITIR are literal in the joins, so both branches apply them.
            return DbContext.ObterLista<FatMovimentoVeiculoCigModel>(sql, new { empresa, revenda });
        }
        }
}
