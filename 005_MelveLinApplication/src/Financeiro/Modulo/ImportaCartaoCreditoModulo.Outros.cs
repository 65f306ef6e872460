/*
 * Turns card-processor settlement records into rows appended to the shared ObterGrids list, one
 * row per matching receivable title or one unmatched row when no title is found. Three flows live
 * here: Redecard credit records in layouts "08" and "12", BeltaroPay transactions, and a
 * configurable "Outros" layout. The "Outros" flow runs in two steps: SeparaRegistro first
 * accumulates one record's fields into a GravaAntecipacaoModel across its detail lines, then
 * GravaAntecipacaoRegistroOutros matches it to titles. All flows share the instance counters
 * Sequencia (row numbering) and vQtdImporta (rows counted for import), so the order of calls
 * decides the numbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Application.Financeiro.Modulo
{
    public partial class ImportaCartaoCreditoModulo : BaseModulo
    {
        #region Redecard

        /// <summary>
        /// Builds the rows for one Redecard credit record. Only layouts "08" and "12" fill NSU,
        /// values, date and RV from the record; any other layout searches titles with an empty NSU
        /// and zero values. Each matched title becomes one row whose result flags may then be
        /// overwritten by ObterResultCredRedcard. With no match, a single row flagged Importa "N"
        /// and Deleta "N" is added.
        /// </summary>
        private void ImportaCreditoRedecard(InicialImportacaoRequest request, string layout, string estabelecimento,
                                            LayoutRedecardCredito credito = null, LayoutRedecardCredito12 credito12 = null)
        {
            var sLcNsu = string.Empty;
            var sLcRV = string.Empty;
            // "S" holds only for layouts other than "08" and "12"; both of those switch it to "P"
            // below.
            var sLcImporta = "S";
            decimal dLcValCredito, dLcValDesconto;
            DateTime dLcData;
            // Fallback date for layouts that fill no record fields; it becomes both Data and
            // DtaVenda of the row.
            var dlcData_venda = DateTime.Now;
            sLcImporta = "S";
            
            // Returns -1 for layouts other than "08"/"12", but the comparison below only runs for
            // those two layouts, so -1 is never compared.
            var dLc_estab = ObterEstabCredRedcard(layout, credito, credito12);
            if (layout == "08" || layout == "12")
            {
                // The establishment filter applies only when the request asks for it. The record
                // is then dropped, with no row and no counter change, if the parsed establishment
                // differs from the record's NroPv or if AdmValida rejects it. Convert.ToDecimal
                // throws on non-numeric estabelecimento text.
                if (request.FiltrarCodEstabelecimento.GetValueOrDefault(false) &&
                    (Convert.ToDecimal(estabelecimento) != dLc_estab ||
                     !FinBancoModulo.AdmValida(request.Filiais, request.Banco, estabelecimento)))
                {
                    return;
                }
            }

            // Defaults that stand for layouts other than "08"/"12": zero credit and discount, and
            // the current date.
            dLcValCredito = 0;
            dLcValDesconto = 0;
            dLcData = dlcData_venda;
            // The "08" and "12" branches read the same set of fields from different record types.
            // Only the NSU property name differs (NumeroNsu vs NroNsu).
            if (layout == "08")
            {
                sLcNsu = credito.NumeroNsu.ToString();
                dLcValCredito = credito.ValorLiquido;
                dLcValDesconto = credito.ValorDesconto;
                dLcData = credito.DataNsu;
                sLcImporta = "P";
                sLcRV = credito.NroPv.ToString();
            }
            else if (layout == "12")
            {
                sLcNsu = credito12.NroNsu.ToString();
                dLcValCredito = credito12.ValorLiquido;
                dLcValDesconto = credito12.ValorDesconto;
                dLcData = credito12.DataNsu;
                sLcImporta = "P";
                sLcRV = credito12.NroPv.ToString();
            }
            // Titles are looked up by NSU, branch filter and bank. The same NSU also becomes the
            // row's Documento.
            var obterTitulosRedecards = FinTituloModulo.ObterTitulosRedecardDebito(request.Filiais, sLcNsu, request.Banco);

            // Sequencia is bumped once per record, and bumped again for each title when more than
            // one matches. Example: starting at 10 with three titles, the first bump gives 11, and
            // the rows get 12, 13 and 14, so 11 goes unused. With one title, the row takes 11.
            Sequencia++;
            if (obterTitulosRedecards.Count > 0)
            {
                foreach (var item in obterTitulosRedecards)
                {
                    vQtdImporta++;
                    if (obterTitulosRedecards.Count > 1)
                    {
                        Sequencia++;
                    }

                    // The same parameter set is shared by every title of this record; only the
                    // title data differs per row.
                    ParametrosCartoesCreditoRedecardModel parametros = new()
                    {
                        Estabelecimento = estabelecimento,
                        NSU = sLcNsu,
                        RV = sLcRV,
                        Importa = sLcImporta,
                        ValCredito = dLcValCredito,
                        ValDesconto = dLcValDesconto,
                        DataCredito = dLcData
                    };

                    // ObterResultCredRedcard edits the grid in place, so it has to run before the
                    // row is added. Otherwise the list would hold the flags from
                    // ImportaTitulosEncontradosCreditoRedecard.
                    var grid = ImportaTitulosEncontradosCreditoRedecard(item, obterTitulosRedecards.Count, parametros);
                    ObterResultCredRedcard(request, layout, sLcRV, item, grid);

                    ObterGrids.Add(grid);
                }
            }
            else
            {
                vQtdImporta++;
                // Unmatched row: no title fields, Busca "S" and empty bank. Importa "N" and Deleta
                // "N" mark it as not importable.
                CartoesCreditoModel grid = new()
                {
                    Sequencia = Sequencia,
                    Documento = sLcNsu,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Data = dLcData,
                    ValCredito = dLcValCredito,
                    ValDesconto = dLcValDesconto,
                    ValDescAnt = 0,
                    ValDeducao = 0,
                    ValAcrescimo = 0,
                    ValLiquido = 0,
                    Importa = "N",
                    Deleta = "N",
                    Busca = "S",
                    Estabelecimento = estabelecimento,
                    DtaVenda = dLcData,
                    Operacao = this.Operacao,
                    Banco = "",
                    NomeBanco = "",
                    ResumoVenda = sLcRV
                };

                ObterGrids.Add(grid);
            }
        }

        /// <summary>
        /// Maps one matched title plus the record's parameters into a row numbered with the current
        /// Sequencia. When cont (the number of titles matched for the record) is above 1, each row
        /// gets zero credit and discount. Only a single match carries the record's values. Importa
        /// comes from the record ("P" for layouts "08"/"12"), Deleta is "S", and the bank fields
        /// come from ObterNomeBancoRedcard.
        /// </summary>
        private CartoesCreditoModel ImportaTitulosEncontradosCreditoRedecard(ObterTitulosRedecard item,
                                                                             int cont,
                                                                             ParametrosCartoesCreditoRedecardModel model)
        {
            ObterNomeBancoRedcard(out var sLcBanco, out var sLcNomeBanco, item);

            return new CartoesCreditoModel
            {
                Sequencia = Sequencia,
                Documento = model.NSU,
                NsuRede = string.Empty,
                NumeroAutorizacaoCartao = string.Empty,
                Data = model.DataCredito,
                ValCredito = cont > 1 ? 0 : model.ValCredito,
                ValDesconto = cont > 1 ? 0 : model.ValDesconto,
                ValDescAnt = 0,
                ValDeducao = 0,
                ValAcrescimo = 0,
                ValLiquido = 0,
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Titulo = item.Titulo,
                Duplicata = item.Duplicata,
                Cliente = item.Cliente,
                Nome = item.Nome,
                ValTitulo = item.ValTitulo,
                Origem = item.Origem,
                Departamento = item.Departamento,
                Importa = model.Importa,
                Deleta = "S",
                Busca = "S",
                Estabelecimento = model.Estabelecimento,
                DtaVenda = model.DataCredito,
                Operacao = this.Operacao,
                Banco = sLcBanco,
                NomeBanco = sLcNomeBanco,
                ResumoVenda = model.RV
            };
        }

        /// <summary>
        /// For every layout except "05", asks FinTituloModulo to write the RV onto the title. Only
        /// when that call returns true is the row switched to Importa "P", Deleta "N", Busca "N",
        /// with a result message. Otherwise the row keeps its flags.
        /// </summary>
        void ObterResultCredRedcard(InicialImportacaoRequest request, string layout, string sLcRV, ObterTitulosRedecard item,
                                    CartoesCreditoModel grid)
        {
            // The "&&" short-circuits, so for layout "05" UpdateResumoVenda is never called and
            // nothing is written.
            if (layout != "05" && FinTituloModulo.UpdateResumoVenda(
                    item.Empresa,
                    item.Revenda,
                    sLcRV,
                    item.Duplicata,
                    item.Cliente,
                    item.Titulo,
                    request.Filiais))
            {
                grid.Importa = "P";
                grid.Deleta = "N";
                grid.Busca = "N";
                grid.Resultado = "Resumo de Venda Atualizado.";
            }
        }

        /// <summary>
        /// Normalises the title's bank: a code of 0 or less and a null or empty description both
        /// become empty strings, so the row never holds null or a "0" code.
        /// </summary>
        private static void ObterNomeBancoRedcard(out string sLcBanco, out string sLcNomeBanco, ObterTitulosRedecard item)
        {
            if (item.Banco > 0)
            {
                sLcBanco = item.Banco.ToString();
            }
            else
            {
                sLcBanco = string.Empty;
            }

            if (!string.IsNullOrEmpty(item.DesBanco))
            {
                sLcNomeBanco = item.DesBanco;
            }
            else
            {
                sLcNomeBanco = string.Empty;
            }
        }

        /// <summary>
        /// Picks NroPv from whichever record type matches the layout, or -1 for any other layout.
        /// </summary>
        private static decimal ObterEstabCredRedcard(string layout, LayoutRedecardCredito credito,
                                                     LayoutRedecardCredito12 credito12)
        {
            decimal estab;
            if (layout == "08")
            {
                estab = credito.NroPv;
            }
            else if (layout == "12")
            {
                estab = credito12.NroPv;
            }
            else
            {
                estab = -1;
            }

            return estab;
        }

        #endregion

        #region BeltaroPay

        /// <summary>
        /// Builds the rows for one BeltaroPay transaction. It first searches open titles (status
        /// EM) by payment id or authorization code, NSU and installment. Each match becomes an
        /// importable row. If none is open, it searches paid titles (PT/PP) only to produce a
        /// result message, and adds one non-importable row. Unlike the Redecard flow, Sequencia is
        /// bumped once per row, with no extra bump per transaction.
        /// </summary>
        private void ImportaBeltaroPay(string filiais, DateTime dataProcessamento, string sPvEstabelecimento, int operacao, string banco, LayoutBeltaroPayModel objBeltaroPay)
        {
            string sLcNsuRede;
            string sLcNumeroAutorizacaoCartao;
            string sLcBanco = string.Empty;
            string sLcNomeBanco = string.Empty;
            string sLcPix;
            string sLcPaymentId;
            string sLcSql;
            var dlcData_credito = dataProcessamento;
            var dlcData_venda = dataProcessamento;
            string sLcSqlTituloPago;
            string sLcStatusTitulo;
            string sLcParcela;
            decimal dLcValCredito;
            decimal dLcValLiquido;
            decimal dLcValDesconto;

            sLcPix = string.Empty;
            sLcPaymentId = string.Empty;
            // Only product type 'P' is treated as PIX. It then carries "PIX" and the PaymentId
            // into the title search and into every row; other types leave both empty.
            if (objBeltaroPay.TipoProduto.Equals('P'))
            {
                sLcPix = "PIX";
                sLcPaymentId = objBeltaroPay.PaymentId;
            }

            sLcNumeroAutorizacaoCartao = objBeltaroPay.CodigoAutorizacao;
            sLcNsuRede = objBeltaroPay.NsuHostTransacao;

            // Values come from the installment when a gross installment value exists, otherwise
            // from the whole sale.
            ObterValorParcela(objBeltaroPay, out dLcValCredito, out dLcValLiquido, out dLcValDesconto);
            // Both dates start as dataProcessamento and are replaced only when the record has a
            // transaction date.
            ObterDataTranCred(objBeltaroPay, ref dlcData_credito, ref dlcData_venda);

            // One base query gets two status filters. sLcSqlTituloPago (PT/PP) is kept for the
            // fallback search, and sLcSql is narrowed to EM for the main search.
            sLcSql = FinTituloModulo.MontaSqlObterTitulosBeltaroPay(sLcPix, sLcPaymentId, sLcNumeroAutorizacaoCartao, sLcNsuRede, filiais, banco);

            sLcSqlTituloPago = $"{sLcSql} and T.STATUS in ('PT', 'PP')";

            sLcSql = $"{sLcSql} and T.STATUS in ('EM')";
            // The installment is normalised to at least two digits before the search, so
            // installment 0 searches as "01".
            sLcParcela = ObterParcelaLinPay(objBeltaroPay);
            // Authorization code, NSU and installment all go through RetiraZeros before the
            // search. The row fields below use the values as read from the record.
            var obterTitulos = FinTituloModulo.ObterTitulosBeltaroPays(sLcSql, sLcPaymentId, RetiraZeros(sLcNumeroAutorizacaoCartao), RetiraZeros(sLcNsuRede), RetiraZeros(sLcParcela));

            if (obterTitulos.Count > 0)
            {
                foreach (var item in obterTitulos)
                {
                    // The bank is taken per title, so each row shows its own title's bank.
                    ObterNomeBancoBeltaroPay(out sLcBanco, out sLcNomeBanco, item);
                    vQtdImporta++;
                    // With several open titles, each row gets zero credit, discount and net value,
                    // as in the Redecard flow. Only a single match carries the transaction's
                    // amounts.
                    if (obterTitulos.Count > 1)
                    {
                        Sequencia++;
                        CartoesCreditoModel grid = new()
                        {
                            Sequencia = Sequencia,
                            Documento = item.Nsu,
                            NsuRede = item.NsuRede,
                            NumeroAutorizacaoCartao = item.NumeroAutorizacaoCartao,
                            Data = dlcData_credito,
                            ValCredito = 0,
                            ValDesconto = 0,
                            ValDescAnt = 0,
                            ValDeducao = 0,
                            ValAcrescimo = 0,
                            ValLiquido = 0,
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            Titulo = item.Titulo,
                            Duplicata = item.Duplicata,
                            Cliente = item.Cliente,
                            Nome = item.Nome,
                            ValTitulo = item.ValTitulo,
                            Origem = item.Origem,
                            Departamento = item.Departamento,
                            Importa = "S",
                            Deleta = "S",
                            Busca = "S",
                            Estabelecimento = sPvEstabelecimento,
                            DtaVenda = dlcData_venda,
                            Operacao = operacao,
                            Banco = sLcBanco,
                            NomeBanco = sLcNomeBanco,
                            ResumoVenda = string.Empty,
                            ValDescontoImportacao = 0,
                            ValAcrescimoImportacao = 0,
                            Pix = sLcPix,
                            PaymentId = sLcPaymentId
                        };

                        ObterGrids.Add(grid);
                    }
                    else
                    {
                        // Single open title: the row carries the installment or sale amounts
                        // chosen by ObterValorParcela.
                        Sequencia++;
                        CartoesCreditoModel grid = new()
                        {
                            Sequencia = Sequencia,
                            Documento = item.Nsu,
                            NsuRede = item.NsuRede,
                            NumeroAutorizacaoCartao = item.NumeroAutorizacaoCartao,
                            Data = dlcData_credito,
                            ValCredito = dLcValCredito,
                            ValDesconto = dLcValDesconto,
                            ValDescAnt = 0,
                            ValDeducao = 0,
                            ValAcrescimo = 0,
                            ValLiquido = dLcValLiquido,
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            Titulo = item.Titulo,
                            Duplicata = item.Duplicata,
                            Cliente = item.Cliente,
                            Nome = item.Nome,
                            ValTitulo = item.ValTitulo,
                            Origem = item.Origem,
                            Departamento = item.Departamento,
                            Importa = "S",
                            Deleta = "S",
                            Busca = "S",
                            Estabelecimento = sPvEstabelecimento,
                            DtaVenda = dlcData_venda,
                            Operacao = operacao,
                            Banco = sLcBanco,
                            NomeBanco = sLcNomeBanco,
                            ResumoVenda = string.Empty,
                            ValDescontoImportacao = 0,
                            ValAcrescimoImportacao = 0,
                            Pix = sLcPix,
                            PaymentId = sLcPaymentId
                        };

                        ObterGrids.Add(grid);
                    }
                }
            }
            else
            {
                // No open title: the paid-title search only feeds the Resultado text. No row here
                // is linked to a title.
                sLcStatusTitulo = string.Empty;
                obterTitulos = FinTituloModulo.ObterTitulosBeltaroPays(sLcSqlTituloPago, sLcPaymentId, RetiraZeros(sLcNumeroAutorizacaoCartao), RetiraZeros(sLcNsuRede), RetiraZeros(sLcParcela));

                if (obterTitulos.Any())
                {
                    // The message is built from the first paid title only. sLcStatusTitulo stays
                    // empty when none is found.
                    sLcStatusTitulo = ObterStatusTituloBeltaroPay(sLcStatusTitulo, obterTitulos);
                }

                vQtdImporta++;
                Sequencia++;
                // Documento uses the network NSU because there is no title NSU. The bank fields
                // are still empty, since they are set only inside the matched-title loop.
                CartoesCreditoModel grid = new()
                {
                    Sequencia = Sequencia,
                    Documento = sLcNsuRede,
                    NsuRede = sLcNsuRede,
                    NumeroAutorizacaoCartao = sLcNumeroAutorizacaoCartao,
                    Data = dlcData_credito,
                    ValCredito = dLcValCredito,
                    ValDesconto = dLcValDesconto,
                    ValDescAnt = 0,
                    ValDeducao = 0,
                    ValAcrescimo = 0,
                    ValLiquido = dLcValLiquido,
                    Importa = "N",
                    Deleta = "N",
                    Busca = "S",
                    Resultado = sLcStatusTitulo,
                    Estabelecimento = sPvEstabelecimento,
                    DtaVenda = dlcData_venda,
                    Operacao = operacao,
                    Banco = sLcBanco,
                    NomeBanco = sLcNomeBanco,
                    ResumoVenda = string.Empty,
                    ValDescontoImportacao = 0,
                    ValAcrescimoImportacao = 0,
                    Pix = sLcPix,
                    PaymentId = sLcPaymentId
                };

                ObterGrids.Add(grid);
            }
        }

        /// <summary>
        /// Builds the result message from the first title's status: "PT" and "PP" each get a
        /// message with reseller, title/duplicate and client. Any other status, or an empty list,
        /// returns the incoming text unchanged.
        /// </summary>
        private static string ObterStatusTituloBeltaroPay(string sLcStatusTitulo, List<ObterTitulosBeltaroPay> obterTitulos)
        {
            var obterTitulosBeltaroPay = obterTitulos.FirstOrDefault();
            if (obterTitulosBeltaroPay is not null)
            {
                switch (obterTitulosBeltaroPay.Status)
                {
                    case "PT":
                        sLcStatusTitulo =
                            $"Pago Totalmente.Rev.: {obterTitulosBeltaroPay.Revenda} - Título: {obterTitulosBeltaroPay.Titulo}/{obterTitulosBeltaroPay.Duplicata} - Cliente: {obterTitulosBeltaroPay.Cliente}";
                        break;
                    case "PP":
                        sLcStatusTitulo =
                            $"Pago Parcialmente. Rev.: {obterTitulosBeltaroPay.Revenda} - Título: {obterTitulosBeltaroPay.Titulo}/{obterTitulosBeltaroPay.Duplicata} - cliente: {obterTitulosBeltaroPay.Cliente}";
                        break;
                }
            }

            return sLcStatusTitulo;
        }

        private static void ObterNomeBancoBeltaroPay(out string sLcBanco, out string sLcNomeBanco, ObterTitulosBeltaroPay item)
        {
            if (item.Banco > 0)
            {
                sLcBanco = item.Banco.ToString();
            }
            else
            {
                sLcBanco = string.Empty;
            }

            if (!string.IsNullOrEmpty(item.DesBanco))
            {
                sLcNomeBanco = item.DesBanco;
            }
            else
            {
                sLcNomeBanco = string.Empty;
            }
        }

        /// <summary>
        /// Formats the installment as text with at least two digits. Example: 0 gives "01", 3 gives
        /// "03", 12 stays "12". PadLeft never truncates, so 123 stays "123".
        /// </summary>
        private static string ObterParcelaLinPay(LayoutBeltaroPayModel objBeltaroPay)
        {
            string sLcParcela;
            if (objBeltaroPay.NumeroParcela.Equals(0))
            {
                sLcParcela = "01";
            }
            else
            {
                sLcParcela = objBeltaroPay.NumeroParcela.ToString().PadLeft(2, '0');
            }

            return sLcParcela;
        }

        /// <summary>
        /// Reads the transaction date as fixed positions: four digits of year, then two of month,
        /// then two of day. The time is set to 01:01:01 UTC, and the sale date copies the credit
        /// date. A non-empty value shorter than eight characters, or one holding non-digits, makes
        /// Substring or Convert.ToInt32 throw.
        /// </summary>
        private static void ObterDataTranCred(LayoutBeltaroPayModel objBeltaroPay,
                                              ref DateTime dlcData_credito,
                                              ref DateTime dlcData_venda)
        {
            if (!string.IsNullOrEmpty(objBeltaroPay.DataTransacao))
            {
                dlcData_credito = new DateTime(Convert.ToInt32(objBeltaroPay.DataTransacao[..4]),
                                               Convert.ToInt32(objBeltaroPay.DataTransacao.Substring(4, 2)),
                                               Convert.ToInt32(objBeltaroPay.DataTransacao.Substring(6, 2)),
                                               1, 1, 1, DateTimeKind.Utc);
                dlcData_venda = dlcData_credito;
            }
        }

        /// <summary>
        /// Chooses between installment and sale amounts. Example: a gross installment of 50 takes
        /// the installment's gross, net and discount. A gross installment of 0 or less takes the
        /// sale's gross, net and discount instead.
        /// </summary>
        private static void ObterValorParcela(LayoutBeltaroPayModel objBeltaroPay,
                                              out decimal dLcValCredito,
                                              out decimal dLcValLiquido,
                                              out decimal dLcValDesconto)
        {
            if (objBeltaroPay.ValorBrutoParcela > 0)
            {
                dLcValCredito = objBeltaroPay.ValorBrutoParcela;
                dLcValLiquido = objBeltaroPay.ValorLiquidoParcela;
                dLcValDesconto = objBeltaroPay.ValorDescontoParcela;
            }
            else
            {
                dLcValCredito = objBeltaroPay.ValorBrutoVenda;
                dLcValLiquido = objBeltaroPay.ValorLiquidoVenda;
                dLcValDesconto = objBeltaroPay.ValorDesconto;
            }
        }

        #endregion

        #region Outros

        /// <summary>
        /// Handles one line of the configurable "Outros" layout and accumulates its fields into
        /// model, which carries state across the lines of one record. A header line (Identificacao
        /// "0" or operator "VISANET") only records the establishment. Other lines go on only if
        /// they are detail lines, pass the configured filters and pass AdmValida. Detalhe and
        /// ConsideraDesconto then copy the fields configured for that detail type.
        /// </summary>
        void SeparaRegistro(LayoutOutrosModel layout, FinLayoutCartaoModel param, InicialImportacaoRequest request,
                            string estabelecimento, decimal taxaAdministradora, ref GravaAntecipacaoModel model)
        {
            var sLcVal_Transacao = string.Empty;

            // This runs before the detail check, so a header line records the establishment and
            // then returns at the next check, unless its identifier is also a detail id.
            if (layout?.Identificacao == "0" || layout?.Operadora == "VISANET")
            {
                model.ValEstabelecimento = layout.Estabelecimento;
            }

            // With a null layout, both comparisons see null, so the line stops here whenever the
            // detail ids are set.
            if (layout?.Identificacao != param.IdDetalhe && layout?.Identificacao != param.IdDetalhe2) return;

            // Returns 1 or 2 for the detail type. It also stores establishment, status,
            // transaction and RV status when this detail type is the one configured for each of
            // them.
            var iLcIDAtual = ValidacoesSeparaRegistro(layout, param, model, ref sLcVal_Transacao);

            // A filter counts only when its start position is set and above 0. The line goes on if
            // at least one configured filter matches, so with no filter configured every detail
            // line returns here. The status check asks whether the configured list contains the
            // line's status. The transaction and RV-status checks ask whether the line's value
            // contains the configured text.
            if ((!param.IniStatusCredito.HasValue || param.IniStatusCredito <= 0 ||
                !param.StatusCredito.Contains(model.ValStatus, StringComparison.CurrentCulture)) &&
                (!param.IniTransacao.HasValue || param.IniTransacao <= 0 ||
                    !sLcVal_Transacao.Contains(param.Transacao, StringComparison.CurrentCulture)) &&
                (!param.IniStatusResumoVenda.HasValue || param.IniStatusResumoVenda <= 0 ||
                    !model.ValStatusResumoVenda.Contains(param.StatusResumoVenda,
                        StringComparison.CurrentCulture))) return;

            // Branch and bank validation runs after the filters, so it is only consulted for lines
            // that will be used.
            if (!FinBancoModulo.AdmValida(request.Filiais, request.Banco, estabelecimento)) return;

            // Detalhe runs before ConsideraDesconto. On a detail type configured for both the
            // discount and the credit with ConsiderarTaxa, the fee-based discount then overwrites
            // the discount read from the file.
            Detalhe(layout, param, model, iLcIDAtual);

            ConsideraDesconto(layout, param, request, taxaAdministradora, model, iLcIDAtual);
        }

        /// <summary>
        /// Returns 1 when the line matches the first detail id and 2 otherwise; the caller has
        /// already ensured it matches one of the two. Each capture below fires only when this
        /// detail type equals the type configured for that field.
        /// </summary>
        private static int ValidacoesSeparaRegistro(LayoutOutrosModel? layout, FinLayoutCartaoModel param,
                                                    GravaAntecipacaoModel model,
                                                    ref string val_transacao)
        {
            // If both detail ids are equal, every detail line counts as type 1.
            int iLcIDAtual = layout?.Identificacao == param.IdDetalhe ? 1 : 2;

            // The establishment is filled only while the model holds exactly string.Empty. A value
            // set by a header line, or a null, is left alone.
            if (model.ValEstabelecimento == string.Empty && iLcIDAtual == param.DetalheEmpresa)
            {
                model.ValEstabelecimento = layout?.Estabelecimento;
            }

            if (iLcIDAtual == param.DetalheStatusCredito)
            {
                model.ValStatus = layout?.Status;
            }

            if (iLcIDAtual == param.DetalheTransacao)
            {
                val_transacao = layout?.Transacao;
            }

            if (iLcIDAtual == param.DetalheStatusResumoVenda)
            {
                model.ValStatusResumoVenda = layout?.StatusResumoVenda;
            }

            return iLcIDAtual;
        }

        /// <summary>
        /// Copies the record fields whose configured detail type matches this line's type. A line
        /// of type 1 fills only the fields mapped to type 1; the rest wait for a type-2 line of the
        /// same record.
        /// </summary>
        static void Detalhe(LayoutOutrosModel? layout, FinLayoutCartaoModel param, GravaAntecipacaoModel model, int iLcIDAtual)
        {
            if (iLcIDAtual == param.DetalheDocumento)
            {
                model.ValDocumento = layout.Documento.Trim();
            }

            if (iLcIDAtual == param.DetalheNSU)
            {
                model.ValNSU = layout.Nsu;
            }

            if (iLcIDAtual == param.DetalheParcela)
            {
                // Convert.ToInt32 turns a null installment into 0, so null, "0" and "00" all
                // become "01". Other numeric text is kept as written, and non-numeric text throws
                // FormatException.
                if (Convert.ToInt32(layout.Parcela) == 0)
                {
                    model.ValParcela = "01";
                }
                else
                {
                    model.ValParcela = layout.Parcela;
                }
            }

            if (iLcIDAtual == param.DetalheDtaCredito)
            {
                model.ValData = layout.DataCredito;
            }

            if (iLcIDAtual == param.DetalheDtaEmissao)
            {
                // If reading the issue date throws, the model gets DateTime.MinValue instead of
                // aborting the line.
                try
                {
                    model.ValDataEmissao = layout.DataEmissao;
                }
                catch (Exception)
                {
                    model.ValDataEmissao = DateTime.MinValue;
                }
            }

            // The RV is copied only when both its start and end positions are configured above 0.
            if (iLcIDAtual == param.DetalheResumoVenda && param.IniResumoVenda > 0 && param.FimResumoVenda > 0)
            {
                model.ValResumoVenda = layout.ResumoVenda;
            }
        }

        /// <summary>
        /// Chooses how discount and credit are filled. With ConsideraDesconto, the fee is
        /// subtracted from the credit (ValidaDetalheValCred). Without it, the credit stays gross
        /// (ValidaDetalheValCred1).
        /// </summary>
        static void ConsideraDesconto(LayoutOutrosModel? layout, FinLayoutCartaoModel param,
                                      InicialImportacaoRequest request, decimal taxaAdministradora,
                                      GravaAntecipacaoModel model, int iLcIDAtual)
        {
            if (request.ConsideraDesconto.GetValueOrDefault(false))
            {
                // With ConsideraDesconto on, nothing is set for this line unless a discount
                // position is configured above 0. That means neither the discount nor the credit
                // value.
                if (param != null && param.IniValDesconto > 0)
                {
                    if (iLcIDAtual == param.DetalheValDesconto)
                    {
                        model.ValDesconto = layout.ValDesconto;
                    }

                    ValidaDetalheValCred(layout, param, request, taxaAdministradora, model, iLcIDAtual);
                }
            }
            else
            {
                // Without ConsideraDesconto, the discount is read whenever the detail type
                // matches, with no position check.
                if (iLcIDAtual == param.DetalheValDesconto)
                {
                    model.ValDesconto = layout.ValDesconto;
                }

                ValidaDetalheValCred1(layout, param, request, taxaAdministradora, model, iLcIDAtual);
            }
        }

        /// <summary>
        /// Fills ValValor with the gross credit, taken from the credit field or else from the RV
        /// credit field, whichever detail type matches first. With ConsiderarTaxa, the discount is
        /// the fee on that value while ValValor stays gross. Example: 200 at a rate of 1.5 gives a
        /// discount of 3 and a value of 200.
        /// </summary>
        static void ValidaDetalheValCred1(LayoutOutrosModel? layout, FinLayoutCartaoModel param,
                                          InicialImportacaoRequest request, decimal taxaAdministradora,
                                          GravaAntecipacaoModel model, int iLcIDAtual)
        {
            if (iLcIDAtual == param.DetalheValCredito)
            {
                model.ValValor = layout.ValCredito;

                if (request.ConsiderarTaxa.GetValueOrDefault(false))
                {
                    model.ValDesconto = model.ValValor * taxaAdministradora / 100;
                }
            }
            else
            {
                // The RV credit is used only when this line is not the credit detail type. If both
                // map to the same type, the per-transaction credit wins.
                if (iLcIDAtual == param.DetalheValcredResumoVenda)
                {
                    model.ValValor = layout.ValCreditoResumoVenda;

                    if (request.ConsiderarTaxa.GetValueOrDefault(false))
                    {
                        model.ValDesconto = model.ValValor * taxaAdministradora / 100;
                    }
                }
            }
        }

        /// <summary>
        /// Same dispatch as ValidaDetalheValCred1: the credit field takes precedence, and the RV
        /// credit is used only on a different detail type.
        /// </summary>
        static void ValidaDetalheValCred(LayoutOutrosModel? layout, FinLayoutCartaoModel param,
                                         InicialImportacaoRequest request, decimal taxaAdministradora,
                                         GravaAntecipacaoModel model, int iLcIDAtual)
        {
            if (iLcIDAtual == param.DetalheValCredito)
            {
                model.ValValor = layout.ValCredito;

                if (request.ConsiderarTaxa.GetValueOrDefault(false))
                {
                    // Here the credit becomes net of the fee. Example: 100 at 2.5 gives a discount
                    // of 2.5 and a value of 97.5. Without ConsiderarTaxa, ValValor keeps the gross
                    // credit on this path.
                    model.ValDesconto = layout.ValCredito * taxaAdministradora / 100;
                    model.ValValor = layout.ValCredito - model.ValDesconto;
                }
            }
            else
            {
                // The RV credit path nets the fee the same way as the credit path above.
                if (iLcIDAtual == param.DetalheValcredResumoVenda)
                {
                    model.ValValor = layout.ValCreditoResumoVenda;

                    if (request.ConsiderarTaxa.GetValueOrDefault(false))
                    {
                        model.ValDesconto = layout.ValCreditoResumoVenda * taxaAdministradora / 100;
                        model.ValValor = layout.ValCreditoResumoVenda - model.ValDesconto;
                    }
                }
            }
        }

        /// <summary>
        /// Matches the accumulated record to titles and adds one row per title, or one unmatched
        /// row when none are found. With an NSU position configured, several titles share credit
        /// and discount in proportion to their value, while a single title gets an addition derived
        /// from the title-versus-credit difference. Without an NSU position, each title gets the
        /// record's values unchanged.
        /// </summary>
        void GravaAntecipacaoRegistroOutros(int ini_data_emissao, int fim_data_emissao, int ini_NSU,
                                            InicialImportacaoRequest request, GravaAntecipacaoModel valores,
                                            string tipo, decimal difPagamentoDesconto)
        {
            decimal dLcValDifDesc, dLcValTaxaPonderada = 0, dLcValDesconto = 0, dLcValCredito;
            DateTime dLcDataEmissao;
            int status = 0;
            decimal dLcValTotal = 0;
            string sLcBanco = "", sLcNomeBanco = "";
            var ObterTitulos = ObterTitulosOutros(ini_data_emissao, fim_data_emissao, request, valores, tipo);
            if (ObterTitulos.Count > 0)
            {
                // The first pass sums the title values and counts the titles (status). Both are
                // needed before the per-title split in the second pass.
                foreach (var item in ObterTitulos)
                {
                    dLcValTotal += item.ValTitulo;
                    status++;
                }

                foreach (var item in ObterTitulos)
                {
                    // Sequencia is bumped once per title, so rows of one record are numbered
                    // consecutively.
                    Sequencia++;
                    
                    ObterValDesconto(valores, request, item);
                    
                    if (ini_NSU > 0)
                    {
                        //  NSU não é nulo
                        dLcValDifDesc = 0;
                        // The bank is filled only in this branch. ini_NSU is fixed for the whole
                        // loop, so rows built in the else branch always get empty bank strings.
                        ObterNomeBanco(out sLcBanco, out sLcNomeBanco, item);

                        // Each title's weight is its share of the titles' total. Its discount is
                        // the record discount times ValTitulo/ValValor, plus its weighted share of
                        // (total minus credit), and its credit is the weighted share of ValValor.
                        // Example: titles of 100 and 200 with credit 280 and discount 0 give
                        // weights of 33.33% and 66.67%, discounts of 6.67 and 13.33, and credits
                        // of 93.33 and 186.67. ValValor and the total must be non-zero, since
                        // decimal division by zero throws.
                        if (status > 1)
                        {
                            var dLcValDescTitulo = valores.ValDesconto * (item.ValTitulo * 100 / valores.ValValor / 100);
                            dLcValTaxaPonderada = item.ValTitulo * 100 / dLcValTotal;
                            dLcValDesconto = dLcValDescTitulo + (dLcValTotal - valores.ValValor) * (dLcValTaxaPonderada / 100);

                            dLcValCredito = valores.ValValor * dLcValTaxaPonderada / 100;

                            ValidaDescCalcPerc(ref dLcValDifDesc, ref dLcValDesconto);

                            dLcDataEmissao = item.DtaEmissao;
                            ObterCartoesCreditoCont(valores, tipo, dLcValDifDesc, dLcValCredito, dLcValDesconto, dLcDataEmissao, item);
                        }
                        else
                        {
                            // The difference is title value minus credit; for example, a title of
                            // 100 against a credit of 95 gives 5. Tipo "A" and other types turn it
                            // into the addition through different helpers.
                            var val_diferenca = item.ValTitulo - valores.ValValor;
                            dLcDataEmissao = item.DtaEmissao;

                            dLcValDifDesc = ObterValAcrescimoOutros(valores, tipo, difPagamentoDesconto, val_diferenca,
                                                            dLcValDifDesc);

                            ObterCartoesCreditoContUnico(valores, tipo, dLcValDifDesc, dLcDataEmissao, sLcBanco, sLcNomeBanco, item);
                        }
                    }
                    else
                    {
                        // Without an NSU position, there is no split and no difference handling:
                        // the record's credit and discount go onto every matched title.
                        dLcDataEmissao = item.DtaEmissao;
                        ObterCartoesCreditoIniMenor(valores, tipo, dLcDataEmissao, sLcBanco, sLcNomeBanco, item);
                    }
                }
            }
            else
            {
                // The unmatched row still takes a new sequence number and carries empty bank
                // strings.
                Sequencia++;
                CartoesCreditoAntRegOutros(ini_NSU, valores, tipo, sLcBanco, sLcNomeBanco);
            }
        }

        /// <summary>
        /// Builds a row carrying the record's credit and discount unchanged for one title. For tipo
        /// "A", the row uses the RV status, is flagged Importa "P", Deleta "N", Busca "N", and
        /// counts in vQtdImporta. Any other tipo gives "S" flags with the credit status and is not
        /// counted.
        /// </summary>
        void ObterCartoesCreditoIniMenor(GravaAntecipacaoModel? valores, string tipo,
                                         DateTime dLcDataEmissao,
                                         string sLcBanco, string sLcNomeBanco, ObterTitulosOutros? item)
        {
            CartoesCreditoModel grid = new()
                                       {
                                           Sequencia = Sequencia,
                                           NsuRede = string.Empty,
                                           NumeroAutorizacaoCartao = string.Empty,
                                           Documento = valores.ValDocumento,
                                           Parcela = valores.ValParcela,
                                           Data = valores.ValData,
                                           ValCredito = valores.ValValor,
                                           ValDesconto = valores.ValDesconto,
                                           ValDescAnt = 0,
                                           Status = tipo == "A" ? valores.ValStatusResumoVenda : valores.ValStatus,
                                           Empresa = item.Empresa,
                                           Revenda = item.Revenda,
                                           Titulo = item.Titulo,
                                           Duplicata = item.Duplicata,
                                           Cliente = item.Cliente,
                                           Nome = item.Nome,
                                           ValTitulo = item.ValTitulo,
                                           Origem = item.Origem,
                                           Departamento = item.Departamento,
                                           Importa = tipo == "A" ? "P" : "S",
                                           Deleta = tipo == "A" ? "N" : "S",
                                           Busca = tipo == "A" ? "N" : "S",
                                           Estabelecimento = valores.ValEstabelecimento,
                                           DtaVenda = dLcDataEmissao,
                                           Operacao = this.Operacao,
                                           Banco = sLcBanco,
                                           NomeBanco = sLcNomeBanco,
                                           ResumoVenda = valores.ValResumoVenda
                                       };

            ObterGrids.Add(grid);

            // Only tipo "A" rows increase vQtdImporta here; the rows of other types are added but
            // not counted.
            if (tipo == "A")
            {
                vQtdImporta++;
            }
        }

        /// <summary>
        /// Same row as ObterCartoesCreditoIniMenor, with the same tipo "A" flags and counting. It
        /// adds the computed addition as ValAcrescimo, with deduction and net value explicitly
        /// zero.
        /// </summary>
        void ObterCartoesCreditoContUnico(GravaAntecipacaoModel? valores, string tipo,
                                          decimal val_acrescimo,
                                          DateTime dLcDataEmissao,
                                          string sLcBanco,
                                          string sLcNomeBanco, ObterTitulosOutros? item)
        {
            CartoesCreditoModel grid = new()
                                       {
                                           Sequencia = Sequencia,
                                           NsuRede = string.Empty,
                                           NumeroAutorizacaoCartao = string.Empty,
                                           Documento = valores.ValDocumento,
                                           Parcela = valores.ValParcela,
                                           Data = valores.ValData,
                                           ValCredito = valores.ValValor,
                                           ValDesconto = valores.ValDesconto,
                                           ValDescAnt = 0,
                                           ValDeducao = 0,
                                           ValAcrescimo = val_acrescimo,
                                           ValLiquido = 0,
                                           Status = tipo == "A" ? valores.ValStatusResumoVenda : valores.ValStatus,
                                           Empresa = item.Empresa,
                                           Revenda = item.Revenda,
                                           Titulo = item.Titulo,
                                           Duplicata = item.Duplicata,
                                           Cliente = item.Cliente,
                                           Nome = item.Nome,
                                           ValTitulo = item.ValTitulo,
                                           Origem = item.Origem,
                                           Departamento = item.Departamento,
                                           Importa = tipo == "A" ? "P" : "S",
                                           Deleta = tipo == "A" ? "N" : "S",
                                           Busca = tipo == "A" ? "N" : "S",
                                           Estabelecimento = valores.ValEstabelecimento,
                                           DtaVenda = dLcDataEmissao,
                                           Operacao = Operacao,
                                           Banco = sLcBanco,
                                           NomeBanco = sLcNomeBanco,
                                           ResumoVenda = valores.ValResumoVenda,
                                       };

            ObterGrids.Add(grid);
            if (tipo == "A")
            {
                vQtdImporta++;
            }
        }

        /// <summary>
        /// Picks the helper that turns the title-versus-credit difference into the addition. Tipo
        /// "A" uses ObterValAcre1 without difPagamentoDesconto, and any other tipo uses
        /// ObterValAcrescimo1 with it. The incoming val_acrescimo is passed through to whichever
        /// helper runs.
        /// </summary>
        static decimal ObterValAcrescimoOutros(GravaAntecipacaoModel? valores, string tipo,
                                               decimal difPagamentoDesconto,
                                               decimal val_diferenca,
                                               decimal val_acrescimo)
        {
            if (tipo == "A")
            {
                val_acrescimo = ObterValAcre1(valores, val_diferenca, val_acrescimo);
            }
            else
            {
                val_acrescimo = ObterValAcrescimo1(difPagamentoDesconto, valores, val_diferenca, val_acrescimo);
            }

            return val_acrescimo;
        }

        #endregion
    }
}
