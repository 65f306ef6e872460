/*
 * Serves the screen that imports items from an invoice. It looks up a finalized service invoice
 * for a contact and OS type, and it works out which stock items on a transfer invoice still have
 * quantity left to use. It builds a multi-select SelRegistro picker, offering either every invoice
 * line or only the items with quantity left, depending on the PecaMaisDeUmaTributacao parts
 * parameter. It then turns the picker's comma-separated selection string back into
 * ItemSelecionadoNotaModel rows. SelRegistroImportarItensNota must come first, because the
 * request.Selecionados it hands back is what ImportarItensBuscaItens or
 * ImportarItensBuscaItensBitributacao later parse. Every query runs through the DbContext
 * inherited from BaseModulo.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        /// <summary>
        /// Checks in two steps. The first query finds a finalized (STATUS 'F') service invoice for
        /// the contact and OS type and copies it into the ref outputs. The second query confirms
        /// that exact number, series and transaction again for the same contact. It returns true
        /// only when both queries find a row. The nroNota, serieNota and transacao arguments are
        /// not used by either query.
        /// </summary>
        public bool FaltaCancelarNotaServico(int empresa, int revenda, long nroNota, string serieNota, string transacao, long? contato, 
            char? tipoOs, ref long? notaServ, ref string serieNfServ, ref DateTime dataNfServ, ref string tipoTransacaoNfServ)
        {

            // The grouping is by transaction type, series and entry/exit date, so Max picks the
            // highest invoice number within each such group, not across all of them.
            var consultaServicoNotaModel = DbContext.Obter<ConsultaServicoNotaModel>(
                @"select Max(FMS.NUMERO_NOTA_FISCAL) NumeroNotaFiscal, 
                          FMS.TIPO_TRANSACAO TipoTransacao, 
                          FMS.SERIE_NOTA_FISCAL SerieNotaFiscal, 
                          FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida
                    from FAT_MOVIMENTO_SERVICO FMS 
                        inner join FAT_MOVIMENTO_CAPA FMC 
                                on (FMC.EMPRESA = FMS.EMPRESA 
                                and FMC.REVENDA = FMS.REVENDA 
                                and FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL 
                                and FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL 
                                and FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO 
                                and FMC.CONTADOR = FMS.CONTADOR) 
                    where FMS.EMPRESA = :empresa
                      and FMS.REVENDA = :revenda
                      and FMC.CONTATO = :contato
                      and FMC.TIPO_OS = :tipoOs
                      and FMC.STATUS = 'F'
                    group by FMS.TIPO_TRANSACAO, FMS.SERIE_NOTA_FISCAL, 
                          FMC.DTA_ENTRADA_SAIDA ", 
                new { empresa = empresa, revenda = revenda, contato = contato, tipoOs = tipoOs});

            // A null result means no finalized capa matched the company, resale, contact and OS
            // type, so every ref output is left as the caller passed it.
            if (consultaServicoNotaModel != null)
            {
                // The outputs are written before the confirmation query runs, so a later false
                // return still leaves them holding the first query's values.
                notaServ = consultaServicoNotaModel.NumeroNotaFiscal;
                serieNfServ = consultaServicoNotaModel.SerieNotaFiscal;
                dataNfServ = consultaServicoNotaModel.DtaEntradaSaida;
                tipoTransacaoNfServ = consultaServicoNotaModel.TipoTransacao;

                // This second query is keyed by the values just read and has no TIPO_OS filter; a
                // match still requires the capa to be finalized for the same contact.
                consultaServicoNotaModel = DbContext.Obter<ConsultaServicoNotaModel>(
                @"select Max(FMS.NUMERO_NOTA_FISCAL) NumeroNotaFiscal, 
                            FMS.TIPO_TRANSACAO TipoTransacao, 
                            FMS.SERIE_NOTA_FISCAL SerieNotaFiscal, 
                            FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida
                      from FAT_MOVIMENTO_SERVICO FMS 
                          inner join FAT_MOVIMENTO_CAPA FMC 
                                  on (FMC.EMPRESA = FMS.EMPRESA 
                                  and FMC.REVENDA = FMS.REVENDA 
                                  and FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL 
                                  and FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL 
                                  and FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO 
                                  and FMC.CONTADOR = FMS.CONTADOR) 
                      where FMS.EMPRESA = :empresa
                        and FMS.REVENDA = :revenda
                        and FMC.CONTATO = :contato
                        and FMS.NUMERO_NOTA_FISCAL = :notaServ
                        and FMS.SERIE_NOTA_FISCAL = :serieNfServ
                        and FMS.TIPO_TRANSACAO = :tipoTransacaoNfServ
                        and FMC.STATUS = 'F'
                      group by FMS.TIPO_TRANSACAO, FMS.SERIE_NOTA_FISCAL, 
                            FMC.DTA_ENTRADA_SAIDA ", 
                new { empresa = empresa, revenda = revenda, contato = contato, notaServ = notaServ, serieNfServ = serieNfServ, tipoTransacaoNfServ = tipoTransacaoNfServ});

                if (consultaServicoNotaModel == null)
                {
                    return false;
                }
                else
                {
                    // The outputs are overwritten with the confirmed row, which carries the same
                    // number, series and transaction, so only the date can differ from the first
                    // read.
                    notaServ = consultaServicoNotaModel.NumeroNotaFiscal;
                    serieNfServ = consultaServicoNotaModel.SerieNotaFiscal;
                    dataNfServ = consultaServicoNotaModel.DtaEntradaSaida;
                    tipoTransacaoNfServ = consultaServicoNotaModel.TipoTransacao;

                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// For each distinct stock item on the transfer invoice, this compares two totals. The
        /// first is the quantity moved under the invoice's FATOPERACAO. The second is the quantity
        /// already consumed by movements whose FATOPERACAO_ORIGINAL points back to that operation,
        /// counting the item and its latest substitute. Items with a positive difference are
        /// returned as a comma-separated list of ITEM_ESTOQUE codes.
        /// </summary>
        public string BuscaItensNota(ImportarItensNotaTransferenciaRequest request)
        {
            // The capa join supplies FATOPERACAO for each item, and the later quantity sums are
            // keyed by it; DISTINCT collapses repeated lines of the same item.
            var query = @"select distinct PIE.ITEM_ESTOQUE ItemEstoque, PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, FMC.FATOPERACAO Fatoperacao
                               from PEC_ITEM_ESTOQUE PIE, FAT_MOVIMENTO_ITEM FMI, FAT_MOVIMENTO_CAPA FMC
                              where FMI.EMPRESA            = :Empresa
                                and FMI.REVENDA            = :CodRevendaNotaTransferencia
                                and FMI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscalNotaTransferencia
                                and FMI.TIPO_TRANSACAO     = :TipoTransacaoNotaTransferencia
                                and FMI.CONTADOR           = :ContadorNotaTransferencia
                                and FMI.SERIE_NOTA_FISCAL  = :SerieNotaFiscalNotaTransferencia
                                and FMI.EMPRESA = PIE.EMPRESA
                                and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                and FMI.EMPRESA = FMC.EMPRESA
                                and FMI.REVENDA = FMC.REVENDA
                                and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                and FMI.CONTADOR = FMC.CONTADOR ";

            // The anonymous object's member names match the :placeholders in the query, so
            // renaming a request property means renaming its placeholder too.
            List<ConsultaItemNotaModel> lConsultaItens = DbContext.ObterLista<ConsultaItemNotaModel>(query, new
            {
                request.Empresa,
                request.CodRevendaNotaTransferencia,
                request.NumeroNotaFiscalNotaTransferencia,
                request.TipoTransacaoNotaTransferencia,
                request.ContadorNotaTransferencia,
                request.SerieNotaFiscalNotaTransferencia
            });

            // Each kept item is appended followed by a comma, so the text ends with a trailing
            // comma before it is passed to FiltroVirgula.
            var itensNota = "";
            double qtdNota;
            double qtdUsada;

            foreach (ConsultaItemNotaModel itemNota in lConsultaItens)
            {
                // Among the active substitutions (SITUACAO 'S') of the current item, ordering by
                // DTA_ALTERACAO DESC makes the scalar read return the stock code linked to the
                // most recent one.
                query = @"select PIE.ITEM_ESTOQUE 
                            from PEC_ITEM_SUBSTITUIDO PIS 
                            LEFT JOIN PEC_ITEM_ESTOQUE PIE ON PIE.ITEM_ESTOQUE_PUB = PIS.ITEM_ESTOQUE_PUB 
                            where PIS.ITEM_ESTOQUE = :ItemEstoque
                              AND PIS.SITUACAO = 'S'
                            ORDER BY PIS.DTA_ALTERACAO DESC ";

                var itemAux = DbContext.ExecuteScalar<string>(query, new
                {
                    ItemEstoque = itemNota.ItemEstoque
                });

                // Builds the IN list for the used-quantity query. For example, item 1050 with no
                // substitute gives "1050", and item 1050 with substitute 2070 gives "2070,1050".
                if (string.IsNullOrEmpty(itemAux))
                {
                    itemAux = itemNota.ItemEstoque.ToString();
                }
                else
                {
                    itemAux = $"{itemAux},{itemNota.ItemEstoque}";
                }

                // This total is the item's quantity across all capas that share the invoice's
                // FATOPERACAO within the same company and resale, not only the quantity on the
                // selected invoice.
                query = @"select coalesce(SUM(FMI.QUANTIDADE), 0)
                             from PEC_ITEM_ESTOQUE   PIE,
                                  FAT_MOVIMENTO_ITEM FMI,
                                  FAT_MOVIMENTO_CAPA FMC
                            where FMC.FATOPERACAO  = :Fatoperacao
                              and FMC.EMPRESA      = :Empresa
                              and FMC.REVENDA      = :CodRevendaNotaTransferencia
                              and FMI.ITEM_ESTOQUE = :ItemEstoque
                              and FMI.EMPRESA = PIE.EMPRESA
                              and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                              and FMI.EMPRESA = FMC.EMPRESA
                              and FMI.REVENDA = FMC.REVENDA
                              and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                              and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                              and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                              and FMI.CONTADOR = FMC.CONTADOR ";
                // Cancelled capas are left out of the invoiced total unless CkbNfRefNotaCancel is
                // 'S', in which case cancelled notes also count.
                if (request.CkbNfRefNotaCancel != 'S')
                {
                    query += " and FMC.STATUS <> 'C' ";
                }

                // The SQL coalesce already turns an empty sum into 0; the ?? 0 also covers a null
                // scalar coming back from ExecuteScalar.
                qtdNota = DbContext.ExecuteScalar<double?>(query, new
                {
                    Fatoperacao = itemNota.Fatoperacao,
                    request.Empresa,
                    request.CodRevendaNotaTransferencia,
                    ItemEstoque = itemNota.ItemEstoque
                }) ?? 0;

                // The used quantity counts movements whose FATOPERACAO_ORIGINAL is this operation,
                // for the item or its substitute, so consumption recorded under either code is
                // subtracted.
                query = @"select coalesce(SUM(FMI.QUANTIDADE), 0)
                             from PEC_ITEM_ESTOQUE   PIE,
                                  FAT_MOVIMENTO_ITEM FMI,
                                  FAT_MOVIMENTO_CAPA FMC
                            where FMI.EMPRESA              = :Empresa
                              and FMI.REVENDA              = :CodRevendaNotaTransferencia
                              and FMC.FATOPERACAO_ORIGINAL = :Fatoperacao
                              and FMI.ITEM_ESTOQUE         in (" + itemAux + ") " +
                              @" and FMI.EMPRESA = PIE.EMPRESA
                              and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                              and FMI.EMPRESA = FMC.EMPRESA
                              and FMI.REVENDA = FMC.REVENDA
                              and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                              and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                              and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                              and FMI.CONTADOR = FMC.CONTADOR ";
                // Unlike the invoiced total, cancelled capas are always excluded here, whatever
                // the checkbox says.
                query += " and FMC.STATUS <> 'C' ";

                qtdUsada = DbContext.ExecuteScalar<double?>(query, new
                {
                    request.Empresa,
                    request.CodRevendaNotaTransferencia,
                    Fatoperacao = itemNota.Fatoperacao
                }) ?? 0;

                // The difference is cast to decimal and compared with zero using a 0.001
                // tolerance, and the item is kept only when CompareValue returns 1. For example,
                // qtdNota 10 and qtdUsada 7 pass a difference of 3.
                if (CNPUtils.CompareValue((decimal)(qtdNota - qtdUsada), 0, 0.001) == 1)
                {
                    itensNota += $"{itemNota.ItemEstoque},";
                }
            }

            return CNPUtils.FiltroVirgula(itensNota);
        }

        /// <summary>
        /// Chooses the picker layout from the parts parameter for the request's company and resale.
        /// When items may carry more than one taxation, every invoice line is offered under an
        /// item;order key. Otherwise only items with remaining quantity are offered, under the item
        /// code alone.
        /// </summary>
        public SelRegistro SelRegistroImportarItensNota(SelRegistroImportarItensNotaRequest request)
        {
            PecParametroModulo PecParametroModulo = new PecParametroModulo();


            // With 'S', the same item can appear on several lines with different orders, so each
            // line must be selectable on its own.
            if (PecParametroModulo.ObterRegistroPecParametro(request.Empresa, request.Revenda).PecaMaisDeUmaTributacao == 'S')
            {
                // Request values are written straight into the SQL text, with single quotes
                // doubled in the two string fields, because SelRegistro receives only the command
                // text.
                string query = $@"select distinct PIE.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, FMI.QUANTIDADE,  FMI.ORDEM 
                               from PEC_ITEM_ESTOQUE PIE, FAT_MOVIMENTO_ITEM FMI, FAT_MOVIMENTO_CAPA FMC
                              where FMI.EMPRESA            = {request.Empresa}
                                and FMI.REVENDA            = {request.CodRevendaNotaTransferencia}
                                and FMI.NUMERO_NOTA_FISCAL = {request.NumeroNotaFiscalNotaTransferencia}
                                and FMI.TIPO_TRANSACAO     = '{request.TipoTransacaoNotaTransferencia?.Replace("'", "''")}'
                                and FMI.CONTADOR           = {request.ContadorNotaTransferencia}
                                and FMI.SERIE_NOTA_FISCAL  = '{request.SerieNotaFiscalNotaTransferencia?.Replace("'", "''")}'
                                and FMI.EMPRESA = PIE.EMPRESA
                                and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                and FMI.EMPRESA = FMC.EMPRESA
                                and FMI.REVENDA = FMC.REVENDA
                                and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                and FMI.CONTADOR = FMC.CONTADOR ";


                // Keys come back as "item;order" records joined by ",", which is the shape
                // ChavesSelecionadasNumericas checks and SQLChaveCompostaCNPUtils turns into a
                // condition.
                SelRegistro selItens = new SelRegistro
                {
                    fChaveTipoString = false,
                    fCampoChave = "Cód.Interno;Ordem",
                    fCaption = "Seleção dos Itens",
                    fSeparadorCampo = ";",
                    fSeparadorRegistro = ",",
                    fCommandText = query,
                    Colunas = new[] { "Cód.Interno", "Cód.Item", "Quantidade", "Ordem" },
                    fIndice = 0,
                    fMultiplaEscolha = true,
                    fSelecionados = request.Selecionados
                };
                selItens.execute();
                return selItens;
            }
            else
            {
                // The request is passed to BuscaItensNota, which reads only the transfer-invoice
                // fields and CkbNfRefNotaCancel from it.
                var filtroCodItem = BuscaItensNota(request);


                // An empty filter means no item on the note has quantity left, so the picker is
                // not built and the user gets a BeltaroException instead.
                if (string.IsNullOrEmpty(filtroCodItem))
                {
                    throw new BeltaroException("Nenhuma peça encontrada na nota fiscal!");
                }
                else
                {
                    // The comma list from BuscaItensNota becomes the IN filter, limited to the
                    // request's company.
                    var query = $@"select DISTINCT PIE.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB
                                         from PEC_ITEM_ESTOQUE PIE
                                        where PIE.ITEM_ESTOQUE in ({filtroCodItem})
                                        AND PIE.EMPRESA = {request.Empresa} ";

                    // There is a single key column, so each record carries just the internal code,
                    // and records are still joined by ",".
                    SelRegistro selItens = new SelRegistro
                    {
                        fChaveTipoString = false,
                        fCampoChave = "Cód.Interno",
                        fCaption = "Seleção dos Itens",
                        fSeparadorCampo = ".",
                        fSeparadorRegistro = ",",
                        fCommandText = query,
                        Colunas = new[] { "Cód.Interno", "Cód.Item" },
                        fIndice = 0,
                        fMultiplaEscolha = true,
                        fSelecionados = request.Selecionados
                    };
                    selItens.execute();
                    return selItens;
                }
            }
        }

        /// <summary>
        /// Parses the single-key picker result. Selecionados is split on "," and each piece is
        /// converted with ToInt into ItemEstoque, and null or empty input gives an empty list.
        /// </summary>
        public List<ItemSelecionadoNotaModel> ImportarItensBuscaItens(SelRegistroImportarItensNotaRequest request)
        {
            List<ItemSelecionadoNotaModel> lItens = new();

            if (string.IsNullOrEmpty(request.Selecionados))
            {
                return lItens;
            }

            string[] auxItens = request.Selecionados.Split(",");

            foreach (var item in auxItens)
            {
                lItens.Add(new ItemSelecionadoNotaModel{
                    ItemEstoque = item.ToInt()
                });
            }

            return lItens;
        }

        /// <summary>
        /// Parses the composite-key picker result. The item;order pairs are checked as numeric,
        /// turned into a condition on FMI.ITEM_ESTOQUE and FMI.ORDEM, and the matching invoice
        /// lines are returned with quantity and NRO_LANCAMENTO_OS.
        /// </summary>
        public List<ItemSelecionadoNotaModel> ImportarItensBuscaItensBitributacao(SelRegistroImportarItensNotaRequest request)
        {
            if (string.IsNullOrEmpty(request.Selecionados))
            {
                return new List<ItemSelecionadoNotaModel>();
            }

            // The check runs before the selection text is embedded into the SQL by
            // SQLChaveCompostaCNPUtils, and any non-numeric field rejects the whole selection.
            if (!ChavesSelecionadasNumericas(request.Selecionados))
            {
                throw new BeltaroException("Seleção de itens inválida!");
            }

            // Invoice identity is bound through parameters, while the selected keys are spliced in
            // as generated SQL between the fixed filters and the capa join.
            var query = @" select distinct FMI.ITEM_ESTOQUE ItemEstoque, FMI.ORDEM Ordem, FMI.QUANTIDADE Quantidade, NRO_LANCAMENTO_OS NroLancamentoOs
                   from FAT_MOVIMENTO_ITEM FMI, FAT_MOVIMENTO_CAPA FMC
                  where FMI.EMPRESA            = :Empresa
                    and FMI.REVENDA            = :CodRevendaNotaTransferencia
                    and FMI.NUMERO_NOTA_FISCAL = :NumeroNotaFiscalNotaTransferencia
                    and FMI.TIPO_TRANSACAO     = :TipoTransacaoNotaTransferencia
                    and FMI.CONTADOR           = :ContadorNotaTransferencia
                    and FMI.SERIE_NOTA_FISCAL  = :SerieNotaFiscalNotaTransferencia
                     and " + CNPUtils.SQLChaveCompostaCNPUtils(request.Selecionados, "FMI.ITEM_ESTOQUE;FMI.ORDEM", ";", ",", "N;S;S") +
                    @" and FMI.EMPRESA = FMC.EMPRESA
                    and FMI.REVENDA = FMC.REVENDA
                    and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                    and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                    and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                    and FMI.CONTADOR = FMC.CONTADOR ";

            return DbContext.ObterLista<ItemSelecionadoNotaModel>(query, new
            {
                request.Empresa,
                request.CodRevendaNotaTransferencia,
                request.NumeroNotaFiscalNotaTransferencia,
                request.TipoTransacaoNotaTransferencia,
                request.ContadorNotaTransferencia,
                request.SerieNotaFiscalNotaTransferencia
            });
        }

        /// <summary>
        /// Splits on "," into records and on ";" into fields, and requires every field to parse as
        /// a long. Blank records are skipped, so "1050;2,2070;1," returns true, while "1050;a"
        /// returns false.
        /// </summary>
        private static bool ChavesSelecionadasNumericas(string selecionados)
        {
            foreach (var registro in selecionados.Split(','))
            {
                if (string.IsNullOrWhiteSpace(registro))
                {
                    continue;
                }

                foreach (var campo in registro.Split(';'))
                {
                    // Only surrounding whitespace is allowed, because no sign or thousands flag is
                    // set; "-5" and "1,000" inside a field both fail, and so does an empty field
                    // such as in "1050;".
                    if (!long.TryParse(campo, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out _))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
