/*
 * Builds the item lookups and item lists used when importing a nota fiscal into a billing
 * movement. Two builders configure a multi-select SelRegistro over the invoice's items, each with
 * one of two shared SQL texts. The fetch methods run those same texts through DbContext, and
 * BuscaItensBitributacao appends a generated filter on item and order. BuscaItens first validates
 * the request, then calls ObterItensNotaImportada. That method computes, per item, the quantity
 * billed minus the quantity returned against this invoice, and only items with a positive balance
 * are queried back.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using FatMovimentoItemModel = Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Modulos.Faturamento;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoImportarModulo : BaseModulo
    {
        /// <summary>
        /// Opens a multi-select lookup of the invoice items with quantity, order and service-order
        /// launch columns, runs it and returns the configured SelRegistro.
        /// </summary>
        public SelRegistro SelRegistroBuscaItensBitributacao(SelRegistroBuscaItensNotaRequest request)
        {
            SelRegistro selConsigna = new SelRegistro();

            selConsigna.fChaveTipoString = false;

            selConsigna.fSeparadorCampo = ".";
            selConsigna.fSeparadorRegistro = ",";

            selConsigna.fCaption = "Seleção dos Itens";

            // With BiTributacao the key also carries Ordem, so the same item listed in several
            // orders can be picked row by row instead of collapsing into one key.
            if (request.BiTributacao)
            {
                selConsigna.fCampoChave = "Cód.Interno;" + "Ordem";
            }
            else
            {
                selConsigna.fCampoChave = "Cód.Interno";
            }

            selConsigna.fCampoDescricao = "Cód.Item";
            // The captions follow the order of the columns selected by
            // SQL_ITENS_NOTA_BITRIBUTACAO: ItemEstoque, ItemEstoquePub, QUANTIDADE, ORDEM,
            // NroLancamentoOs.
            selConsigna.Colunas =
                new string[] {"Cód.Interno", "Cód.Item", "Quantidade", "Ordem", "Lan.O.S."};

            selConsigna.fCommandText = SQL_ITENS_NOTA_BITRIBUTACAO;

            // The SQL's named parameters (:Empresa, :Revenda, :NumeroNotaFiscal, :TipoTransacao,
            // :Contador, :SerieNotaFiscal) are bound from this request object, and the previous
            // choice is restored from request.Selecionados.
            selConsigna.Parameters = request;
            selConsigna.fIndice = 0;
            selConsigna.fMultiplaEscolha = true;
            selConsigna.fSelecionados = request.Selecionados;
            selConsigna.execute();

            return selConsigna;
        }

        /// <summary>
        /// Same lookup as the bitributação one, but over SQL_ITENS_NOTA, showing the operation code
        /// instead of quantity and order.
        /// </summary>
        public SelRegistro SelRegistroBuscaItens(SelRegistroBuscaItensNotaRequest request)
        {
            SelRegistro selConsigna = new SelRegistro();

            selConsigna.fChaveTipoString = false;

            selConsigna.fSeparadorCampo = ".";
            selConsigna.fSeparadorRegistro = ",";

            selConsigna.fCaption = "Seleção dos Itens";

            if (request.BiTributacao)
            {
                selConsigna.fCampoChave = "Cód.Interno;" + "Ordem";
            }
            else
            {
                selConsigna.fCampoChave = "Cód.Interno";
            }

            selConsigna.fCampoDescricao = "Cód.Item";
            // Three captions matching the three columns of SQL_ITENS_NOTA in select order.
            selConsigna.Colunas =
                new string[] {"Cód.Interno", "Cód.Item", "Fat.Operação"};

            selConsigna.fCommandText = SQL_ITENS_NOTA;

            selConsigna.Parameters = request;
            selConsigna.fIndice = 0;
            selConsigna.fMultiplaEscolha = true;
            selConsigna.fSelecionados = request.Selecionados;
            selConsigna.execute();

            return selConsigna;
        }

        /// <summary>
        /// Selects the items of one invoice identified by its full key, joining item, movement item
        /// and movement header on company, dealer, number, series, transaction type and counter.
        /// The text ends in a bare condition with no ORDER BY, so callers can append further "and"
        /// clauses.
        /// </summary>
        private readonly string SQL_ITENS_NOTA_BITRIBUTACAO =
            @"select distinct PIE.ITEM_ESTOQUE ItemEstoque, PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, FMI.QUANTIDADE, FMI.ORDEM, FMI.NRO_LANCAMENTO_OS NroLancamentoOs
                                                   from PEC_ITEM_ESTOQUE PIE, FAT_MOVIMENTO_ITEM FMI, FAT_MOVIMENTO_CAPA FMC
                                                  where FMI.EMPRESA            = :Empresa
                                                    and FMI.REVENDA            = :Revenda
                                                    and FMI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                    and FMI.TIPO_TRANSACAO     = :TipoTransacao
                                                    and FMI.CONTADOR           = :Contador
                                                    and FMI.SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                                    and FMI.EMPRESA = PIE.EMPRESA
                                                    and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                                    and FMI.EMPRESA = FMC.EMPRESA
                                                    and FMI.REVENDA = FMC.REVENDA
                                                    and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                    and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                    and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                    and FMI.CONTADOR = FMC.CONTADOR ";

        /// <summary>
        /// Same joins as above but returns the header's FATOPERACAO; distinct leaves one row per
        /// item, and ObterItensNotaImportada reads Fatoperacao from these rows.
        /// </summary>
        private readonly string SQL_ITENS_NOTA =
            @"select distinct PIE.ITEM_ESTOQUE ItemEstoque, PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, FMC.FATOPERACAO
                                                   from PEC_ITEM_ESTOQUE PIE, FAT_MOVIMENTO_ITEM FMI, FAT_MOVIMENTO_CAPA FMC
                                                  where FMI.EMPRESA            = :Empresa
                                                    and FMI.REVENDA            = :Revenda
                                                    and FMI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                    and FMI.TIPO_TRANSACAO     = :TipoTransacao
                                                    and FMI.CONTADOR           = :Contador
                                                    and FMI.SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                                    and FMI.EMPRESA = PIE.EMPRESA
                                                    and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                                    and FMI.EMPRESA = FMC.EMPRESA
                                                    and FMI.REVENDA = FMC.REVENDA
                                                    and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                    and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                    and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                    and FMI.CONTADOR = FMC.CONTADOR ";

        /// <summary>
        /// Lists the invoice items with quantity and order, binding the invoice key from the
        /// request's properties.
        /// </summary>
        public List<FatApplicationMovimentoImportarItemModel> BuscaItensNotaImportadaBitrutacao(
            FatMovimentoCapaBaseModel request)
        {
            return DbContext.ObterLista<FatApplicationMovimentoImportarItemModel>(SQL_ITENS_NOTA_BITRIBUTACAO, request);
        }

        public List<FatApplicationMovimentoImportarItemModel> BuscaItensNotaImportada(FatMovimentoCapaBaseModel request)
        {
            return DbContext.ObterLista<FatApplicationMovimentoImportarItemModel>(SQL_ITENS_NOTA, request);
        }

        /// <summary>
        /// Runs the bitributação query restricted to the given item and order pairs.
        /// </summary>
        public List<FatApplicationMovimentoImportarItemModel> BuscaItensBitributacao(FatMovimentoCapaBaseModel nota,
            List<FatApplicationMovimentoImportarItemBiTributacao> itens)
        {
            var sql = SQL_ITENS_NOTA_BITRIBUTACAO;

            // Produces an SQL fragment over FMI.ITEM_ESTOQUE and FMI.ORDEM plus its parameter
            // values, built from the item list.
            var parametros = CNPUtilsInfra.MontaSQLParametrosDinamicos(itens, colunas: new List<string>()
            {
                "FMI.ITEM_ESTOQUE",
                "FMI.ORDEM"
            });

            // Appended straight after the base text, which already ends in a condition and a
            // trailing space.
            sql += parametros.Sql;

            // Merges the invoice key properties with the generated values into one object, so both
            // sets bind in a single query call.
            ExpandoObject dynamicParameters = CNPUtils.MergeObjects(nota, parametros.Valores);

            return DbContext.ObterLista<FatApplicationMovimentoImportarItemModel>(sql, dynamicParameters);
        }

        /// <summary>
        /// Retorna itens da nota que ainda possuem saldo a importar
        /// </summary>
        private List<int> ObterItensNotaImportada(FatMovimentoCapaBaseModel nota, bool chkNFRefNotaCancel)
        {
            var retorno = new List<int>();

            // A null result is treated as an empty list, so the method then returns an empty list
            // instead of failing.
            var itensNotaImportada = BuscaItensNotaImportada(nota) ??
                                     new List<FatApplicationMovimentoImportarItemModel>();

            foreach (var itemNota in itensNotaImportada)
            {
                // Finds the active ('S') substitution record for the item, newest first; the LEFT
                // JOIN maps the substitute's public code to an internal code, which stays null
                // when no stock item matches.
                var strSql = @"select PIE.ITEM_ESTOQUE ItemEstoque, PIS.DTA_ALTERACAO DtaAlteracao
                                  from PEC_ITEM_SUBSTITUIDO PIS
                                  LEFT JOIN PEC_ITEM_ESTOQUE PIE ON PIE.ITEM_ESTOQUE_PUB = PIS.ITEM_ESTOQUE_PUB 
                                 where PIS.ITEM_ESTOQUE = :ItemEstoque
                                   AND PIS.SITUACAO = 'S'
                                 ORDER BY PIS.DTA_ALTERACAO DESC ";

                var itemSubstituido = DbContext.Obter<ItemSubstituido>(strSql, itemNota);

                var itensAchar = new List<int>() {itemNota.ItemEstoque};

                // A missing record or a non-positive code leaves only the original item in the
                // list used by the return query.
                if (itemSubstituido?.ItemEstoque > 0)
                {
                    itensAchar.Add(itemSubstituido.ItemEstoque);
                }

                // Sums the item's quantity over every invoice of the same company, dealer and
                // operation, this invoice included.
                strSql =
                    @"select coalesce(SUM(FMI.QUANTIDADE), 0)
                          from PEC_ITEM_ESTOQUE   PIE,
                               FAT_MOVIMENTO_ITEM FMI,
                               FAT_MOVIMENTO_CAPA FMC
                         where FMC.FATOPERACAO  = :Fatoperacao
                           and FMC.EMPRESA      = :Empresa
                           and FMC.REVENDA      = :Revenda
                           and FMI.ITEM_ESTOQUE = :ItemEstoque
                           and FMI.EMPRESA = PIE.EMPRESA
                           and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                           and FMI.EMPRESA = FMC.EMPRESA
                           and FMI.REVENDA = FMC.REVENDA
                           and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                           and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                           and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                           and FMI.CONTADOR = FMC.CONTADOR";

                // Cancelled headers (STATUS 'C') count toward the billed total only when
                // chkNFRefNotaCancel is set.
                if (!chkNFRefNotaCancel)
                {
                    strSql += " and FMC.STATUS <> 'C'";
                }

                // The operation comes from the item row read by SQL_ITENS_NOTA, while company and
                // dealer come from the invoice.
                var qtdProdNota = DbContext.ObterScalar<decimal>(strSql,
                    new {nota.Empresa, nota.Revenda, itemNota.Fatoperacao, itemNota.ItemEstoque});


                //Códigos Antigos ublicados
                strSql =
                    @"select coalesce(SUM(FMI.QUANTIDADE), 0)
                     from PEC_ITEM_ESTOQUE   PIE,
                          FAT_MOVIMENTO_ITEM FMI,
                          FAT_MOVIMENTO_CAPA FMC,
                          FAT_MOVIMENTO_ITEM_DEVOLUCAO FMD
                    where FMI.EMPRESA              = :Empresa
                      and FMI.REVENDA              = :Revenda
                      and FMI.ITEM_ESTOQUE         in (:sLcItemEstoqueSubstituido)
                      and FMI.EMPRESA = PIE.EMPRESA
                      and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                      and FMI.EMPRESA = FMC.EMPRESA
                      and FMI.REVENDA = FMC.REVENDA
                      and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                      and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                      and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                      and FMI.CONTADOR = FMC.CONTADOR
                      and FMI.NUMERO_NOTA_FISCAL = FMD.NUMERO_NOTA_FISCAL
                      and FMI.SERIE_NOTA_FISCAL = FMD.SERIE_NOTA_FISCAL
                      and FMI.TIPO_TRANSACAO = FMD.TIPO_TRANSACAO
                      and FMI.CONTADOR = FMD.CONTADOR
                      and FMI.ORDEM = FMD.ORDEM
                      and FMD.NF_REFERENCIAL_NOTA      = :NumeroNotaFiscal
                      and FMD.NF_REFERENCIAL_SERIE     = :SerieNotaFiscal
                      and FMD.NF_REFERENCIAL_TRANSACAO = :TipoTransacao
                      and FMD.NF_REFERENCIAL_CONTADOR  = :Contador
                      and FMC.STATUS <> 'C' ";

                // Sums the quantities on non-cancelled return items that reference this invoice's
                // number, series, transaction and counter, matching the original code or its
                // substitute through the IN list. Unlike the billed sum, this one is not filtered
                // by operation and always excludes cancelled returns.
                decimal qtdProdNotaDev = DbContext.ObterScalar<decimal>(strSql,
                    new
                    {
                        nota.Empresa,
                        nota.Revenda,
                        nota.NumeroNotaFiscal,
                        nota.SerieNotaFiscal,
                        nota.TipoTransacao,
                        nota.Contador,
                        sLcItemEstoqueSubstituido = itensAchar
                    });

                // Keeps the item when the balance compares above zero within a 0.001 tolerance;
                // for example 10 billed and 4 returned leave 6 and the item is kept, while 10 and
                // 10 leave 0 and it is dropped.
                if (CNPUtils.CompareValue(qtdProdNota - qtdProdNotaDev, 0M, 0.001) == 1)
                {
                    retorno.Add(itemNota.ItemEstoque);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns the items of the source invoice that still have quantity left to import, after
        /// checking that the request is usable.
        /// </summary>
        public List<FatApplicationMovimentoImportarItemModel> BuscaItens(FatApplicationMovimentoImportarModel model,
            char subTipoTransacao)
        {
            // When the parameter read for the company and dealer is "N", or the subtype is 'T',
            // the request must carry invoice items, otherwise it is rejected.
            if (new PecParametroModulo().ObterObrigaImpNotaTrans(model.Empresa, model.Revenda) == "N" ||
                subTipoTransacao == 'T')
            {
                if (!model.NtTransf.ItensNotaFiscalImportacao.IsAny())
                {
                    throw new BeltaroParametrosRequestInvalidos("Itens da Nota Fiscal não informados.");
                }
            }

            string strSql = SQL_ITENS_NOTA;

            // The balance is computed against the source invoice, and ChkNFRefNotaCancel decides
            // whether cancelled invoices count toward the billed quantity.
            var itensNota = ObterItensNotaImportada(model.NtTransf.NotaFiscalImportacao, model.ChkNFRefNotaCancel);

            // Throwing here also keeps the final query from running with an empty IN list.
            if (!itensNota.IsAny())
            {
                throw new BeltaroParametrosRequestInvalidos("Nota Fiscal sem itens para importar.");
            }

            // The filter is bound by name to the itensNota list passed below.
            strSql += " and FMI.ITEM_ESTOQUE in (:itensNota) ";

            // The anonymous object's property names match the SQL's parameter names, so the
            // invoice key and the item list bind directly.
            return DbContext.ObterLista<FatApplicationMovimentoImportarItemModel>(strSql, new
            {
                model.NtTransf.NotaFiscalImportacao.Empresa,
                model.NtTransf.NotaFiscalImportacao.Revenda,
                model.NtTransf.NotaFiscalImportacao.TipoTransacao,
                model.NtTransf.NotaFiscalImportacao.NumeroNotaFiscal,
                model.NtTransf.NotaFiscalImportacao.SerieNotaFiscal,
                model.NtTransf.NotaFiscalImportacao.Contador,
                itensNota
            });
        }
    }
}
