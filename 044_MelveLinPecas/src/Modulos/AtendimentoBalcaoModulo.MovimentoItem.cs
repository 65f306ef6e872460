/*
 * Builds multiple-choice lists of invoice item lines from FAT_MOVIMENTO_ITEM, keyed as "stock
 * item;line". This is the same format that MesclarDAV parses. The two public overloads differ only
 * in how they find the invoice: one calls BuscaDadosNFEntrada and the other calls
 * BuscaDadosNotaFiscal. Both then hand the result to one private builder, which refuses a missing
 * invoice. GetNotaFiscalExistente separately reads an invoice header and either throws or reports
 * through Mensagem when the header is absent.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Choosing the items (FAT_MOVIMENTO_ITEM) of the invoice a return or an import refers to.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// The items of the client's entry invoice the return refers to (BuscaDadosNFEntrada), keyed "stock item;line".
        /// </summary>
        public SelRegistro SelRegistroSelecionaMovimentoItem(NotaFiscalEntradaRequest model)
        {
            return SelRegistroMovimentoItem(BuscaDadosNFEntrada(model));
        }

        /// <summary>
        /// The items of the invoice to import (BuscaDadosNotaFiscal), keyed "stock item;line".
        /// </summary>
        public SelRegistro SelRegistroSelecionaMovimentoItem(DadosNFEntradaModel model)
        {
            return SelRegistroMovimentoItem(BuscaDadosNotaFiscal(model));
        }

        /// <summary>
        /// Shared by both overloads; the invoice's company, dealer, number, series, transaction
        /// type and counter together pick its items.
        /// </summary>
        private SelRegistro SelRegistroMovimentoItem(NotaFiscalEntradaModel nf)
        {
            // A null invoice from either lookup becomes a warning rather than an empty list.
            if (nf == null)
            {
                throw new BeltaroException("Nota fiscal não encontrada.", "", null, CodigoStatusWarning);
            }

            // Single quotes in the series and transaction type are doubled, so a quote inside them
            // does not end the SQL literal early.
            string sql = $@"SELECT FMI.ITEM_ESTOQUE, FMI.ORDEM, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE, FMI.QUANTIDADE, FMI.VAL_TOTAL
                              FROM FAT_MOVIMENTO_ITEM FMI
                             INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                             WHERE FMI.EMPRESA = {nf.Empresa}
                               AND FMI.REVENDA = {nf.Revenda}
                               AND FMI.NUMERO_NOTA_FISCAL = {nf.NumeroNotaFiscal}
                               AND FMI.SERIE_NOTA_FISCAL = '{nf.SerieNotaFiscal?.Replace("'", "''")}'
                               AND FMI.TIPO_TRANSACAO = '{nf.TipoTransacao?.Replace("'", "''")}'
                               AND FMI.CONTADOR = {nf.Contador}
                             ORDER BY FMI.ORDEM";

            // Unlike the merge selector, this one is returned without calling execute, and
            // fSelecionados starts empty.
            return new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Item;Ordem",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new[] { "Item", "Ordem", "Código", "Descrição", "Quantidade", "Valor" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = ""
            };
        }

        /// <summary>
        /// The invoice (FAT_MOVIMENTO_CAPA) a complementary invoice of the service refers to: number and series, with the
        /// transaction type and counter when given; the latest when several match. With validaExistencia an invoice not
        /// found is refused (412), else Mensagem says so.
        /// </summary>
        public NotaFiscalComplementarModel GetNotaFiscalExistente(FatMovimentoCapaRequest model, bool validaExistencia)
        {
            // The filters on transaction type and counter are appended only when TipoTransacao is
            // non-empty and Contador has a value. The descending counter order puts the highest
            // counter first when several invoices share number and series.
            string sql = @"SELECT FMC.EMPRESA Empresa,
                                  FMC.REVENDA Revenda,
                                  FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                  FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                  FMC.TIPO_TRANSACAO TipoTransacao,
                                  FMC.CONTADOR Contador,
                                  FMC.CLIENTE Cliente,
                                  FMC.DEPARTAMENTO Departamento,
                                  FMC.DTA_ENTRADA_SAIDA DataEntradaSaida
                             FROM FAT_MOVIMENTO_CAPA FMC
                            WHERE FMC.EMPRESA = :Empresa
                              AND FMC.REVENDA = :Revenda
                              AND FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                              AND FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal" +
                         (string.IsNullOrEmpty(model.TipoTransacao) ? "" : " AND FMC.TIPO_TRANSACAO = :TipoTransacao") +
                         (model.Contador.HasValue ? " AND FMC.CONTADOR = :Contador" : "") +
                         " ORDER BY FMC.CONTADOR DESC";

            // The parameter object always carries TipoTransacao and Contador, even when the SQL
            // built above has no placeholder for them.
            FatMovimentoCapaResponse nota = DbContext.Obter<FatMovimentoCapaResponse>(sql, new { model.Empresa, model.Revenda, model.NumeroNotaFiscal, model.SerieNotaFiscal, model.TipoTransacao, model.Contador });
            // Mensagem is set only when nothing is found; for number 55 and series "1" it reads
            // "Nota fiscal [55/1] não encontrada.".
            string mensagem = nota == null ? $"Nota fiscal [{model.NumeroNotaFiscal}/{model.SerieNotaFiscal}] não encontrada." : null;

            // Without validaExistencia a missing invoice does not throw; the result then has
            // Mensagem set and DadosNotaFiscal null.
            if (nota == null && validaExistencia)
            {
                throw new BeltaroException(mensagem, "", null, CodigoStatusWarning);
            }

            return new NotaFiscalComplementarModel
            {
                Mensagem = mensagem,
                DadosNotaFiscal = nota
            };
        }
    }
}
