/*
 * Read-only lookups over invoice headers, their vehicle lines, vehicle records, transaction types
 * and salesperson links, used for vehicle sales, storage origins, reversal adjustments and
 * returns. Each method builds a SQL string with :placeholders and passes an anonymous object whose
 * member names must match those placeholders. List lookups go through ObterLista, single-row
 * lookups through Obter, and the return check through ObterScalar. Only
 * RetornaImportacaoNotaFiscalRecebimentoVeiculos assembles its SQL in steps, switching join kinds
 * and the status filter on a flag and appending a date literal. No method keeps state, so they can
 * be called in any order.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System;
using System.Data;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        #region Métodos Publicos
        /// <summary>
        /// Obtem informações de NF de venda para verificar se existe alguma informação para ser atualizada(Veiculo)
        /// </summary>
        /// <param name="empresa">Empresa para busca</param>
        /// <param name="revenda">Revenda para busca</param>
        /// <param name="codCliente">Codigo do Cliente para busca</param>
        /// <param name="dataInicio">Data para busca de documento </param>
        public List<TransacoesSaidaVeiculos> ObterInformcoesTransacoes(
                 int     empresa,
                 int     revenda,
                 int     codCliente,
                 string  dataInicio)
        {
            // Selects only finalized ('F') headers whose transaction type is 'S', for one client,
            // dated on or after dataInicio. dataInicio is bound as a string, so turning it into a
            // date for the comparison is left to the database. The $ prefix inserts nothing into
            // this text; every value enters through a bind.
            var schemaStr =  $@" SELECT FTT.TIPO AS Tipo, 
                           FTT.SUBTIPO_TRANSACAO AS SubtipoTransacao, 
                           FMC.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal, 
                           FMC.VALDESCONTO AS ValDesconto,
                           FMC.TOT_SERVICOS AS TotalServicos, 
                           FMC.TOT_MERCADORIA AS TotMercadoria, 
                           FMC.VAL_BASE_PCC AS ValBasePcc,
                           FMC.VAL_CSLL AS ValCsll, 
                           FMC.VAL_COFINS_SUBST_TRIBUTA AS ValCofinsSubstTributa, 
                           FMC.VAL_PIS_SUBST_TRIBUTARIA AS ValPisSubstTributaria,
                           FMC.VAL_IMPOSTO_RENDA AS ValImpostoRenda, 
                           FMC.VAL_FRETE AS ValFrete, 
                           FMC.VAL_SEGURO AS ValSeguro,
                           FMC.VAL_EMBALAGEM AS ValEmbalagem, 
                           FMC.VAL_ENCARGOS_FINANCEIROS AS ValEncargosFinanceiros                           
                    FROM FAT_MOVIMENTO_CAPA FMC,
                         FAT_TIPO_TRANSACAO FTT
                    WHERE FMC.EMPRESA = :empresa
                    AND   FMC.REVENDA = :revenda
                    AND   FMC.DTA_ENTRADA_SAIDA  >= :dataInicio
                    AND   FMC.STATUS         = 'F'
                    AND   FTT.TIPO           = 'S'
                    AND   FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                    AND   FMC.CLIENTE = :codCliente ";
            // The anonymous object's member names are the placeholder names in the text above.
            // Renaming either side alone breaks the bind.
            return DbContext.ObterLista<TransacoesSaidaVeiculos>(schemaStr, 
            new
            {
                empresa        = empresa, 
                revenda        = revenda, 
                dataInicio     = dataInicio,
                codCliente     = codCliente

            },
            prRegistrosPorPagina: false);
        }        
        
        /// <summary>
        /// Localiza os veículos da nota fiscal de origem da armazenagem
        /// </summary>
        /// <param name="empresa">Empresa para busca</param>
        /// <param name="revenda">Revenda para busca</param>
        /// <param name="numeroReferenciada">Numero da Nota Fiscal referenciada</param>
        /// <param name="serieReferenciada">Serie da Nota Fiscal referenciada</param>
        /// <param name="transReferenciada">Transação da Nota Fiscal referenciada</param>
        public List<LocalizaNotaOrigemArmazenagemModel> LocalizaNotaOrigemArmazenagem(
            int empresa, 
            int revenda, 
            int numeroReferenciada, 
            string serieReferenciada, 
            string transReferenciada)
        {
            // Returns one row per vehicle line of the referenced finalized invoice, but only for
            // lines that also have a matching PEC_ARMAZENAGEM row and a VEI_VEICULO record,
            // because all three joins are inner. The chassis fills both DesItemEstoque and
            // ItemEstoquePub, and constants fill the quantity and referential-storage fields. The
            // order by uses column positions: 5 is the vehicle and 6 is Ordem, so rows sort by the
            // four invoice keys, then line order, then vehicle. Adding or moving a column in the
            // first six positions changes that sort.
            var schemaStr =  $@" SELECT 
                            FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                            FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                            FMC.TIPO_TRANSACAO TipoTransacao, 
                            FMC.CONTADOR Contador,
                            FMI.VEICULO AS ItemEstoque, 
                            FMI.ORDEM Ordem, 
                            1 AS Quantidade, 
                            PIE.CHASSI AS DesItemEstoque,  
                            PIE.CHASSI AS ItemEstoquePub, 
                            0 AS Prop, 
                            0 AS RevendaReferencialArmaz, 
                            0 AS NotaFiscalReferencialArmaz, 
                            '' AS SerieReferencialArmaz, 
                            '' AS TransacaoReferencialArmaz, 
                            0 AS ContadorReferencialArmaz,
                            FMI.VAL_TOTAL AS ValTotalNotaItem, 
                            1 AS Quantidade,  
                            1 AS QtdeItem 
                        FROM 
                            FAT_MOVIMENTO_CAPA FMC 
                        INNER JOIN 
                            FAT_MOVIMENTO_VEICULO FMI 
                        ON 
                            FMC.EMPRESA = FMI.EMPRESA 
                            AND FMC.REVENDA = FMI.REVENDA 
                            AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                            AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                            AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                            AND FMC.CONTADOR = FMI.CONTADOR
                        INNER JOIN 
                            VEI_VEICULO PIE 
                        ON 
                            PIE.EMPRESA = FMI.EMPRESA 
                            AND FMI.VEICULO = PIE.VEICULO  
                        INNER JOIN 
                            PEC_ARMAZENAGEM REC 
                        ON 
                            REC.EMPRESA = FMI.EMPRESA 
                            AND REC.REVENDA = FMI.REVENDA 
                            AND REC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                            AND REC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                            AND REC.ITEM_ESTOQUE_PUB = FMI.VEICULO 
                            AND REC.ORDEM = FMI.ORDEM 
                            AND REC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                            AND REC.CONTADOR = FMI.CONTADOR
                        WHERE 
                            FMC.EMPRESA = :empresa
                            AND FMC.REVENDA = :revenda
                            AND FMC.NUMERO_NOTA_FISCAL = :numeroReferenciada
                            AND FMC.TIPO_TRANSACAO = :transReferenciada
                            AND FMC.SERIE_NOTA_FISCAL = :serieReferenciada
                            AND FMC.STATUS = 'F'
                        ORDER BY 
                            1, 2, 3, 4, 6, 5 ";
                   
            // prRegistrosPorPagina is passed as false here as in ObterInformcoesTransacoes. The
            // five binds cover every placeholder in the text.
            return DbContext.ObterLista<LocalizaNotaOrigemArmazenagemModel>(schemaStr, 
            new
            {
                empresa       = empresa, 
                revenda       = revenda,
                numeroReferenciada  = numeroReferenciada,
                transReferenciada   = transReferenciada,
                serieReferenciada   = serieReferenciada
            },
            prRegistrosPorPagina: false);
        }
                
        /// <summary>
        /// Retorna a nota de ajuste de estorno que referencia a nota fiscal informada
        /// </summary>
        /// <param name="empresa">Empresa para busca</param>
        /// <param name="revenda">Revenda para busca</param>
        /// <param name="refNumero">Numero da Nota Fiscal referenciada</param>
        /// <param name="refSerie">Serie da NF referenciada</param>
        /// <param name="refTransacao">Transação da NF referenciada</param>
        /// <param name="refContador">Contador da NF referenciada</param>
        public FatMovimentoCapaDadosModel RetornaNotaEstornadaNaSefaz(
            int empresa, 
            int revenda, 
            long? refNumero, 
            string refSerie, 
            string refTransacao, 
            int? refContador)
        {
            // Finds a finalized header marked NF_AJUSTE_ESTORNO = 'S' whose four referential
            // fields equal the given invoice's number, series, transaction and counter. Passing
            // null for refNumero or refContador binds NULL, which no SQL equality matches, so
            // nothing is found.
            var schemaStr = $@" select NUMERO_NOTA_FISCAL NumeroNotaFiscal, SERIE_NOTA_FISCAL SerieNotaFiscal, TIPO_TRANSACAO TipoTransacao, 
                           DTA_ENTRADA_SAIDA 
                      from FAT_MOVIMENTO_CAPA
                     where EMPRESA = :empresa
                       and REVENDA = :revenda
                       and NF_REFERENCIAL_NOTA = :refNumero
                       and NF_REFERENCIAL_SERIE = :refSerie
                       and NF_REFERENCIAL_TRANSACAO = :refTransacao
                      and NF_REFERENCIAL_CONTADOR = :refContador
                       and NF_AJUSTE_ESTORNO = 'S'
                       and STATUS = 'F'";

            // The query has no order by. When several adjustment invoices reference the same
            // invoice, the text does not decide which row Obter maps.
            return DbContext.Obter<FatMovimentoCapaDadosModel>(schemaStr, 
            new
            {
                empresa       = empresa, 
                revenda       = revenda, 
                refNumero     = refNumero,
                refSerie      = refSerie,
                refTransacao  = refTransacao,
                refContador   = refContador

            });
        }
        
        /// <summary>
        /// Retorna informações de uma Nota de Saida
        /// </summary>
        /// <param name="empresa">Empresa para busca</param>
        /// <param name="revenda">Revenda para busca</param>
        /// <param name="refNumero">Numero da Nota Fiscal para busca</param>
        /// <param name="refSerie">Serie da NF para busca</param>
        /// <param name="refTransacao">Transação da NF para busca</param>
        /// <param name="refContador">Contador da NF para busca</param>
        public RetornaInfoDeNotaFiscalSaidaModel RetornaInfoDeNotaFiscalSaida(
            int empresa,   
            int revenda, 
            long? refNumero,
            string refSerie,
            string refTransacao,
            int? refContador)
        {
            // All joins except the salesperson one are inner, so an invoice with no vehicle line,
            // or whose vehicle has no VEI_VEICULO row, yields nothing. Vendedor comes back null
            // when no FAT_NOTAS_VENDEDOR row matches. An invoice with several vehicles or several
            // salespeople produces several rows, and Obter maps only one of them.
            var schemaStr = $@" select 
                            VV.VEICULO veiculo, 
                            VV.CHASSI Chassi, 
                            SV.VENDEDOR Vendedor,
                            VV.NOVO_USADO NovoUsado, 
                            TT.SUBTIPO_TRANSACAO SubtipoTransacao , 
                            MC.EMPRESA Empresa,
                            MC.REVENDA Revenda,
                            MC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                            MC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                            MC.TIPO_TRANSACAO TipoTransacao,
                            MC.CONTADOR Contador,
                            MC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
                            MC.VIA_TRANSPORTE ViaTransporte,
                            MC.CLIENTE Cliente,
                            MC.SOMA_PIS_COFINS SomaPisCofins,
                            MC.COD_MODELO_NF_USOFISCAL CodModeloNfUsofiscal,
                            MC.MOTIVO_DESONERACAO MotivoDesoneracao,
                            MC.NOME_ARQ_DANFE NomeArqDanfe,
                            MC.ICMSDESONERADO_DESCONTADONOTA IcmsdesoneradoDescontadonota
                     from FAT_MOVIMENTO_CAPA MC 
                     inner join FAT_MOVIMENTO_VEICULO MV ON 
                           (MC.EMPRESA = MV.EMPRESA AND 
                            MC.REVENDA = MV.REVENDA AND 
                            MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL AND 
                            MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO AND 
                            MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL AND 
                            MC.CONTADOR = MV.CONTADOR)
                     inner join VEI_VEICULO VV ON 
                           (VV.EMPRESA = MV.EMPRESA AND 
                            VV.VEICULO = MV.VEICULO )
                     join FAT_TIPO_TRANSACAO TT ON
                          TT.TIPO_TRANSACAO = MV.TIPO_TRANSACAO
                    LEFT OUTER  JOIN FAT_NOTAS_VENDEDOR SV ON
                              (SV.EMPRESA = MC.EMPRESA) AND 
                              (SV.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL) AND 
                              (SV.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL) AND 
                              (SV.TIPO_TRANSACAO = MC.TIPO_TRANSACAO) AND 
                              (SV.CONTADOR = MC.CONTADOR) AND 
                              (SV.REVENDA = MC.REVENDA)
                    where TT.TIPO = 'S' --deve importar apenas notas fiscais de saída! Jamais uma NF de entrada.
                      and MC.EMPRESA = :empresa
                      and MC.REVENDA = :revenda
                      and MC.NUMERO_NOTA_FISCAL = :refNumero
                      and MC.SERIE_NOTA_FISCAL = :refSerie
                      and MC.TIPO_TRANSACAO = :refTransacao
                      and MC.CONTADOR = :refContador
                      and MC.STATUS = 'F'";

            // Null in any of the nullable reference arguments binds NULL and matches no header, as
            // in RetornaNotaEstornadaNaSefaz.
            return DbContext.Obter<RetornaInfoDeNotaFiscalSaidaModel>(schemaStr, 
            new
            {
                empresa       = empresa, 
                revenda       = revenda, 
                refNumero     = refNumero,
                refSerie      = refSerie,
                refTransacao  = refTransacao,
                refContador   = refContador

            });
        }
        
        /// <summary>
        /// Retorna informações de Nota Fiscal
        /// </summary>
        /// <param name="nfRefNotaCancel">Verifica se a nota esta cancelada por não ser autorizada</param>
        /// <param name="codEmpresaSelecionada">codigo da empresa selecionada para busca</param>
        /// <param name="codRevendaSelecionada">codigo da revenda selecionada para busca</param>
        /// <param name="notaSelecionada">codigo da nota selecionada para busca</param>
        /// <param name="serieNotaSelecionada">Serie da nota fiscal</param>
        /// <param name="dataSaidaNf">Data de Emissão da Nota Fiscal</param>
        public RetornaImportacaoNotaFiscalRecebimentoVeiculosResult RetornaImportacaoNotaFiscalRecebimentoVeiculos(
            bool nfRefNotaCancel,
            int codEmpresaSelecionada,
            int codRevendaSelecionada, 
            long notaSelecionada, 
            string serieNotaSelecionada,
            DateTime? dataSaidaNf)
        {
            // The text is built by appending pieces in a fixed order: the select, the first join
            // keyword, its condition, the second join keyword, the remaining joins and where
            // clause, the status filter, and finally the optional date. Each piece starts with a
            // space so tokens stay apart.
            string schemaStr;

            // The dialect name is used only by CNPUtils.DataPSql to format the date literal. It is
            // computed even when no date is given.
            var dbServer = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

              // The FROM clause stops after the header table so the join keyword chosen below can
              // follow directly.
              schemaStr = $@" SELECT 
                        MC.EMPRESA AS Empresa,
                        MC.REVENDA AS Revenda,
                        MC.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal,
                        MC.SERIE_NOTA_FISCAL AS SerieNotaFiscal,
                        MC.TIPO_TRANSACAO AS TipoTransacao,
                        MC.CONTADOR AS Contador,
                        MC.DTA_DOCUMENTO AS DtaDocumento,
                        MC.DTA_ENTRADA_SAIDA AS DtaEntradaSaida,
                        MC.MODALIDADE AS Modalidade,
                        MC.VIA_TRANSPORTE AS ViaTransporte,
                        MC.CLIENTE AS Cliente,
                        MC.DEPARTAMENTO AS Departamento,
                        MC.TOT_MERCADORIA AS TotMercadoria,
                        MC.TOT_NOTA_FISCAL AS TotNotaFiscal,
                        MC.VAL_ICMS AS ValIcms,
                        MC.TOT_IPI AS TotIpi,
                        MC.VAL_BASE_IPI AS ValBaseIpi,
                        MC.VAL_SEGURO AS ValSeguro,
                        MC.VALDESCONTO AS ValDesconto,
                        MC.VAL_BASE_ICMS AS ValBaseIcms,
                        MC.VAL_BASE_ICM_RETIDO AS ValBaseIcmRetido,
                        MC.VAL_ICMS_RETIDO AS ValIcmsRetido,
                        MC.STATUS AS Status,
                        MC.OPERACAO AS Operacao,
                        MC.USUARIO AS Usuario,
                        MC.VAL_HOLDBACK AS ValHoldback,
                        MC.VAL_CONTRIBUICAO AS ValContribuicao,
                        MC.REVENDA_COMPROMISSO AS RevendaCompromisso,
                        MC.FATOPERACAO AS FatOperacao,
                        MC.PREVISAO AS Previsao,
                        MC.NFE_CHAVE_ACESSO AS NfeChaveAcesso,
                        MC.TIPO_NF AS TipoNf, 
                        SV.VENDEDOR Vendedor,
                        VV.VEICULO Veiculo,
                        VV.NOVO_USADO NovoUsado,
                        VV.PCT_BASE_PIS PctBasePis,
                        VV.PCT_BASE_COFINS PctBaseCofins,
                        VV.PCT_PIS_IMPORTA PctPisImporta, 
                        VV.PCT_COFINS_IMPORTA PctCofinsImporta, 
                        VV.VAL_BONUS ValBonusVeiculo
                       from FAT_MOVIMENTO_CAPA MC ";
                
                // In cancelled mode the joins are left joins, so a cancelled header is returned
                // even when it has no vehicle line, and its vehicle columns then come back null.
                // In normal mode a vehicle line is required.
                if (nfRefNotaCancel)
                {
                    schemaStr += " left join FAT_MOVIMENTO_VEICULO MV ON";
                }
                else
                {
                    schemaStr += " inner join FAT_MOVIMENTO_VEICULO MV ON";
                }

                // The same join condition follows either keyword. Only the join kind depends on
                // the flag.
                schemaStr += @" (MC.EMPRESA = MV.EMPRESA AND 
                              MC.REVENDA = MV.REVENDA AND 
                              MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL AND 
                              MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO AND 
                              MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL AND 
                              MC.CONTADOR = MV.CONTADOR)";
                // The vehicle join follows the same flag as the line join. An inner join on VV
                // after a left join on MV would drop the headers that the left join kept.
                if (nfRefNotaCancel)
                {
                    schemaStr += " left join VEI_VEICULO VV ON";
                }
                else
                {
                    schemaStr += " inner join VEI_VEICULO VV ON";
                }

                // The transaction type is joined on MC rather than MV, so it still matches when MV
                // is null in cancelled mode. The salesperson join matches on company, dealership,
                // number and series only, so every FAT_NOTAS_VENDEDOR row sharing those four
                // values joins.
                schemaStr += @" (VV.EMPRESA = MV.EMPRESA AND 
                              VV.VEICULO = MV.VEICULO )
                       join FAT_TIPO_TRANSACAO TT ON
                            TT.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                      LEFT OUTER  JOIN FAT_NOTAS_VENDEDOR SV ON
                                (SV.EMPRESA = MC.EMPRESA) AND 
                                (SV.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL) AND 
                                (SV.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL) AND 
                                (SV.REVENDA = MC.REVENDA)
                      where MC.EMPRESA = :codEmpresaSelecionada
                        and MC.REVENDA = :codRevendaSelecionada
                        and MC.NUMERO_NOTA_FISCAL = :notaSelecionada
                        and MC.SERIE_NOTA_FISCAL = :serieNotaSelecionada";

            // Cancelled mode filters STATUS 'C' and applies no transaction-type restriction.
            // Normal mode requires STATUS 'F' and an output-type transaction.
            if (nfRefNotaCancel)
            {
                schemaStr += " and MC.STATUS = 'C' ";
            }
            else
            {
                schemaStr += @" and MC.STATUS = 'F'
                          and TT.TIPO = 'S' ";
            }

            if (dataSaidaNf != null)
            {
                // The date is not bound. It is concatenated as a literal that DataPSql formats for
                // the detected dialect, and it is compared for equality with DTA_ENTRADA_SAIDA.
                schemaStr = $"{schemaStr} AND MC.DTA_ENTRADA_SAIDA = " + CNPUtils.DataPSql(dataSaidaNf, dbServer);
            }

            // Only the four key values are bound, because the date is already part of the text.
            // When several vehicle rows match, Obter maps just one.
            return DbContext.Obter<RetornaImportacaoNotaFiscalRecebimentoVeiculosResult>(schemaStr, 
                new
                {
                    codEmpresaSelecionada = codEmpresaSelecionada, 
                    codRevendaSelecionada = codRevendaSelecionada, 
                    notaSelecionada       = notaSelecionada,
                    serieNotaSelecionada  = serieNotaSelecionada
                });
        }
        
        /// <summary>
        /// Retorna se a Nota Fiscal possui alguma devolução para ela, verificando se a nota faturativo é igual a nota operacional de outra, ou seja, se a NF de devolução fez referencia a esta NF
        /// </summary>
        /// <param name="empresa">Empresa da nota</param>
        /// <param name="revenda">Revenda da nota</param>
        /// <param name="fatoperacao">Fatoperacao da nota</param>
        public long? VerificaSeNotaFiscalTemDevolucao(int empresa, int revenda, int? fatoperacao)
        {
            // Looks for a finalized header whose FATOPERACAO_ORIGINAL equals the given operation,
            // meaning a return that points back at this invoice. A null fatoperacao binds NULL and
            // matches nothing.
            var schemaStr = $@" select NUMERO_NOTA_FISCAL 
                      from FAT_MOVIMENTO_CAPA 
                      where EMPRESA = :empresa
                      and   REVENDA = :revenda
                      and   FATOPERACAO_ORIGINAL = :fatoperacao
                      and   STATUS = 'F' ";

            // With several returns referencing the same operation, the query has no order by, so
            // the text does not fix which number comes back.
            return DbContext.ObterScalar<long?>(schemaStr, new
            {
                empresa      = empresa,
                revenda      = revenda,
                fatoperacao  = fatoperacao,
            }, prTransaction: null);
        }

        /// <summary>
        /// Busca informações referente a um veiculo
        /// </summary>
        /// <param name="empresa">Identificador da Empresa</param>
        /// <param name="revenda">Identificador da Revenda</param>
        /// <param name="nota">Numero da Nota Fiscal</param>
        /// <param name="serie">Série da Nota Fiscal</param>
        /// <param name="tipoTransacao">Tipo de Transação da Nota Fiscal</param>
        /// <param name="contador">Contador da Nota Fiscal</param>
        public List<BuscarDetalhesVeiculoTransacaoModel> BuscarDetalhesVeiculoTransacao(int empresa, int revenda, long nota, string serie, string tipoTransacao, int contador, IDbTransaction transaction)
        {
            // Yields one row per vehicle line of the invoice identified by all six keys. Inner
            // joins drop lines whose vehicle has no VEI_VEICULO row. The ORIGINAL_TRANS columns
            // are unqualified and resolve to whichever joined table holds them.
            string schemaStr = $@" SELECT MV.VEICULO Veiculo, VE.PEDIDO Pedido, 
                           MC.CONSIDERA_ICMS_ST_XML ConsideraIcmsStXml, 
                           EMPRESA_ORIGINAL_TRANS EmpresaOriginalTrans, REVENDA_ORIGINAL_TRANS RevendaOriginalTrans, 
                           OPERACAO_ORIGINAL_TRANS OperacaoOriginalTrans, NF_ORIGINAL_TRANS NfOriginalTrans
                      FROM FAT_MOVIMENTO_CAPA MC, 
                           FAT_MOVIMENTO_VEICULO MV,
                           VEI_VEICULO VE
                     WHERE MC.EMPRESA = MV.EMPRESA
                       AND MC.REVENDA = MV.REVENDA
                       AND MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL
                       AND MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL
                       AND MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO
                       AND MC.CONTADOR = MV.CONTADOR
                       AND MV.EMPRESA = VE.EMPRESA
                       AND MV.VEICULO = VE.VEICULO
                       AND MC.EMPRESA = :empresa
                       AND MC.REVENDA = :revenda
                       AND MC.NUMERO_NOTA_FISCAL = :nota
                       AND MC.SERIE_NOTA_FISCAL = :serie
                       AND MC.TIPO_TRANSACAO = :tipoTransacao
                       AND MC.CONTADOR = :contador ";

            // The query runs inside the caller's transaction, so it can see rows that transaction
            // has written but not yet committed.
            return DbContext.ObterLista<BuscarDetalhesVeiculoTransacaoModel>(schemaStr,
                new
                {
                    empresa = empresa,
                    revenda = revenda,
                    nota = nota,
                    serie = serie,
                    tipoTransacao = tipoTransacao,
                    contador = contador
                }, prTransaction: transaction);
        }
        #endregion Métodos Publicos
    }
}
