/*
 * Copies the items of an earlier invoice (the source or transfer note named by the request's
 * NotaTransferencia fields) into the invoice being edited, then updates the destination header
 * totals and sets the screen's button flags. The source header is read first. Its
 * industrialization type and the destination transaction type decide whether any item is imported
 * and whether the import runs in return mode, where each quantity is cut to what is still
 * unreturned on the source operation. Items to copy must match one of two selection lists, chosen
 * by the PecaMaisDeUmaTributacao parameter. Each matched row becomes a new item whose amounts are
 * scaled by the ratio of new to old quantity; the part's revenda record is created or updated and
 * the item is inserted. Totals kept in locals across the loop are written to the destination
 * header afterwards, and the button flags are settled last, with later checks overriding earlier
 * ones.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Oficina.Modulos;
using MelveLin.Gerencial;
using MelveLin.DTO.Models.Faturamento;
using FatMovimentoItemModel = Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento;
using MelveLin.CRM.Modulo;
using MelveLin.Pecas;
using MelveLin.DTO.Models.Contabilidade;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        /// <summary>
        /// Returns the button-enable flags, the visibility of the other-code transfer tab and, in
        /// return mode, the revenda and client of the devolution. Inserted items, item-revenda
        /// records and header totals are written through the modules as side effects. The request
        /// carries both notes: Empresa, Revenda, NumeroNotaFiscal, SerieNotaFiscal, TipoTransacao
        /// and Contador describe the destination, and the fields ending in NotaTransferencia
        /// describe the source.
        /// </summary>
        public ImportarItensNotaTransferenciaFinalResult ImportarItensNotaTransferenciaFinal(SelRegistroImportarItensNotaRequest request)
        {
            var response = new ImportarItensNotaTransferenciaFinalResult();

            PecParametroModulo pecParametroModulo = new PecParametroModulo();
            var fatTipoTransacaoModulo = new FatTipoTransacaoModulo();
            var fatMovimentoItemModulo = new FatMovimentoItemModulo();
            var fatMovimentoCapaModulo = new FatMovimentoCapaModulo();
            var fatDadoAdicionalModulo = new FatDadoAdicionalModulo();
            var fatCodfiscalOperacaoModulo = new FatCodfiscalOperacaoModulo();
            var fatCfopUfModulo = new FatCfopUfModulo();
            var fatClienteModulo = new FatClienteModulo();
            var pecItemRevendaModulo = new PecItemRevendaModulo();
            var pecItemEstoqueModulo = new PecItemEstoqueModulo();
            // Built for the destination empresa and revenda. Its Marca is read once and used only
            // in the rule that decides whether order lookups are filtered by client.
            var gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            var funcoesGerais = new FuncoesGerais();
            var fatMapaTipoTransacaoModulo = new FatMapaTipoTransacaoModulo();

            var marca = gerRevendaModulo.Marca;
            // UF of the destination revenda, passed to RetornaCFO for every item. The client's UF
            // from RetornaUFCLiente below is a separate value; it selects the FatCfopUf row for
            // the interstate sharing fields.
            var uf = gerRevendaModulo.ObterUF(request.Empresa,
                        request.Revenda);
            // Parts parameters of the destination revenda. They choose the selection list, the
            // aggregate grouping, the order-lookup rule, the location defaults for new
            // item-revenda records and the button rules.
            var pecParametroModel = pecParametroModulo.ObterRegistroPecParametro(request.Empresa, request.Revenda);
            // Transaction type of the destination note. Its Tipo and SubtipoTransacao drive return
            // mode, the choice between entry and exit tax codes and the final button rules.
            var fatTipoTransacaoModel = fatTipoTransacaoModulo.ObterRegistroFatTipoTransacao(request.TipoTransacao);
            // Destination header. Its Cliente, Contato and key fields are reused for every new
            // item, and it receives the recalculated totals after the loop.
            var fatMovimentoCapaModel = fatMovimentoCapaModulo.ObterRegistroFatMovimentoCapa(request);
            // A null client on the destination header is passed as 0.
            var ufCliente = FuncoesGerais.RetornaUFCLiente(
                request.Empresa,
                request.Revenda,
                fatMovimentoCapaModel.Cliente ?? 0); // UF CLIENTE

            // One database timestamp for the whole import, so every item-revenda record touched in
            // this call gets the same first-entry, last-entry and stock-change dates.
            DateTime dataHoraAtual = funcoesGerais.DataHoraBD();
            // Running totals accumulated per inserted item and written to the destination header
            // after the loop. The five totalRPFR values are fed only when the client's UF has a
            // sharing setup with a positive rate; the others are fed by every inserted item.
            decimal totalRPFRPartilUfRem = 0.0m;
            decimal totalRPFRPartilUfDest = 0.0m;
            decimal totalRPFRBcicmsUfDest = 0.0m;
            decimal totalRPFRIcmsCombPobreza = 0.0m;
            decimal totalRPFRBcFcp = 0.0m;
            decimal totalPisSt = 0.0m;
            decimal totalPisSubst = 0.0m;
            decimal totalCofinsSt = 0.0m;
            decimal totalCofinsSubst = 0.0m;
            decimal totalPcc = 0.0m;
            decimal totalCsll = 0.0m;
            decimal totalDescIrrf = 0.0m;

            // Query for the source header: the shared base select from FatMovimentoCapaModulo plus
            // the full note key. Optional filters are appended below before it runs, so their
            // order relative to this string does not matter.
            string SelectFatMovimentoCapaForUpdateBase = " " + fatMovimentoCapaModulo.SelectFatMovimentoCapa + @"
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador";

            var cbx_NfRefNotaCancelVal = request.CkbNfRefNotaCancel;

            // Unless the user chose to reference a cancelled note ('S'), only headers with STATUS
            // 'F' are accepted as the source.
            if (cbx_NfRefNotaCancelVal != 'S')
            {
                SelectFatMovimentoCapaForUpdateBase += " and STATUS = 'F' ";
            }

            if (request.DtaEntradaSaidaNotaTransferencia.HasValue)
            {
                // The time part is removed from the request value itself, so the bound parameter
                // is midnight of that day and the appended filter compares dates only. The request
                // keeps the truncated value for the rest of the call.
                request.DtaEntradaSaidaNotaTransferencia = request.DtaEntradaSaidaNotaTransferencia.Value.Date;

                SelectFatMovimentoCapaForUpdateBase += $" AND DTA_ENTRADA_SAIDA = :DtaEntradaSaidaNotaTransferencia ";
            }

            // Revenda is bound to the transfer revenda, not the destination one, because the
            // source note belongs to that revenda. TipoTransacao, Contador, Fatoperacao, Contato
            // and TipoIndustrializacao of this header are reused below.
            var fatMovimentoCapaDadosModel = this.DbContext.Obter<FatMovimentoCapaDadosModel>(
                SelectFatMovimentoCapaForUpdateBase,
                new
                {
                    Empresa = request.Empresa,
                    Revenda = request.CodRevendaNotaTransferencia,
                    NumeroNotaFiscal = request.NumeroNotaFiscalNotaTransferencia,
                    SerieNotaFiscal = request.SerieNotaFiscalNotaTransferencia,
                    TipoTransacao = request.TipoTransacaoNotaTransferencia,
                    Contador = request.ContadorNotaTransferencia,
                    DtaEntradaSaidaNotaTransferencia = request.DtaEntradaSaidaNotaTransferencia
                });

            // Return mode: the destination note is an entry ('E') of subtype 'D'. In this mode
            // each part's quantity is reduced to the balance still open on the source operation,
            // and a part with nothing left is skipped.
            bool nfRetornoCanTransf = fatTipoTransacaoModel.Tipo == 'E' && fatTipoTransacaoModel.SubtipoTransacao == 'D';

            var tipoIndustrializacao = fatMovimentoCapaDadosModel.TipoIndustrializacao;
            // Any industrialization type other than '0' turns return mode off; null is read as
            // '0'.
            if ((tipoIndustrializacao ?? '0') != '0')
                nfRetornoCanTransf = false;

            // Transaction type of the source note, kept apart from fatTipoTransacaoModel, which
            // describes the destination. Only its SubtipoTransacao is used, to decide whether the
            // plain selection list is loaded.
            var fatTipoTransacao = fatTipoTransacaoModulo.ObterRegistroFatTipoTransacao(fatMovimentoCapaDadosModel.TipoTransacao);

            // Items actually inserted. Its count decides whether the contact reference and the
            // PIS, COFINS, PCC, CSLL and IRRF header totals are written.
            List<FatMovimentoItemModel> listaItemProcessados = new List<FatMovimentoItemModel>();

            // Same test in numeric form: items are imported only when the converted
            // industrialization type is zero, as it is for '0' or null. Otherwise nothing is
            // imported, and the method goes straight to the header and button logic with all
            // totals at zero.
            if ((tipoIndustrializacao ?? '0').ToString().ToInt() == 0)
            {
                // At most one of these lists is filled. listaItemSelecionados is used when a part
                // may carry more than one tributação and is matched by ItemEstoque and Ordem.
                // listaItemSelecionaTodos is used otherwise and is matched by ItemEstoque only. An
                // empty list means no source row is imported.
                var listaItemSelecionados = new List<ItemSelecionadoNotaModel>();
                var listaItemSelecionaTodos = new List<ItemSelecionadoNotaModel>();

                if (pecParametroModel.PecaMaisDeUmaTributacao != 'S')
                {
                    // listaItemSelecionaTodos is loaded only when BuscaItensNota returns text, the
                    // parameter ObrigaImpNotaTrans is 'N' and the source note is not a transfer
                    // (subtype 'T'). If any condition fails the list stays empty, and no item of
                    // the source note is imported in this mode.
                    bool buscaItensProcessados = true;

                    if (string.IsNullOrEmpty(this.BuscaItensNota(request)))
                    {
                        buscaItensProcessados = false;
                    }

                    bool alterouNfDevolucaoTransf = pecParametroModel.ObrigaImpNotaTrans == 'N' &&
                                    fatTipoTransacao.SubtipoTransacao != 'T';

                    if (!alterouNfDevolucaoTransf)
                    {
                        buscaItensProcessados = false;
                    }

                    if (buscaItensProcessados)
                    {
                        listaItemSelecionaTodos = this.ImportarItensBuscaItens(request);
                    }
                }
                else
                {
                    // Selection for the many-tributações case, carrying Ordem, Quantidade and
                    // NroLancamentoOs for each chosen row.
                    listaItemSelecionados = this.ImportarItensBuscaItensBitributacao(request);
                }

                // Per-part aggregate of the source note, used when the same part appears on
                // several rows. With PecaMaisDeUmaTributacao 'S', ORDEM is added both to the
                // select list here and to the group by below, so rows with different Ordem stay in
                // separate groups.
                var selectForTotalItemBase = "select ITEM_ESTOQUE ItemEstoque, ";

                if (pecParametroModel.PecaMaisDeUmaTributacao == 'S')
                {
                    selectForTotalItemBase += " ORDEM Ordem, ";
                }

                // Every column is wrapped in coalesce, so a null on any single row does not turn
                // the group's sum into null.
                selectForTotalItemBase += @"    COUNT(ITEM_ESTOQUE)                          QtdItem,                    
                                    SUM(coalesce(VAL_TOTAL_REAL_ITEM,0))         ValTotalRealItem,         
                                    SUM(coalesce(VAL_TOTAL_NOTA_ITEM,0))         ValTotalNotaItem,         
                                    SUM(coalesce(VAL_CUSTO_MEDIO,0))             ValCustoMedio ,             
                                    SUM(coalesce(VAL_CUSTO_MEDIO_SEM_ICMSRET,0)) ValCustoMedioSemIcmsret, 
                                    SUM(coalesce(QUANTIDADE,0))                  QtdTotal,                   
                                    SUM(coalesce(VAL_DESCONTO,0))                ValDesconto,                
                                    SUM(coalesce(PER_DESCONTO,0))                PerDesconto,                
                                    SUM(coalesce(VAL_FRETE,0))                   ValFrete,                   
                                    SUM(coalesce(VAL_SEGURO,0))                  ValSeguro,                  
                                    SUM(coalesce(VAL_FRETE_PF,0))                ValFretePf,                
                                    SUM(coalesce(VAL_ICMS_FRETE_PF,0))           ValIcmsFretePf,           
                                    SUM(coalesce(VAL_ICMS,0))                    ValIcms,                    
                                    SUM(coalesce(VAL_ICMS_DIFERIDO,0))           ValIcmsDiferido,           
                                    SUM(coalesce(VAL_ICMS_PARTIL_UF_REM,0))      ValIcmsPartilUfRem,      
                                    SUM(coalesce(VAL_ICMS_PARTIL_UF_DEST,0))     ValIcmsPartilUfDest,     
                                    SUM(coalesce(VAL_BCICMS_UF_DEST,0))          ValBcicmsUfDest,          
                                    SUM(coalesce(VAL_ICMS_COMB_POBREZA,0))       ValIcmsCombPobreza,       
                                    SUM(coalesce(VAL_BC_FCP,0))                  ValBcFcp,                  
                                    SUM(coalesce(VAL_IPI,0))                     ValIpi,                     
                                    SUM(coalesce(VAL_BASE_IPI,0))                ValBaseIpi,                
                                    SUM(coalesce(VAL_CUSTO_REPOSICAO,0))         ValCustoReposicao,         
                                    SUM(coalesce(VAL_CUSTO_REPOSICAO_APRAZO,0))  ValCustoReposicaoAprazo,  
                                    SUM(coalesce(VAL_DEVERIA,0))                 ValDeveria,                 
                                    SUM(coalesce(VAL_CUSTO_MOEDA1,0))            ValCustoMoeda1,            
                                    SUM(coalesce(VAL_CUSTO_MOEDA2,0))            ValCustoMoeda2,            
                                    SUM(coalesce(VAL_CUSTO_MOEDA3,0))            ValCustoMoeda3,            
                                    SUM(coalesce(VAL_MOEDA1,0))                  ValMoeda1,                  
                                    SUM(coalesce(VAL_MOEDA2,0))                  ValMoeda2,                  
                                    SUM(coalesce(VAL_MOEDA3,0))                  ValMoeda3,                  
                                    SUM(coalesce(VAL_EMBALAGEM,0))               ValEmbalagem,               
                                    SUM(coalesce(VAL_DESCONTO_IRRF,0))           ValDescontoIrrf,           
                                    SUM(coalesce(VAL_BASE_ICM_RETIDO,0))         ValBaseIcmRetido,         
                                    SUM(coalesce(VAL_ICMS_RETIDO,0))             ValIcmsRetido,             
                                    SUM(coalesce(VAL_FCP_ST,0))                  ValFcpSt,                  
                                    SUM(coalesce(VAL_BCFCP_ST,0))                ValBcfcpSt,                
                                    SUM(coalesce(BASE_PIS,0))                    BasePis,                    
                                    SUM(coalesce(BASE_ICMS,0))                   BaseIcms,                   
                                    SUM(coalesce(BASE_COFINS,0))                 BaseCofins,                 
                                    SUM(coalesce(VAL_PIS,0))                     ValPis,                     
                                    SUM(coalesce(VAL_COFINS,0))                  ValCofins,                 
                                    SUM(coalesce(BASE_ICMS_AUX_OUTROS,0))        BaseIcmsAuxOutros,        
                                    SUM(coalesce(VALOR_ICMS_AUX_OUTROS,0))       ValorIcmsAuxOutros,       
                                    SUM(coalesce(VAL_BASE_PIS_ST,0))             ValBasePisSt,             
                                    SUM(coalesce(VAL_PIS_SUBTRIBUTARIA,0))       ValPisSubtributaria,       
                                    SUM(coalesce(VAL_BASE_COFINS_ST,0))          ValBaseCofinsSt,          
                                    SUM(coalesce(VAL_COFINS_SUBST_TRIBUTARIA,0)) ValCofinsSubstTributaria, 
                                    SUM(coalesce(VAL_CSLL,0))                    ValCsll,                    
                                    SUM(coalesce(VAL_BASE_PCC,0))                ValBasePcc,
                                    SUM(coalesce(VAL_ENCARGOS_FINANCEIROS,0))    ValEncargosFinanceiros
                               from FAT_MOVIMENTO_ITEM                                                        
                              where EMPRESA            = :Empresa
                                and REVENDA            = :CodRevendaNotaTransferencia
                                and NUMERO_NOTA_FISCAL = :NumeroNotaFiscalNotaTransferencia
                                and SERIE_NOTA_FISCAL  = :SerieNotaFiscalNotaTransferencia
                                and TIPO_TRANSACAO     = :TipoTransacao
                                and CONTADOR           = :Contador
                              group by ITEM_ESTOQUE";

                // Appended after the whole statement because "group by ITEM_ESTOQUE" is its last
                // clause. The resulting "group by ITEM_ESTOQUE, ORDEM" matches the extra ORDEM
                // column in the select list.
                if (pecParametroModel.PecaMaisDeUmaTributacao == 'S')
                {
                    selectForTotalItemBase += ", ORDEM ";
                }

                // TipoTransacao and Contador come from the source header read above, not from the
                // request; the remaining key fields come from the request.
                var listaTotalItems = this.DbContext.ObterLista<TotalItemModel>(
                    selectForTotalItemBase,
                new
                {
                    Empresa = request.Empresa,
                    CodRevendaNotaTransferencia = request.CodRevendaNotaTransferencia,
                    NumeroNotaFiscalNotaTransferencia = request.NumeroNotaFiscalNotaTransferencia,
                    SerieNotaFiscalNotaTransferencia = request.SerieNotaFiscalNotaTransferencia,
                    TipoTransacao = fatMovimentoCapaDadosModel.TipoTransacao,
                    Contador = fatMovimentoCapaDadosModel.Contador
                });

                // Rows of the source note, looked up with the request's source transaction type
                // and the Contador of the header found above. Each row is examined once in the
                // loop.
                var listaItensNota = fatMovimentoItemModulo.ConsultaListaItemNota(new FatMovimentoItemBaseModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.CodRevendaNotaTransferencia ?? default,
                    NumeroNotaFiscal = request.NumeroNotaFiscalNotaTransferencia ?? default,
                    SerieNotaFiscal = request.SerieNotaFiscalNotaTransferencia,
                    TipoTransacao = request.TipoTransacaoNotaTransferencia,
                    Contador = fatMovimentoCapaDadosModel.Contador
                });

                foreach (var itemImporta in listaItensNota)
                {
                    // A row is copied only when it has a matching selection entry not yet marked
                    // Enviado 'S'. Find returns the first match. In the single-tributação path,
                    // once return mode marks an entry, any later row with the same ItemEstoque
                    // finds that same marked entry and is skipped.
                    bool setaEnviado = false;
                    var it = listaItemSelecionados.Find(x =>
                        x.ItemEstoque == itemImporta.ItemEstoque
                        && x.Ordem == itemImporta.Ordem);

                    var det = listaItemSelecionaTodos.Find(x => x.ItemEstoque == itemImporta.ItemEstoque);

                    if (pecParametroModel.PecaMaisDeUmaTributacao == 'S')
                    {
                        if (it != null && it.Enviado != 'S')
                        {
                            setaEnviado = true;
                        }
                    }
                    else
                    {
                        if (det != null && det.Enviado != 'S')
                        {
                            setaEnviado = true;
                        }
                    }
                    if (setaEnviado)
                    {
                        // qtdOld is the new quantity and qtdLoteOld the quantity it is taken from.
                        // Both start as the source row's quantity, so outside return mode the
                        // ratio is 1 and every amount is copied unchanged.
                        var qtdOld = itemImporta.Quantidade;
                        var qtdLoteOld = itemImporta.Quantidade;

                        // The entry is marked as sent before anything else. A repeated part later
                        // in the loop is therefore not imported again; the aggregate below folds
                        // all rows of that part into this first one.
                        if (nfRetornoCanTransf)
                        {
                            if (pecParametroModel.PecaMaisDeUmaTributacao == 'S')
                            {
                                it.Enviado = 'S';
                            }
                            else
                            {
                                det.Enviado = 'S';
                            }

                            // Finds the stock code linked through ITEM_ESTOQUE_PUB to this item's
                            // active substitution records (SITUACAO 'S'), most recent
                            // DTA_ALTERACAO first. ObterScalar returns it as a string.
                            var querySelItPedidos = $@" select PIE.ITEM_ESTOQUE
                                    from PEC_ITEM_SUBSTITUIDO PIS 
                                    LEFT JOIN PEC_ITEM_ESTOQUE PIE ON PIE.ITEM_ESTOQUE_PUB = PIS.ITEM_ESTOQUE_PUB 
                                    where PIS.ITEM_ESTOQUE = :ItemEstoque
                                      AND PIS.SITUACAO = 'S'
                                    ORDER BY PIS.DTA_ALTERACAO DESC ";

                            var itemAntigo = this.DbContext.ObterScalar<string>(querySelItPedidos, new { ItemEstoque = itemImporta.ItemEstoque });

                            // No substitution gives null. A null or non-positive current code is
                            // also bound as null, and a null inside the SQL IN list matches no
                            // row, so only real codes are counted.
                            int? itemEstoqueAntigo = string.IsNullOrEmpty(itemAntigo) ? (int?)null : itemAntigo.ToInt();
                            int? itemEstoqueAtual = (itemImporta.ItemEstoque ?? 0) > 0 ? itemImporta.ItemEstoque : null;

                            // Open balance of the part: the quantity on non-cancelled notes of the
                            // source operation (FATOPERACAO), minus the quantity on non-cancelled
                            // notes citing it as FATOPERACAO_ORIGINAL under the substituted or
                            // current code. Notes sharing the destination note's contact are left
                            // out of both sums, so the note being built does not count against
                            // itself. For example, 10 shipped and 4 already returned gives 6. If
                            // no row matches the first sum, SQL yields null for the whole
                            // difference.
                            var selectForTipoItemBase = @"select (SELECT SUM(FMI.QUANTIDADE) QTDE
                                      FROM FAT_MOVIMENTO_ITEM FMI,
                                           FAT_MOVIMENTO_CAPA FMC
                                      WHERE FMC.EMPRESA              = :Empresa
                                      AND   FMC.REVENDA              = :CodRevendaNotaTransferencia
                                      AND   FMC.FATOPERACAO = :Fatoperacao
                                      AND   FMC.STATUS               <> 'C'
                                      AND   FMC.CONTATO   NOT IN (SELECT FM1.CONTATO FROM FAT_MOVIMENTO_CAPA FM1
                                                                             WHERE FM1.EMPRESA = :EmpresaNotaAtual
                                                                             AND   FM1.REVENDA = :Revenda
                                                                             AND   FM1.CONTATO = :Contato
                                                                             AND   FM1.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                                             AND   FM1.TIPO_TRANSACAO = :TipoTransacao
                                                                             AND   FM1.CONTADOR = :Contador)
                                      AND   FMI.EMPRESA              = FMC.EMPRESA
                                      AND   FMI.REVENDA              = FMC.REVENDA
                                      AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL
                                      AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL
                                      AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO
                                      AND   FMI.CONTADOR             = FMC.CONTADOR
                                      AND   FMI.ITEM_ESTOQUE         = :ItemEstoque) 
                                      - 
                                      (SELECT coalesce(SUM(FMI.QUANTIDADE),0) QTDE
                                      FROM FAT_MOVIMENTO_ITEM FMI,
                                           FAT_MOVIMENTO_CAPA FMC
                                      WHERE FMC.EMPRESA              = :Empresa
                                      AND   FMC.REVENDA              = :CodRevendaNotaTransferencia
                                      AND   FMC.FATOPERACAO_ORIGINAL = :Fatoperacao
                                      AND   FMC.STATUS               <> 'C'
                                      AND   FMC.CONTATO   NOT IN (SELECT FM1.CONTATO FROM FAT_MOVIMENTO_CAPA FM1
                                                                             WHERE FM1.EMPRESA = :EmpresaNotaAtual
                                                                             AND   FM1.REVENDA = :Revenda
                                                                             AND   FM1.CONTATO = :Contato
                                                                             AND   FM1.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                                             AND   FM1.TIPO_TRANSACAO = :TipoTransacao
                                                                             AND   FM1.CONTADOR = :Contador)
                                      AND   FMI.EMPRESA              = FMC.EMPRESA
                                      AND   FMI.REVENDA              = FMC.REVENDA
                                      AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL
                                      AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL
                                      AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO
                                      AND   FMI.CONTADOR             = FMC.CONTADOR
                                      AND   FMI.ITEM_ESTOQUE         in (:ItemEstoqueAntigo, :ItemEstoqueAtual) ) 
                                      QTDE  FROM GER_DBVERSAO ";

                            var saldosQuantidadeEntregue = this.DbContext.Obter<ObterQuantidadeModel>(selectForTipoItemBase, new
                            {
                                Empresa = request.Empresa,
                                CodRevendaNotaTransferencia = request.CodRevendaNotaTransferencia,
                                Fatoperacao = fatMovimentoCapaDadosModel.Fatoperacao,
                                EmpresaNotaAtual = fatMovimentoCapaModel.Empresa,
                                Revenda = fatMovimentoCapaModel.Revenda,
                                Contato = fatMovimentoCapaModel.Contato,
                                SerieNotaFiscal = fatMovimentoCapaModel.SerieNotaFiscal,
                                TipoTransacao = fatMovimentoCapaModel.TipoTransacao,
                                Contador = fatMovimentoCapaModel.Contador,
                                ItemEstoque = itemImporta.ItemEstoque,
                                ItemEstoqueAntigo = itemEstoqueAntigo,
                                ItemEstoqueAtual = itemEstoqueAtual
                            });

                            // The new quantity is the open balance; a null balance or no row at
                            // all becomes 0.
                            qtdOld = saldosQuantidadeEntregue?.Quantidade ?? 0;

                            // Aggregate group of this part. Find matches on ItemEstoque only, so
                            // when ORDEM splits a part into several groups, this takes the first
                            // of them.
                            var totalItem = listaTotalItems.Find(x => x.ItemEstoque == itemImporta.ItemEstoque);

                            // When the part spans several source rows, this first row takes the
                            // summed amounts, and qtdLoteOld becomes the total quantity, so
                            // scaling works on the whole lot. For example, rows of 2 and 3 units
                            // worth 100 and 150 become 5 units worth 250, and an open balance of 4
                            // gives 200.
                            if ((totalItem.QtdItem ?? 0) > 1)
                            {
                                qtdLoteOld = (double)(totalItem.QtdTotal ?? 0);
                                itemImporta.ValTotalRealItem = totalItem.ValTotalRealItem ?? 0;
                                itemImporta.ValTotalNotaItem = totalItem.ValTotalNotaItem ?? 0;
                                itemImporta.ValCustoMedio = totalItem.ValCustoMedio;
                                itemImporta.ValCustoMedioSemIcmsret = totalItem.ValCustoMedioSemIcmsret;
                                itemImporta.ValDesconto = totalItem.ValDesconto;
                                // The discount percentage is recomputed from the summed amounts
                                // and rounded through CNPUtils.RoundToCNP. For example, 25 of
                                // discount on 250 gives 10.
                                itemImporta.PerDesconto = CNPUtils.RoundToCNP((double)(itemImporta.ValDesconto / itemImporta.ValTotalNotaItem).Value * 100, -2);
                                itemImporta.ValTotalRealItem = totalItem.ValTotalRealItem ?? 0;
                                itemImporta.ValTotalNotaItem = totalItem.ValTotalNotaItem ?? 0;
                                itemImporta.ValCustoMedio = totalItem.ValCustoMedio;
                                itemImporta.ValDesconto = totalItem.ValDesconto;
                                itemImporta.ValFrete = totalItem.ValFrete;
                                itemImporta.ValSeguro = totalItem.ValSeguro;
                                itemImporta.ValEncargosFinanceiros = totalItem.ValEncargosFinanceiros;
                                itemImporta.ValFretePf = totalItem.ValFretePf;
                                itemImporta.ValIcmsFretePf = totalItem.ValIcmsFretePf;
                                itemImporta.ValIcms = totalItem.ValIcms;
                                itemImporta.ValIcmsDiferido = totalItem.ValIcmsDiferido;
                                itemImporta.ValIcmsPartilUfRem = totalItem.ValIcmsPartilUfRem;
                                itemImporta.ValIcmsPartilUfDest = totalItem.ValIcmsPartilUfDest;
                                itemImporta.ValBcicmsUfDest = totalItem.ValBcicmsUfDest;
                                itemImporta.ValIcmsCombPobreza = totalItem.ValIcmsCombPobreza;
                                itemImporta.ValBcFcp = totalItem.ValBcFcp;
                                itemImporta.ValIpi = totalItem.ValIpi;
                                itemImporta.ValBaseIpi = totalItem.ValBaseIpi;
                                itemImporta.ValCustoReposicao = totalItem.ValCustoReposicao;
                                itemImporta.ValCustoReposicaoAprazo = totalItem.ValCustoReposicaoAprazo;
                                itemImporta.ValDeveria = totalItem.ValDeveria;
                                itemImporta.ValCustoMoeda1 = totalItem.ValCustoMoeda1;
                                itemImporta.ValCustoMoeda2 = totalItem.ValCustoMoeda2;
                                itemImporta.ValCustoMoeda3 = totalItem.ValCustoMoeda3;
                                itemImporta.ValMoeda1 = totalItem.ValMoeda1;
                                itemImporta.ValMoeda2 = totalItem.ValMoeda2;
                                itemImporta.ValMoeda3 = totalItem.ValMoeda3;
                                itemImporta.ValEmbalagem = totalItem.ValEmbalagem;
                                itemImporta.ValDescontoIrrf = totalItem.ValDescontoIrrf;
                                itemImporta.ValBaseIcmRetido = totalItem.ValBaseIcmRetido;
                                itemImporta.ValIcmsRetido = totalItem.ValIcmsRetido;
                                itemImporta.ValFcpSt = totalItem.ValFcpSt;
                                itemImporta.ValBcfcpSt = totalItem.ValBcfcpSt;
                                itemImporta.BasePis = totalItem.BasePis;
                                itemImporta.BaseIcms = totalItem.BaseIcms;
                                itemImporta.BaseCofins = totalItem.BaseCofins;
                                itemImporta.ValPis = totalItem.ValPis;
                                itemImporta.ValCofins = totalItem.ValCofins;
                                itemImporta.BaseIcmsAuxOutros = totalItem.BaseIcmsAuxOutros;
                                itemImporta.ValorIcmsAuxOutros = totalItem.ValorIcmsAuxOutros;
                                itemImporta.ValCustoMedioSemIcmsret = totalItem.ValCustoMedioSemIcmsret;
                                itemImporta.ValBasePisSt = totalItem.ValBasePisSt;
                                itemImporta.ValPisSubtributaria = totalItem.ValPisSubtributaria;
                                itemImporta.ValBaseCofinsSt = totalItem.ValBaseCofinsSt;
                                itemImporta.ValCofinsSubstTributaria = totalItem.ValCofinsSubstTributaria;
                                itemImporta.ValCsll = totalItem.ValCsll;
                                itemImporta.ValBasePcc = totalItem.ValBasePcc;

                                // Writes the summed amounts back onto the source row, passing the
                                // same model as both data and key. This happens before the
                                // zero-balance check, so it also happens for a part that is then
                                // skipped.
                                fatMovimentoItemModulo.AlteraRegistroFatMovimentoItem(
                                        itemImporta,
                                        itemImporta);
                            }

                            // Nothing left to return for this part, so it is skipped without
                            // inserting an item or touching its item-revenda record.
                            if (saldosQuantidadeEntregue != null && (saldosQuantidadeEntregue.Quantidade ?? 0) == 0)
                            {
                                continue;
                            }
                        }

                        // Part master record. Its fiscal position and tax codes feed the
                        // tributação and CFOP lookups.
                        var pecItemEstoqueModel = pecItemEstoqueModulo.GetPecItemEstoque(request.Empresa, itemImporta.ItemEstoque ?? 0);

                        var posicaoFiscal = pecItemEstoqueModel.PosicaoFiscal;
                        var codigoTributacao = 0;

                        // Return notes take the part's exit tax code (CodigoTributacaoS); every
                        // other transaction type takes the entry code (CodigoTributacaoE).
                        if (fatTipoTransacaoModel.Tipo == 'E' && fatTipoTransacaoModel.SubtipoTransacao == 'D')
                        {
                            codigoTributacao = pecItemEstoqueModel.CodigoTributacaoS;
                        }
                        else
                        {
                            codigoTributacao = pecItemEstoqueModel.CodigoTributacaoE;
                        }

                        // Presence indicator read for the source header's contact; null becomes 0.
                        var  indPresencaVenda = fatDadoAdicionalModulo.RetornaIndicadorPresenca(
                            request.Empresa,
                            request.Revenda,
                            fatMovimentoCapaDadosModel.Contato) ?? 0;

                        // Tributação code stored on the new item, derived from the destination
                        // transaction type, the chosen tax code and the destination client.
                        var codTributacaoVenda = FuncoesGerais.RetornaCodTributacao(
                                request.Empresa,
                                request.Revenda,
                                fatMovimentoCapaModel.TipoTransacao,
                                codigoTributacao,
                                fatMovimentoCapaModel.Cliente ?? 0);

                        // CFOP of the new item, computed from the destination revenda's UF, the
                        // transaction type, the client, the tax code and the fiscal position. The
                        // same value later keys the retained-ICMS rate, the sharing setup and the
                        // motive codes.
                        var cfopCompativelNotaRetono = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(
                                        request.Empresa,
                                        request.Revenda,
                                        uf,
                                        fatMovimentoCapaModel.TipoTransacao,
                                        fatMovimentoCapaModel.Cliente ?? 0,
                                        codigoTributacao,
                                        "P",
                                        "",
                                        posicaoFiscal,
                                        indPresencaVenda);

                        // -1 from RetornaCFO means no CFOP could be determined. The import stops
                        // here with a BeltaroException carrying 412 and the item code in the
                        // message.
                        if (cfopCompativelNotaRetono == -1)
                        {
                            throw new BeltaroException($"[Erro 2109] Erro em RetornaCFO para o item [{itemImporta.ItemEstoque}].", null, 412, "", null);
                        }

                        // Ordem of the new row on the destination note, fetched again for each
                        // item, after the inserts of earlier iterations.
                        var ordemNf = fatMovimentoItemModulo.RetornaBrirazoOrdem(
                                        request.Empresa,
                                        request.Revenda,
                                        request.NumeroNotaFiscal,
                                        request.SerieNotaFiscal,
                                        request.TipoTransacao,
                                        request.Contador);

                        // Client document number; it is used only in the order-lookup rule below.
                        var cpfcnpjCliente = fatClienteModulo.ObterCpfCnpj(fatMovimentoCapaModel.Cliente ?? 0);

                        DadosItemModel dadosItem;

                        // Orders are filtered by the destination client for return notes. They are
                        // also filtered when ValidaFornecedorPedido is 'S', except for one brand
                        // whose header has a Fonte and whose client is one of three fixed document
                        // numbers. In every other case an open order of the part from any client
                        // qualifies.
                        if ((fatTipoTransacaoModel.Tipo == 'E' &&
                            fatTipoTransacaoModel.SubtipoTransacao == 'D') ||
                            (pecParametroModel.ValidaFornecedorPedido == 'S' &&
                                !(marca == "GM" && fatMovimentoCapaModel.Fonte != null
                                        && (cpfcnpjCliente == "59275792002799" || cpfcnpjCliente == "59275792008991" || cpfcnpjCliente == "59275792009700"))))
                        {
                            // Open orders of this part in the destination revenda (SITUACAO not
                            // '3' or '9') placed by the destination client, sorted by revenda and
                            // then emission date.
                            dadosItem = this.DbContext.Obter<DadosItemModel>(@"Select PIP.PEDIDO Pedido, PIP.DTA_EMISSAO DtaEmissao, PIP.QTDE_PEDIDA QtdePerdida, PPE.REVENDA Revenda, 
                                          coalesce(PIP.PEDIDO_MONTADORA, cast(PPE.PEDIDO_MONTADORA as varchar(20))) PedidoMontadora
                                    from PEC_ITEM_PEDIDO PIP, PEC_PEDIDO PPE
                                   where PIP.EMPRESA      = :Empresa
                                     and PIP.REVENDA      = :Revenda
                                     and PIP.ITEM_ESTOQUE = :ItemEstoque
                                     and PIP.SITUACAO    not in ('3', '9')
                                     and PIP.EMPRESA     = PPE.EMPRESA
                                     and PIP.REVENDA     = PPE.REVENDA
                                     and PIP.PEDIDO      = PPE.PEDIDO
                                     and PPE.CLIENTE     = :Cliente
                                   order by PIP.REVENDA, PIP.DTA_EMISSAO",
                                new
                                {
                                    Empresa = request.Empresa,
                                    Revenda = request.Revenda,
                                    ItemEstoque = itemImporta.ItemEstoque,
                                    Cliente = fatMovimentoCapaModel.Cliente
                                });
                        }
                        else
                        {
                            // Same lookup without the client filter; the Cliente parameter is
                            // bound but does not appear in this statement.
                            dadosItem = this.DbContext.Obter<DadosItemModel>(@"Select PIP.PEDIDO Pedido, PIP.DTA_EMISSAO DtaEmissao, PIP.QTDE_PEDIDA QtdePerdida, PPE.REVENDA Revenda, 
                                          coalesce(PIP.PEDIDO_MONTADORA, cast(PPE.PEDIDO_MONTADORA as varchar(20))) PedidoMontadora
                                     from PEC_ITEM_PEDIDO PIP, PEC_PEDIDO PPE
                                    where PIP.EMPRESA      = :Empresa
                                      and PIP.REVENDA      = :Revenda
                                      and PIP.ITEM_ESTOQUE = :ItemEstoque
                                      and PIP.SITUACAO    not in ('3', '9')
                                      and PIP.EMPRESA     = PPE.EMPRESA
                                      and PIP.REVENDA     = PPE.REVENDA
                                      and PIP.PEDIDO      = PPE.PEDIDO
                                    order by PIP.REVENDA, PIP.DTA_EMISSAO",
                            new
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                ItemEstoque = itemImporta.ItemEstoque,
                                Cliente = fatMovimentoCapaModel.Cliente
                            });
                        }


                        // Amounts are scaled by qtdOld / qtdLoteOld: a row of 3 units worth 300
                        // with qtdOld 2 gives 200. The division comes first, so decimal precision
                        // applies to the per-unit value; 100 over 3 units times 3 gives 99.999…9
                        // rather than 100. The item code goes through BuscaCodigoItem, and the row
                        // starts with Calculado 'N' and OrdemTransacao 0.
                        var fatMovimentoItem = new FatMovimentoItemModel
                        {
                            NumeroNotaFiscal = fatMovimentoCapaModel.NumeroNotaFiscal,
                            SerieNotaFiscal = fatMovimentoCapaModel.SerieNotaFiscal,
                            TipoTransacao = fatMovimentoCapaModel.TipoTransacao,
                            Contador = fatMovimentoCapaModel.Contador,
                            Ordem = ordemNf,
                            Quantidade = qtdOld,
                            ValTotalRealItem = (itemImporta.ValTotalRealItem /
                                                    (decimal)qtdLoteOld) * (decimal)qtdOld,
                            ValTotalNotaItem = (itemImporta.ValTotalNotaItem /
                                                    (decimal)qtdLoteOld) * (decimal)qtdOld,
                            OrdemTransacao = 0,
                            CodfiscalOperacao = cfopCompativelNotaRetono,
                            ItemEstoque = this.BuscaCodigoItem(
                                request.Empresa,
                                request.Revenda,
                                itemImporta.ItemEstoque ?? 0,
                                request.TipoTransacaoNotaTransferencia),
                            TipoPedido = itemImporta.TipoPedido,
                            Calculado = 'N',
                            AtualizaDemanda = itemImporta.AtualizaDemanda,

                            ValCustoMedio = itemImporta.ValCustoMedio / (decimal)qtdLoteOld * (decimal)qtdOld,
                            ValDesconto = itemImporta.ValDesconto / (decimal)qtdLoteOld * (decimal)qtdOld,
                            PerDesconto = itemImporta.PerDesconto,
                            ValFrete = itemImporta.ValFrete / (decimal)qtdLoteOld * (decimal)qtdOld,
                            ValSeguro = itemImporta.ValSeguro / (decimal)qtdLoteOld * (decimal)qtdOld,
                            ValEncargosFinanceiros = itemImporta.ValEncargosFinanceiros / (decimal)qtdLoteOld * (decimal)qtdOld,
                            ValFretePf = itemImporta.ValFretePf / (decimal)qtdLoteOld * (decimal)qtdOld,
                            ValIcmsFretePf = itemImporta.ValIcmsFretePf / (decimal)qtdLoteOld * (decimal)qtdOld,
                            ValIcms = itemImporta.ValIcms / (decimal)qtdLoteOld * (decimal)qtdOld,
                            ValIcmsRetido = itemImporta.ValIcmsRetido / (decimal)qtdLoteOld * (decimal)qtdOld,
                        };


                        // With several tributações per part, the quantity of the new row comes
                        // from the selected entry.
                        if (pecParametroModel.PecaMaisDeUmaTributacao == 'S')
                        {
                            fatMovimentoItem.NroLancamentoOs = it.NroLancamentoOs;
                            fatMovimentoItem.Quantidade = it.Quantidade;
                        }

                        // Order taken from the lookup above; a non-empty Pedido on the source row
                        // replaces it further down.
                        if (dadosItem != null)
                        {
                            fatMovimentoItem.Pedido = dadosItem.Pedido;
                            fatMovimentoItem.RevendaPedido = dadosItem.Revenda;
                        }

                        // In return mode the motive codes swap sides. If the source code equals
                        // its own CFOP's COD_MOT_REST_COMPL, the new row gets COD_MOT_COMPL_TAB57
                        // of the new CFOP, and the reverse; a code matching neither gives an empty
                        // string. Outside return mode, or when the source has no code, the field
                        // is left untouched.
                        var codMotRestComplTab57 = "";

                        if (nfRetornoCanTransf && !string.IsNullOrEmpty(itemImporta.CodMotRestComplTab57))
                        {
                            if (itemImporta.CodMotRestComplTab57 == fatCodfiscalOperacaoModulo.BuscaNoCfop(
                                    request.Empresa,
                                    request.Revenda,
                                    itemImporta.CodfiscalOperacao ?? 0,
                                    "COD_MOT_REST_COMPL"))
                            {
                                codMotRestComplTab57 = fatCodfiscalOperacaoModulo.BuscaNoCfop(
                                    request.Empresa,
                                    request.Revenda,
                                    cfopCompativelNotaRetono,
                                    "COD_MOT_COMPL_TAB57");
                            }
                            else if (itemImporta.CodMotRestComplTab57 == fatCodfiscalOperacaoModulo.BuscaNoCfop(
                                    request.Empresa,
                                    request.Revenda,
                                    itemImporta.CodfiscalOperacao ?? 0,
                                    "COD_MOT_COMPL_TAB57"))
                            {
                                codMotRestComplTab57 = fatCodfiscalOperacaoModulo.BuscaNoCfop(
                                    request.Empresa,
                                    request.Revenda,
                                    cfopCompativelNotaRetono,
                                    "COD_MOT_REST_COMPL");
                            }

                            fatMovimentoItem.CodMotRestComplTab57 = codMotRestComplTab57;
                        }

                        // The source's retained-ICMS rate is kept only when it is positive and the
                        // user chose to import retained ICMS. Otherwise the rate configured for
                        // the new CFOP is used, or 0 when none is returned.
                        if ((itemImporta.AliqIcmsRetido ?? 0) > 0 &&
                            request.ImportaIcmsRetidoNotaTransferencia == 'S')
                        {
                            fatMovimentoItem.AliqIcmsRetido = itemImporta.AliqIcmsRetido;
                        }
                        else
                        {
                            fatMovimentoItem.AliqIcmsRetido = (double)(fatCodfiscalOperacaoModulo.RetornaIcmsRetido(
                                request.Empresa,
                                request.Revenda,
                                cfopCompativelNotaRetono) ?? 0);
                        }

                        // Interstate sharing setup for the new CFOP and the client's UF.
                        var fatCfopUf = fatCfopUfModulo.ObterRegistroFatCfopUf(new FatCfopUfBaseModel
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            CodfiscalOperacao = cfopCompativelNotaRetono,
                            Uf = ufCliente
                        });

                        // Without a setup, every sharing and poverty-fund rate and amount on the
                        // new row is zeroed.
                        if (fatCfopUf == null)
                        {
                            fatMovimentoItem.AliqIcmsUfDestino = 0;
                            fatMovimentoItem.AliqIcmsUfEnvolvi = 0;
                            fatMovimentoItem.AliqIcmsCombPobre = 0;
                            fatMovimentoItem.ValIcmsPartilUfRem = 0;
                            fatMovimentoItem.ValIcmsPartilUfDest = 0;
                            fatMovimentoItem.ValIcmsCombPobreza = 0;
                            fatMovimentoItem.ValBcicmsUfDest = 0;
                            fatMovimentoItem.ValBcFcp = 0;
                        }
                        else if ((fatCfopUf.AliqIcmsUfDestino ?? 0) > 0 ||
                                 (fatCfopUf.AliqIcmsCombPobre ?? 0) > 0)
                        {
                            fatMovimentoItem.AliqIcmsUfDestino = itemImporta.AliqIcmsUfDestino;
                            fatMovimentoItem.AliqIcmsUfEnvolvi = itemImporta.AliqIcmsUfEnvolvi;
                            fatMovimentoItem.AliqIcmsCombPobre = itemImporta.AliqIcmsCombPobre;
                            fatMovimentoItem.ValIcmsPartilUfRem = itemImporta.ValIcmsPartilUfRem / (decimal)qtdLoteOld * (decimal)qtdOld;
                            fatMovimentoItem.ValIcmsPartilUfDest = itemImporta.ValIcmsPartilUfDest / (decimal)qtdLoteOld * (decimal)qtdOld;
                            fatMovimentoItem.ValBcicmsUfDest = itemImporta.ValBcicmsUfDest / (decimal)qtdLoteOld * (decimal)qtdOld;
                            fatMovimentoItem.ValIcmsCombPobreza = itemImporta.ValIcmsCombPobreza / (decimal)qtdLoteOld * (decimal)qtdOld;
                            fatMovimentoItem.ValBcFcp = itemImporta.ValBcFcp / (decimal)qtdLoteOld * (decimal)qtdOld;

                            // Only this branch feeds the sharing totals, which in turn decide the
                            // second header update after the loop.
                            totalRPFRPartilUfRem += fatMovimentoItem.ValIcmsPartilUfRem ?? 0;
                            totalRPFRPartilUfDest += fatMovimentoItem.ValIcmsPartilUfDest ?? 0;
                            totalRPFRBcicmsUfDest += fatMovimentoItem.ValBcicmsUfDest ?? 0;
                            totalRPFRIcmsCombPobreza += fatMovimentoItem.ValIcmsCombPobreza ?? 0;
                            totalRPFRBcFcp += fatMovimentoItem.ValBcFcp ?? 0;
                        }

                        // Remaining IPI, cost, currency, packaging and IRRF amounts are scaled by
                        // the same quantity ratio.
                        fatMovimentoItem.ValIpi = itemImporta.ValIpi / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValBaseIpi = itemImporta.ValBaseIpi / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValCustoReposicao = itemImporta.ValCustoReposicao / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValCustoReposicaoAprazo = itemImporta.ValCustoReposicaoAprazo / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValDeveria = itemImporta.ValDeveria / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValCustoMoeda1 = itemImporta.ValCustoMoeda1 / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValCustoMoeda2 = itemImporta.ValCustoMoeda2 / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValCustoMoeda3 = itemImporta.ValCustoMoeda3 / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValMoeda1 = itemImporta.ValMoeda1 / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValMoeda2 = itemImporta.ValMoeda2 / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValMoeda3 = itemImporta.ValMoeda3 / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValEmbalagem = itemImporta.ValEmbalagem / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValDescontoIrrf = itemImporta.ValDescontoIrrf / (decimal)qtdLoteOld * (decimal)qtdOld;

                        // Retained ICMS and FCP-ST amounts and rate are brought over only when the
                        // user asked to import retained ICMS; otherwise all five are zeroed.
                        if (request.ImportaIcmsRetidoNotaTransferencia == 'S')
                        {
                            fatMovimentoItem.ValBaseIcmRetido = itemImporta.ValBaseIcmRetido / (decimal)qtdLoteOld * (decimal)qtdOld;
                            fatMovimentoItem.ValIcmsRetido = itemImporta.ValIcmsRetido / (decimal)qtdLoteOld * (decimal)qtdOld;
                            fatMovimentoItem.AliqFcpSt = itemImporta.AliqFcpSt;
                            fatMovimentoItem.ValFcpSt = itemImporta.ValFcpSt / (decimal)qtdLoteOld * (decimal)qtdOld;
                            fatMovimentoItem.ValBcfcpSt = itemImporta.ValBcfcpSt / (decimal)qtdLoteOld * (decimal)qtdOld;
                        }
                        else
                        {
                            fatMovimentoItem.ValBaseIcmRetido = 0;
                            fatMovimentoItem.ValIcmsRetido = 0;
                            fatMovimentoItem.AliqFcpSt = 0;
                            fatMovimentoItem.ValFcpSt = 0;
                            fatMovimentoItem.ValBcfcpSt = 0;
                        }

                        // Amounts to collect, the Siscomex fee and net weight are not carried over
                        // and start at zero; own-operation ICMS is zeroed the same way below.
                        fatMovimentoItem.ValFcpStArecolher = 0;
                        fatMovimentoItem.ValBcfcpStArecolher = 0;
                        fatMovimentoItem.ValTxsiscomex = 0;
                        fatMovimentoItem.ValPesoLiquido = 0;
                        // Bases and values are scaled by the quantity ratio, while percentages and
                        // rates are copied unchanged.
                        fatMovimentoItem.BasePis = itemImporta.BasePis / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.PctPis = itemImporta.PctPis;
                        fatMovimentoItem.BaseIcms = itemImporta.BaseIcms / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.BaseCofins = itemImporta.BaseCofins / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.PctCofins = itemImporta.PctCofins;
                        fatMovimentoItem.AliquotaIcms = itemImporta.AliquotaIcms;
                        fatMovimentoItem.AliquotaDiferencaIcms = itemImporta.AliquotaDiferencaIcms;
                        fatMovimentoItem.ValPis = itemImporta.ValPis / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValCofins = itemImporta.ValCofins / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.BaseIcmsAuxOutros = itemImporta.BaseIcmsAuxOutros / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValorIcmsAuxOutros = itemImporta.ValorIcmsAuxOutros / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.AliqIcmsAuxOutros = itemImporta.AliqIcmsAuxOutros;
                        fatMovimentoItem.CodtributacaoItem = codTributacaoVenda;
                        fatMovimentoItem.ValIcmsOperPropria = 0;
                        fatMovimentoItem.ValCustoMedioSemIcmsret = itemImporta.ValCustoMedioSemIcmsret / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.PctMargemLucroItem = itemImporta.PctMargemLucroItem;
                        fatMovimentoItem.ClienteArmazem = itemImporta.ClienteArmazem;
                        fatMovimentoItem.SomaIcmsretTotalnota = itemImporta.SomaIcmsretTotalnota;
                        fatMovimentoItem.NroLancamentoOs = itemImporta.NroLancamentoOs;
                        fatMovimentoItem.BaseIcmsRetUltCompra = itemImporta.BaseIcmsRetUltCompra;
                        fatMovimentoItem.AliqIcmsRetUltCompra = itemImporta.AliqIcmsRetUltCompra;
                        fatMovimentoItem.ValIcmsRetUltCompra = itemImporta.ValIcmsRetUltCompra;
                        fatMovimentoItem.BaseIcmsUltCompra = itemImporta.BaseIcmsUltCompra;
                        fatMovimentoItem.AliqIcmsUltCompra = itemImporta.AliqIcmsUltCompra;
                        fatMovimentoItem.ValIcmsUltCompra = itemImporta.ValIcmsUltCompra;
                        fatMovimentoItem.ValBasePisSt = itemImporta.ValBasePisSt / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValPisSubtributaria = itemImporta.ValPisSubtributaria / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValBaseCofinsSt = itemImporta.ValBaseCofinsSt / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValCofinsSubstTributaria = itemImporta.ValCofinsSubstTributaria / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValCsll = itemImporta.ValCsll / (decimal)qtdLoteOld * (decimal)qtdOld;
                        fatMovimentoItem.ValBasePcc = itemImporta.ValBasePcc / (decimal)qtdLoteOld * (decimal)qtdOld;

                        // Header totals for PIS and COFINS substitution, PCC, CSLL and IRRF,
                        // summed from the scaled values of every inserted item.
                        totalPisSt += fatMovimentoItem.ValBasePisSt ?? 0;
                        totalPisSubst += fatMovimentoItem.ValPisSubtributaria ?? 0;
                        totalCofinsSt += fatMovimentoItem.ValBaseCofinsSt ?? 0;
                        totalCofinsSubst += fatMovimentoItem.ValCofinsSubstTributaria ?? 0;
                        totalPcc += fatMovimentoItem.ValBasePcc ?? 0;
                        totalCsll += fatMovimentoItem.ValCsll ?? 0;
                        totalDescIrrf += fatMovimentoItem.ValDescontoIrrf ?? 0;

                        // The source row's own order takes precedence over the one found by
                        // lookup.
                        if (!(string.IsNullOrEmpty(itemImporta.Pedido)))
                        {
                            fatMovimentoItem.Pedido = itemImporta.Pedido;
                            fatMovimentoItem.RevendaPedido = itemImporta.RevendaPedido;
                        }

                        // 'I' inserts a new item-revenda record for the resolved item code; 'A'
                        // updates the existing one.
                        var acao = 'I';

                        var pecItemRevenda = pecItemRevendaModulo.ObterRegistroPecItemRevenda(
                            request.Empresa,
                            request.Revenda,
                            fatMovimentoItem.ItemEstoque ?? 0);

                        if (pecItemRevenda == null)
                        {
                            // A new record starts from InicializaItemRevenda, takes the import
                            // timestamp as its first entry, and takes each location default that
                            // is set in the parts parameters; unset defaults leave the initialized
                            // values.
                            pecItemRevenda = pecItemRevendaModulo.InicializaItemRevenda(
                                request.Empresa,
                                request.Revenda,
                                fatMovimentoItem.ItemEstoque ?? 0);

                            pecItemRevenda.DtaPrimEntrada = dataHoraAtual;

                            if (!string.IsNullOrEmpty(pecParametroModel.LocacaoZonaDefault))
                            {
                                pecItemRevenda.LocacaoZona = pecParametroModel.LocacaoZonaDefault;
                            }

                            if (pecParametroModel.LocacaoRuaDefault != null)
                            {
                                pecItemRevenda.LocacaoRua = (int)pecParametroModel.LocacaoRuaDefault;
                            }

                            if (pecParametroModel.LocacaoEstanteDefault != null)
                            {
                                pecItemRevenda.LocacaoEstante = (int)pecParametroModel.LocacaoEstanteDefault;
                            }

                            if (!string.IsNullOrEmpty(pecParametroModel.LocacaoPrateleiraDefault))
                            {
                                pecItemRevenda.LocacaoPrateleira = pecParametroModel.LocacaoPrateleiraDefault;
                            }

                            if (pecParametroModel.LocacaoNumeroDefault != null)
                            {
                                pecItemRevenda.LocacaoNumero = (int)pecParametroModel.LocacaoNumeroDefault;
                            }
                        }
                        else
                        {
                            acao = 'A';
                        }

                        // 1 January 1900 is treated as an unset first-entry date and replaced with
                        // the import timestamp.
                        if (pecItemRevenda.DtaPrimEntrada == new DateTime(1900, 1, 1))
                        {
                            pecItemRevenda.DtaPrimEntrada = dataHoraAtual;
                        }

                        // Every imported part gets its last-entry and stock-change dates set to
                        // the import timestamp.
                        pecItemRevenda.DtaUltEntrada = dataHoraAtual;
                        pecItemRevenda.DtaEstoqueAlterado = dataHoraAtual;

                        if (acao == 'I')
                        {
                            pecItemRevendaModulo.CriaRegistroPecItemRevenda(
                                        pecItemRevenda,
                                        null,
                                        null,
                                        true);
                        }
                        else
                        {
                            // The update is keyed by the destination empresa, revenda and the
                            // resolved item code.
                            pecItemRevendaModulo.AlteraRegistroPecItemRevenda(
                                pecItemRevenda,
                                new PecItemRevendaBaseModel
                                {
                                    Empresa = request.Empresa,
                                    Revenda = request.Revenda,
                                    ItemEstoque = fatMovimentoItem.ItemEstoque ?? 0
                                });
                        }

                        // FCI data is copied as is, without scaling.
                        fatMovimentoItem.PrcImportacaoCi = itemImporta.PrcImportacaoCi;
                        fatMovimentoItem.CodigoFci = itemImporta.CodigoFci;
                        fatMovimentoItem.QtdeCadaFci = itemImporta.QtdeCadaFci;

                        // In return mode the response reports the source revenda and the
                        // destination client; each inserted item writes the same values.
                        if (nfRetornoCanTransf)
                        {
                            response.RevendaDevol = request.CodRevendaNotaTransferencia;
                            response.ClienteDevol = fatMovimentoCapaModel.Cliente;
                        }

                        // Insert into the destination note. Only rows that reach this point are
                        // counted in listaItemProcessados.
                        fatMovimentoItemModulo.CriaRegistroFatMovimentoItem(fatMovimentoItem);

                        listaItemProcessados.Add(fatMovimentoItem);
                    }
                }
            }

            // The contact and the header totals are written only when at least one item was
            // inserted.
            if (listaItemProcessados.Count != 0)
            {
                // When the user references a cancelled note, the source contact becomes the
                // reference, and the flag is 'S' only when that contact has a value. Otherwise
                // null and 'N' are passed.
                var contatoReferenciaNf = cbx_NfRefNotaCancelVal == 'S' ? fatMovimentoCapaDadosModel.Contato : null;

                CacContatoModulo cacContatoModulo = new CacContatoModulo();

                cacContatoModulo.AlteraContatoRefereNF(
                    request.Empresa,
                    request.Revenda,
                    fatMovimentoCapaModel.Contato ?? 0,
                    cbx_NfRefNotaCancelVal == 'S' && contatoReferenciaNf.HasValue ? 'S' : 'N',
                    contatoReferenciaNf);

                // These header totals are replaced by the sums from this import alone, not added
                // to earlier values.
                fatMovimentoCapaModel.ValBasePisSubtributa = totalPisSt;
                fatMovimentoCapaModel.ValPisSubstTributaria = totalPisSubst;
                fatMovimentoCapaModel.ValBaseCofinsSubtributa = totalCofinsSt;
                fatMovimentoCapaModel.ValCofinsSubstTributa = totalCofinsSubst;
                fatMovimentoCapaModel.ValBasePcc = totalPcc;
                fatMovimentoCapaModel.ValCsll = totalCsll;
                fatMovimentoCapaModel.ValImpostoRenda = totalDescIrrf;

                fatMovimentoCapaModulo.AlteraRegistroFatMovimentoCapa(fatMovimentoCapaModel, request, null, false);
            }

            // A separate header write, made only when the sender-share or poverty-fund total is
            // positive. It can run even when the write above did not.
            if (totalRPFRPartilUfRem > 0 ||
                totalRPFRIcmsCombPobreza > 0)
            {
                fatMovimentoCapaModel.ValIcmsPartilUfRem = totalRPFRPartilUfRem;
                fatMovimentoCapaModel.ValIcmsPartilUfDest = totalRPFRPartilUfDest;
                fatMovimentoCapaModel.ValIcmsCombPobreza = totalRPFRIcmsCombPobreza;
                fatMovimentoCapaModel.ValBcicmsUfDest = totalRPFRBcicmsUfDest;
                fatMovimentoCapaModel.ValBcFcp = totalRPFRBcFcp;

                fatMovimentoCapaModulo.AlteraRegistroFatMovimentoCapa(fatMovimentoCapaModel, request, null, false);
            }

            // Button rules, first match wins. A transfer where the parameters allow import only
            // locks adding, removing and editing. A return that must cite its origin note only
            // forbids adding. Anything else enables all three.
            if (pecParametroModel.TransfSomenteImportacao == 'S' &&
                fatTipoTransacaoModel.SubtipoTransacao == 'T')
            {
                response.BtnIncluirPecaEnabled = false;
                response.BtnExcluirPecaEnabled = false;
                response.BtnAlterarEnabled = false;
            }
            else if (pecParametroModel.ObrigarNforigem == 'S' &&
                        fatTipoTransacaoModel.SubtipoTransacao == 'D')
            {
                response.BtnIncluirPecaEnabled = false;
                response.BtnExcluirPecaEnabled = true;
                response.BtnAlterarEnabled = true;
            }
            else
            {
                response.BtnIncluirPecaEnabled = true;
                response.BtnExcluirPecaEnabled = true;
                response.BtnAlterarEnabled = true;
            }

            // Applies to the entry-transfer type set in the parameters, or to any type present in
            // the type map; an empty type is checked as "-1".
            if (pecParametroModel.TipoTransacaoEntrTransf == fatTipoTransacaoModel.TipoTransacao ||
                fatMapaTipoTransacaoModulo.ExisteMapaTipoTransacao(
                    request.Empresa,
                    request.Revenda,
                    string.IsNullOrEmpty(fatTipoTransacaoModel.TipoTransacao) ? "-1" : fatTipoTransacaoModel.TipoTransacao))
            {
                if (fatTipoTransacaoModel.SubtipoTransacao == 'T')
                {
                    // Looks for the original transfer note, finalized (STATUS 'F'). Null
                    // identifiers are bound as -1, and a returned number above zero counts as
                    // found.
                    long? valTotalNf = this.DbContext.ExecuteScalar<long?>(@"SELECT NUMERO_NOTA_FISCAL FROM FAT_MOVIMENTO_CAPA 
                       WHERE  EMPRESA = :Empresa
                        AND   REVENDA = :Revenda
                        AND   OPERACAO = :Operacao
                        AND   NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                        AND   STATUS = 'F' ",
                        new
                        {
                            Empresa = fatMovimentoCapaModel.EmpresaOriginalTrans != null ? fatMovimentoCapaModel.EmpresaOriginalTrans : -1,
                            Revenda = fatMovimentoCapaModel.RevendaOriginalTrans != null ? fatMovimentoCapaModel.RevendaOriginalTrans : -1,
                            Operacao = fatMovimentoCapaModel.OperacaoOriginalTrans != null ? fatMovimentoCapaModel.OperacaoOriginalTrans : -1,
                            NumeroNotaFiscal = fatMovimentoCapaModel.NfOriginalTrans != null ? fatMovimentoCapaModel.NfOriginalTrans : -1,

                        });


                    // An original note found finalized locks editing and order reading, overriding
                    // the rules above.
                    if ((valTotalNf ?? 0) > 0)
                    {
                        response.BtnIncluirPecaEnabled = false;
                        response.BtnExcluirPecaEnabled = false;
                        response.BtnAlterarEnabled = false;
                        response.BtnLerPedidoEnabled = false;
                    }
                }

            }

            // Value from VerificaAtendimentoCampo for the destination contact. Zero allows import
            // and OS reading on return notes.
            var numAtendimentoCampo = this.VerificaAtendimentoCampo(request.Empresa, request.Revenda, fatMovimentoCapaModel.Contato ?? 0);

            if (fatTipoTransacaoModel.SubtipoTransacao == 'D' &&
                numAtendimentoCampo == 0)
            {
                response.BtnImportarEnabled = true;
                response.BtnLerOSEnabled = true;
            }

            // A returned note disables import and OS reading, whatever the check above decided.
            if (request.NotaDevolvida)
            {
                response.BtnImportarEnabled = false;
                response.BtnLerOSEnabled = false;
            }

            // Visibility of the other-code tab is computed only for transfers; for other types the
            // result keeps its default.
            if (fatTipoTransacaoModel.SubtipoTransacao == 'T')
            {
                response.TabOutroCodPegaTranfVisible = this.HabilitaOutroCodPecaTransf(request);
            }

            return response;
        }
    }
}
