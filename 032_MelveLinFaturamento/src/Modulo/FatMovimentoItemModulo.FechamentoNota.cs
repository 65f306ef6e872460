/*
 * Checks an invoice's item-level tax and charge amounts against the invoice header totals for the
 * closing screen, and deletes or updates rows in FAT_MOVIMENTO_ITEM. ConsultaFechamentoNota loads
 * the invoice's items with joined stock data and sums selected columns. It then loads the header
 * through FatMovimentoCapaModulo and, for each compared amount, fills a value, a "Red"/"Black"
 * colour and a bold flag. Every comparison goes through ContemErroCalculo, which shares one
 * contemErro flag; that flag and a user permission then decide the totalise button state. The
 * other methods each run one SQL statement keyed by the invoice key columns.
 */
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using FatMovimentoItemModel = Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoItemModulo : BaseModulo
    {
        /// <summary>
        /// Builds the closing view of one invoice: the item list, the header with per-field colour
        /// and bold flags, the IPI label and, when any sum differs, the button and error state. It
        /// throws a 412 BeltaroException when no header is found, and that check runs only after
        /// the item query. The request supplies the key values and the user for the permission
        /// check.
        /// </summary>
        public ConsulaFechamentoResult ConsultaFechamentoNota(ConsultaFechamentoRequest request)
        {
            // Properties that are never assigned below keep whatever defaults
            // ConsulaFechamentoResult gives them, including the button and error flags when every
            // sum matches.
            var result = new ConsulaFechamentoResult();

            // Every join is an inner join, so an item with no matching PEC_ITEM_REVENDA,
            // PEC_ITEM_RELACAO or PEC_ITEM_ESTOQUE row is left out of the list and the totals. PIE
            // is reached through TBR, matching ITEM_PUBLICO to the movement's ITEM_ESTOQUE. An
            // item that matches several relation rows is returned once per row. QuantidadeAlterada
            // is null when either operand is null, since there is no coalesce; for example
            // QTD_CONTABIL 10 plus QUANTIDADE 3 gives 13. Rows are ordered by item order, then by
            // ITEM_EDICAO.
            string consulta = @"select PIE.ITEM_EDICAO ItemEdicao,                                                                      
                       PIE.DES_ITEM_ESTOQUE DesItemEstoque,                                                                 
                       FMI.CODTRIBUTACAO_ITEM CodtributacaoItem,                                                               
                       coalesce(FMI.CODTRIBUTACAO_ITEM, PIE.CODIGO_TRIBUTACAO_E) CodtributacaoAux,          
                       FMI.QUANTIDADE Quantidade,                                                                       
                       PIR.QTD_CONTABIL QtdContabil,                                                                     
                       (PIR.QTD_CONTABIL + FMI.QUANTIDADE)          QuantidadeAlterada,                     
                       FMI.PEDIDO Pedido,                                                                           
                       FMI.REVENDA_PEDIDO RevendaPedido,                                                                   
                       FMI.VAL_CUSTO_MEDIO ValCustoMedio,                                                                  
                       FMI.CODFISCAL_OPERACAO CodfiscalOperacao,                                                               
                       FMI.VAL_TOTAL_NOTA_ITEM ValTotalNotaItem,                                                              
                       FMI.VAL_DESCONTO ValDesconto,                                                                     
                       FMI.VAL_BASE_IPI ValBaseIpi,                                                                     
                       FMI.VAL_IPI ValIpi,                                                                          
                       FMI.ALIQUOTA_IPI AliquotaIpi,                                                                     
                       coalesce(FMI.PER_DESCONTO, 0)                PerDesconto,                            
                       coalesce(FMI.PCT_MARGEM_LUCRO_ITEM, 0)       PctMargemLucroItem,                   
                       FMI.TEM_ICMSRET_ARECOLHER ItemIcmsretArecolher,                                                            
                       FMI.VAL_FRETE ValFrete,                                                                        
                       FMI.VAL_SEGURO ValSeguro,                                                                       
                       coalesce(VAL_EMBALAGEM, 0)                   ValEmbalagem,                           
                       coalesce(VAL_ENCARGOS_FINANCEIROS, 0)        ValEncargosFinanceiros,                
                       (coalesce(VAL_EMBALAGEM, 0) + coalesce(VAL_ENCARGOS_FINANCEIROS, 0)) OutrasDespesas, 
                       coalesce(FMI.IMPOSTO_IMPORTACAO, 0)          ImpostoImportacao,                      
                       coalesce(PIE.IMPOSTO_IMPORTACAO, 0)          AliquotaImpostoImportacao,             
                       coalesce(FMI.VAL_DESP_ADUANEIRA, 0)          ValDespAduaneira,                      
                       coalesce(FMI.VAL_SERVICO_COMANDER, 0)        ValServicoComander,                    
                       coalesce(FMI.VAL_BASE_MAJORACAO_COFINS, 0)   ValBaseMajoracaoCofins,               
                       coalesce(FMI.VAL_MAJORACAO_COFINS, 0)        ValMajoracaoCofins,                    
                       coalesce(FMI.VAL_AFRMM, 0)                   ValAfrmm,                               
                       FMI.VAL_BASE_ICM_RETIDO ValBaseIcmRetido,                                                              
                       FMI.VAL_ICMS_RETIDO ValIcmsRetido,                                                                  
                       FMI.BASE_ICMS                                BaseIcms,                               
                       FMI.ALIQUOTA_ICMS                            AliquotaIcms,                           
                       FMI.VAL_ICMS                                 ValIcms,                                
                       FMI.BASE_ICMS_FSEE                           BaseIcmsFsee,                          
                       FMI.VAL_ICMS_FRETE_SEGURO                    ValIcmsFsee,                           
                      (coalesce(FMI.BASE_ICMS, 0) + coalesce(FMI.BASE_ICMS_FSEE, 0))          BaseIcmsTotal,                         
                       (coalesce(FMI.VAL_ICMS, 0)  + coalesce(FMI.VAL_ICMS_FRETE_SEGURO, 0))  ValIcmsTotal,                          
                       coalesce(FMI.VAL_OUTROS, 0)                  ValOutros,                              
                       coalesce(FMI.VAL_ISENTO, 0)                  ValIsento,                              
                       coalesce(FMI.VAL_OUTROS_FSEE, 0)             ValOutrosFsee,                         
                       coalesce(FMI.VAL_ISENTO_FSEE, 0)             ValIsentoFsee,                         
                       coalesce(FMI.BASE_ICMS_AUX_OUTROS, 0)        BaseIcmsAuxOutros,                    
                       coalesce(FMI.ALIQ_ICMS_AUX_OUTROS, 0)        AliqIcmsAuxOutros,                    
                       coalesce(FMI.VALOR_ICMS_AUX_OUTROS, 0)       ValorIcmsAuxOutros,                   
                       FMI.VAL_FCP_ST ValFcpSt,                                                                       
                      (select CFO.CODIGO_LIVROFISCAL                                                         
                         from FAT_CODFISCAL_OPERACAO CFO                                                     
                        where CFO.EMPRESA = FMI.EMPRESA                                                      
                          and CFO.REVENDA = FMI.REVENDA                                                      
                          and CFO.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO) CodigoLivrofiscal,           
                       coalesce(FMI.BASE_PIS, 0)                    BasePis,                                
                       coalesce(FMI.PCT_PIS, 0)                     PctPis,                                 
                       coalesce(FMI.VAL_PIS, 0)                     ValPis,                                 
                       coalesce(FMI.BASE_COFINS, 0)                 BaseCofins,                             
                       coalesce(FMI.PCT_COFINS, 0)                  PctCofins,                              
                       coalesce(FMI.VAL_COFINS, 0)                  ValCofins,                              
                       coalesce(FMI.BASE_PIS_OUTROS, 0)             BasePisOutros,                         
                       coalesce(FMI.VAL_PIS_OUTROS, 0)              ValPisOutros,                          
                       coalesce(FMI.BASE_COFINS_OUTROS, 0)          BaseCofinsOutros,                      
                       coalesce(FMI.VAL_COFINS_OUTROS, 0)           ValCofinsOutros,                       
                       coalesce(FMI.VAL_BASE_PIS_ST, 0)             ValBasePisSt,                         
                       coalesce(FMI.VAL_PIS_SUBTRIBUTARIA, 0)       ValPisSubtributaria,                   
                       coalesce(FMI.VAL_BASE_COFINS_ST, 0)          ValBaseCofinsSt,                      
                       coalesce(FMI.VAL_COFINS_SUBST_TRIBUTARIA, 0) ValCofinsSubstTributaria,             
                       coalesce(FMI.VAL_TXSISCOMEX, 0)              ValTxsiscomex,                          
                       coalesce(FMI.VAL_PESO_LIQUIDO, 0)            ValPesoLiquido                         
                  from FAT_MOVIMENTO_ITEM FMI                                                                
                       inner join (select EMPRESA, REVENDA, ITEM_ESTOQUE, QTD_CONTABIL                       
                                     from PEC_ITEM_REVENDA) PIR on (PIR.EMPRESA      = FMI.EMPRESA           
                                                               and  PIR.REVENDA      = FMI.REVENDA           
                                                               and  PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)     

                       inner join (select EMPRESA, ITEM_ESTOQUE, ITEM_PUBLICO                                
                                     from PEC_ITEM_RELACAO) TBR on (TBR.EMPRESA      = FMI.EMPRESA           
                                                               and  TBR.ITEM_PUBLICO = FMI.ITEM_ESTOQUE)     

                       inner join (select EMPRESA, ITEM_ESTOQUE, ITEM_EDICAO, CODIGO_TRIBUTACAO_E,           
                                          DES_ITEM_ESTOQUE, IMPOSTO_IMPORTACAO                               
                                     from PEC_ITEM_ESTOQUE) PIE on (PIE.EMPRESA      = TBR.EMPRESA           
                                                                and PIE.ITEM_ESTOQUE = TBR.ITEM_ESTOQUE) 
                         Where FMI.EMPRESA = :Empresa
                                                        and FMI.REVENDA = :Revenda
                                                        and FMI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                        and FMI.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                        and FMI.TIPO_TRANSACAO = :TipoTransacao
                                                        and FMI.CONTADOR = :Contador
                            order by FMI.ORDEM, PIE.ITEM_EDICAO ";

            // The :Empresa, :Revenda, :NumeroNotaFiscal, :SerieNotaFiscal, :TipoTransacao and
            // :Contador placeholders are filled from the request object by name.
            result.ListaProdutos = this.DbContext.ObterLista<DadoProdutoModel>(consulta, request, null, true);

            // The running totals start at zero, so an invoice with no items compares every checked
            // header field against 0.
            decimal totBaseIcms = 0, totValorIcms = 0, totValIcmsRetido = 0;
            decimal totValorIcmsRetido = 0, totValFrete = 0, totValSeguro = 0;
            decimal totValDesconto = 0, totValorOutrasDespesas = 0;
            decimal totValIpi = 0, totValOutros = 0, totValIsento = 0;
            decimal totPisSubst = 0, totCofinsSubst = 0, totFcpSt = 0;

            // Null item amounts add 0 through ?? 0, so a missing value never makes a sum null.
            foreach (var item in result.ListaProdutos)
            {
                // BaseIcmsTotal and ValIcmsTotal are added in SQL as BASE_ICMS + BASE_ICMS_FSEE
                // and VAL_ICMS + VAL_ICMS_FRETE_SEGURO. Each column is coalesced to 0 in SQL, so a
                // null column counts as 0 in that item's sum.
                totBaseIcms += item.BaseIcmsTotal ?? 0;
                totValorIcms += item.ValIcmsTotal ?? 0;
                // Despite its name, this total adds up the item ICMS retido base
                // (ValBaseIcmRetido), not the tax amount. It is checked against the header's
                // ValBaseIcmRetido further down.
                totValIcmsRetido += item.ValBaseIcmRetido ?? 0;
                totValorIcmsRetido += item.ValIcmsRetido ?? 0;
                totValFrete += item.ValFrete ?? 0;
                totValSeguro += item.ValSeguro ?? 0;
                totValDesconto += item.ValDesconto ?? 0;
                // OutrasDespesas is packaging plus financial charges, each coalesced in SQL; for
                // example 5 + 2 gives 7. The sum is compared against the header's ValEmbalagem
                // plus ValEncargosFinanceiros.
                totValorOutrasDespesas += item.OutrasDespesas ?? 0;
                totValIpi += item.ValIpi ?? 0;
                totValOutros += item.ValOutros ?? 0;
                totValIsento += item.ValIsento ?? 0;
                totPisSubst += item.ValPisSubtributaria ?? 0;
                totCofinsSubst += item.ValCofinsSubstTributaria ?? 0;
                totFcpSt += item.ValFcpSt ?? 0;
            }

            // Loads the header with the same request, so its key matches the item query.
            var modelFechamento = new FatMovimentoCapaModulo().ConsultaMovimentoCapaFechamento(request);

            // The null check comes after the item query and the totals, so that work is done even
            // when the header is missing.
            if (modelFechamento == null)
            {
                throw new BeltaroException("Nenhuma nota identificada!", statusCode: 412);
            }

            // Each ContemErroCalculo call below can only set this flag to true and never resets
            // it. After all the checks it is true if at least one field differed.
            bool contemErro = false;
            // Header ICMS base plus the freight and insurance base, each treated as 0 when null,
            // mirrors BaseIcmsTotal in the item SQL. For example, a header of 1000 + 50 = 1050
            // against an item sum of 1050 gives "Black"; an item sum of 1040 gives "Red" and sets
            // contemErro.
            modelFechamento.BaseIcmsCalculado = (modelFechamento.ValBaseIcms ?? 0) + (modelFechamento.BaseIcmsFsee ?? 0);
            modelFechamento.ColorBaseIcmsCalculado = ContemErroCalculo(modelFechamento.BaseIcmsCalculado, totBaseIcms, ref contemErro) ? "Red" : "Black";
            // Bold is set only for a positive value, so zero or negative amounts show as normal
            // weight.
            modelFechamento.BoldBaseIcmsCalculado = modelFechamento.BaseIcmsCalculado > 0;

            // ICMS plus ICMS on freight and insurance, with nulls as 0, matches the ValIcmsTotal
            // column summed from the items.
            modelFechamento.ValIcmsCalculado = (modelFechamento.ValIcms ?? 0) + (modelFechamento.ValIcmFreteSeguro ?? 0);
            modelFechamento.ColorValIcmsCalculado = ContemErroCalculo(modelFechamento.ValIcmsCalculado, totValorIcms, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValIcmsCalculado = modelFechamento.ValIcmsCalculado > 0;

            // Rebuilds header "other expenses" the same way the item SQL builds OutrasDespesas, so
            // both sides of the comparison use the same formula.
            modelFechamento.ValOutrasDespesasCalculado = (modelFechamento.ValEmbalagem ?? 0) + (modelFechamento.ValEncargosFinanceiros ?? 0);
            modelFechamento.ColorValOutrasDespesasCalculado = ContemErroCalculo(modelFechamento.ValOutrasDespesasCalculado, totValorOutrasDespesas, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValOutrasDespesasCalculado = modelFechamento.ValOutrasDespesasCalculado > 0;

            // Nulls on the header are replaced by 0 before the comparison, so the displayed value
            // and the compared value are the same number. The same pattern repeats for each field
            // below.
            modelFechamento.ValBaseIcmRetido = modelFechamento.ValBaseIcmRetido ?? 0;
            modelFechamento.ColorValBaseIcmRetido = ContemErroCalculo(modelFechamento.ValBaseIcmRetido ?? 0, totValIcmsRetido, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValBaseIcmRetido = modelFechamento.ValBaseIcmRetido > 0;

            modelFechamento.ValIcmsRetido = modelFechamento.ValIcmsRetido ?? 0;
            modelFechamento.ColorValIcmsRetido = ContemErroCalculo(modelFechamento.ValIcmsRetido ?? 0, totValorIcmsRetido, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValIcmsRetido = modelFechamento.ValIcmsRetido > 0;

            // The header's ValOutrosIcms is compared with the sum of the item VAL_OUTROS column.
            modelFechamento.ValOutrosIcms = modelFechamento.ValOutrosIcms ?? 0;
            modelFechamento.ColorValOutrosIcms = ContemErroCalculo(modelFechamento.ValOutrosIcms ?? 0, totValOutros, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValOutrosIcms = modelFechamento.ValOutrosIcms > 0;

            modelFechamento.ValIsento = modelFechamento.ValIsento ?? 0;
            modelFechamento.ColorValIsento = ContemErroCalculo(modelFechamento.ValIsento ?? 0, totValIsento, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValIsento = modelFechamento.ValIsento > 0;

            // The header's TotIpi is compared with the sum of the item VAL_IPI values.
            modelFechamento.TotIpi = modelFechamento.TotIpi ?? 0;
            modelFechamento.ColorTotIpi = ContemErroCalculo(modelFechamento.TotIpi ?? 0, totValIpi, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldTotIpi = modelFechamento.TotIpi > 0;

            modelFechamento.ValPisSubstTributaria = modelFechamento.ValPisSubstTributaria ?? 0;
            modelFechamento.ColorValPisSubstTributaria = ContemErroCalculo(modelFechamento.ValPisSubstTributaria ?? 0, totPisSubst, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValPisSubstTributaria = modelFechamento.ValPisSubstTributaria > 0;

            modelFechamento.ValCofinsSubstTributa = modelFechamento.ValCofinsSubstTributa ?? 0;
            modelFechamento.ColorValCofinsSubstTributa = ContemErroCalculo(modelFechamento.ValCofinsSubstTributa ?? 0, totCofinsSubst, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValCofinsSubstTributa = modelFechamento.ValCofinsSubstTributa > 0;

            // The invoice total is not compared with any item sum. It is always "Black" and cannot
            // set contemErro.
            modelFechamento.TotNotaFiscal = modelFechamento.TotNotaFiscal ?? 0;
            modelFechamento.ColorTotNotaFiscal = "Black";
            modelFechamento.BoldTotNotaFiscal = modelFechamento.TotNotaFiscal > 0;

            modelFechamento.ValFrete = modelFechamento.ValFrete ?? 0;
            modelFechamento.ColorValFrete = ContemErroCalculo(modelFechamento.ValFrete ?? 0, totValFrete, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValFrete = modelFechamento.ValFrete > 0;

            modelFechamento.ValSeguro = modelFechamento.ValSeguro ?? 0;
            modelFechamento.ColorValSeguro = ContemErroCalculo(modelFechamento.ValSeguro ?? 0, totValSeguro, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValSeguro = modelFechamento.ValSeguro > 0;

            // The goods total is likewise not compared; only its null is replaced and its bold
            // flag set.
            modelFechamento.TotMercadoria = modelFechamento.TotMercadoria ?? 0;
            modelFechamento.ColorTotMercadoria = "Black";
            modelFechamento.BoldTotMercadoria = modelFechamento.TotMercadoria > 0;

            // The header's Valdesconto is compared with the sum of the item VAL_DESCONTO values.
            modelFechamento.Valdesconto = modelFechamento.Valdesconto ?? 0;
            modelFechamento.ColorValdesconto = ContemErroCalculo(modelFechamento.Valdesconto ?? 0, totValDesconto, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValdesconto = modelFechamento.Valdesconto > 0;

            modelFechamento.ValFcpSt = modelFechamento.ValFcpSt ?? 0;
            modelFechamento.ColorValFcpSt = ContemErroCalculo(modelFechamento.ValFcpSt ?? 0, totFcpSt, ref contemErro) ? "Red" : "Black";
            modelFechamento.BoldValFcpSt = modelFechamento.ValFcpSt > 0;

            // Looks up the transaction type record using the type code stored on the header.
            var tipoTransacao = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(modelFechamento.TipoTransacao);

            // True only when the header has no TipoIndustrializacao and the transaction type has
            // Tipo 'E' and SubtipoTransacao 'D'. It only selects which IPI label is shown.
            var retorno = modelFechamento.TipoIndustrializacao == null && tipoTransacao.Tipo == 'E' && tipoTransacao.SubtipoTransacao == 'D';

            result.LabelCampoValorIpi = retorno ? "Vlr.do IPI Devol" : "Valor do IPI";
            // The header is attached with every null-to-zero replacement and every colour and bold
            // flag already applied.
            result.InfoFechamento = modelFechamento;

            // When every sum matches, this block is skipped and the button and error flags keep
            // their defaults.
            if (contemErro)
            {
                // The check on function 638 is made for the request's user, and only after a
                // mismatch was found.
                if (new FuncoesGerais().PermissaoFuncao(request.Usuario, 638))
                {
                    // Users who hold the permission get the totalise button disabled and no entry
                    // error flagged, even though sums differ.
                    result.BtnTotalizaEnabled = false;
                    result.NotaEntradaErro = false;
                }
                else
                {
                    // Users without the permission get the totalise button enabled and the entry
                    // flagged as in error.
                    result.BtnTotalizaEnabled = true;
                    result.NotaEntradaErro = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true, and sets the caller's flag through ref, when CNPUtils.CompareValue reports
        /// a nonzero difference between the two values with 1 as its third argument. On a match it
        /// returns false and leaves the flag as it was, so earlier mismatches stay recorded.
        /// </summary>
        public bool ContemErroCalculo(decimal valor1, decimal valor2, ref bool contemErro)
        {
            // valor1 is always the header value and valor2 the item sum in the calls above.
            if (CNPUtils.CompareValue(valor1, valor2, 1) != 0)
            {
                contemErro = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes one item line of an invoice, chosen by the full invoice key plus ORDEM. The
        /// optional transaction lets the caller run it together with other statements.
        /// </summary>
        public void ExcluiRegistroFatMovimentoItem(int empresa, int revenda, long numeroNotaFiscal,
            string serieNotaFiscal, string tipoTransacao, int contador, int ordem, IDbTransaction transaction = null)
        {
            // Every key column is in the WHERE clause, so at most the rows for that one ORDEM are
            // removed; a key that matches nothing deletes nothing.
            string consulta = @"DELETE FROM FAT_MOVIMENTO_ITEM WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :serieNotaFiscal
					AND TIPO_TRANSACAO = :tipoTransacao
					AND CONTADOR = :contador
					AND ORDEM = :ordem";

            // The anonymous object's property names match the lowercase :placeholders, which is
            // how the values are bound.
            base.DbContext.Execute(consulta, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, ordem }, transaction);
        }

        /// <summary>
        /// Writes recomputed quantity, cost, discount, freight and tax values back to one item row.
        /// It takes no transaction argument, so it runs outside any transaction the caller holds.
        /// </summary>
        public void AtualizaQtdItensNota(FatMovimentoItemModel itemNota)
        {
            // QUANTIDADE is set from QtdTotal, while the other columns come from properties with
            // matching names. The WHERE clause also includes ITEM_ESTOQUE, so a row is changed
            // only if the item's stock code still matches.
            string consulta = @"Update FAT_MOVIMENTO_ITEM
                            set VAL_TOTAL_REAL_ITEM = :ValTotalRealItem,
	                            VAL_TOTAL_NOTA_ITEM = :ValTotalNotaItem,
	                            VAL_CUSTO_MEDIO = :ValCustoMedio,
	                            VAL_CUSTO_MEDIO_SEM_ICMSRET = :ValCustoMedioSemIcmsret,
	                            QUANTIDADE = :QtdTotal,
	                            VAL_DESCONTO = :ValDesconto,
	                            PER_DESCONTO = :PerDesconto,
	                            VAL_FRETE = :ValFrete,
	                            VAL_SEGURO = :ValSeguro,
	                            VAL_FRETE_PF = :ValFretePf,
	                            VAL_ICMS_FRETE_PF = :ValIcmsFretePf,
	                            VAL_ICMS = :ValIcms,
	                            VAL_ICMS_DIFERIDO = :ValIcmsDiferido,
	                            VAL_ICMS_PARTIL_UF_REM = :ValIcmsPartilUfRem,
	                            VAL_ICMS_PARTIL_UF_DEST = :ValIcmsPartilUfDest,
	                            VAL_BCICMS_UF_DEST = :ValBcicmsUfDest,
	                            VAL_ICMS_COMB_POBREZA = :ValIcmsCombPobreza,
	                            VAL_BC_FCP = :ValBcFcp,
	                            VAL_IPI = :ValIpi,
	                            VAL_BASE_IPI = :ValBaseIpi,
	                            VAL_CUSTO_REPOSICAO = :ValCustoReposicao,
	                            VAL_CUSTO_REPOSICAO_APRAZO = :ValCustoReposicaoAprazo,
	                            VAL_DEVERIA = :ValDeveria,
	                            VAL_CUSTO_MOEDA1 = :ValCustoMoeda1,
	                            VAL_CUSTO_MOEDA2 = :ValCustoMoeda2,
	                            VAL_CUSTO_MOEDA3 = :ValCustoMoeda3,
	                            VAL_MOEDA1 = :ValMoeda1,
	                            VAL_MOEDA2 = :ValMoeda2,
	                            VAL_MOEDA3 = :ValMoeda3,
	                            VAL_EMBALAGEM = :ValEmbalagem,
	                            VAL_DESCONTO_IRRF = :ValDescontoIrrf,
	                            VAL_BASE_ICM_RETIDO = :ValBaseIcmRetido,
	                            VAL_ICMS_RETIDO = :ValIcmsRetido,
	                            VAL_FCP_ST = :ValFcpSt,
	                            VAL_BCFCP_ST = :ValBcfcpSt,
	                            BASE_PIS = :BasePis,
	                            BASE_ICMS = :BaseIcms,
	                            BASE_COFINS = :BaseCofins,
	                            VAL_PIS = :ValPis,
	                            VAL_COFINS = :ValCofins,
	                            BASE_ICMS_AUX_OUTROS = :BaseIcmsAuxOutros,
	                            VALOR_ICMS_AUX_OUTROS = :valorIcmsAuxOutros,
	                            VAL_BASE_PIS_ST = :ValBasePisSt,
	                            VAL_PIS_SUBTRIBUTARIA = :ValPisSubtributaria,
	                            VAL_BASE_COFINS_ST = :ValBaseCofinsSt,
	                            VAL_COFINS_SUBST_TRIBUTARIA = :ValCofinsSubstTributaria,
	                            VAL_CSLL = :ValCsll,
	                            VAL_BASE_PCC = :ValBasePcc
                            where
	                            EMPRESA = :Empresa
	                            AND REVENDA = :Revenda
	                            AND TIPO_TRANSACAO = :TipoTransacao
	                            AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                            AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
	                            AND CONTADOR = :Contador
	                            AND ORDEM = :Ordem
	                            AND ITEM_ESTOQUE = :ItemEstoque";

            // The affected-row count is not checked, so an item that matches no row is updated
            // silently.
            base.DbContext.Execute(consulta, itemNota);
        }

        /// <summary>
        /// Deletes every item line of one invoice, using the same key as
        /// ExcluiRegistroFatMovimentoItem but without ORDEM.
        /// </summary>
        public void ExcluiMovimentoItens(int empresa, int revenda, long numeroNotaFiscal,
            string serieNotaFiscal, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            // With no ORDEM filter, all lines under this invoice key are removed in one statement.
            string consulta = @"DELETE FROM FAT_MOVIMENTO_ITEM WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :serieNotaFiscal
					AND TIPO_TRANSACAO = :tipoTransacao
					AND CONTADOR = :contador ";

            // Passing the caller's transaction lets this bulk delete run together with related
            // header changes.
            base.DbContext.Execute(consulta, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador }, transaction);
        }
    }
}
