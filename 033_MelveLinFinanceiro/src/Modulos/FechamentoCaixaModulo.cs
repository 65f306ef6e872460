/*
 * Manages daily cash balances in FIN_SALDO_CAIXA, one row per empresa, revenda, caixa and date,
 * with DIA_ENCERRADO 'N' while that day is open and 'S' once closed. SaldoDoDia starts from the
 * stored balance of a date and applies that date's cash titles from FIN_TITULO. FechamentoCaixaDia
 * uses that result to close the day and open the next one, carrying the balance forward. It does
 * this by marking the old row 'S' and inserting a new 'N' row.
 */
namespace MelveLin.Financeiro.Modulos
{
    using System;
    using System.Collections.Generic;
    using MelveLin.Financeiro.Responses;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;

    public class FechamentoCaixaModulo: BaseModulo
    {
        /// <summary>
        /// True only when the row for that date has DIA_ENCERRADO equal to 'N'.
        /// </summary>
        public bool CaixaAberto(int Empresa, int Revenda, int Caixa, DateTime DataCaixa)
        {
            string Sql = "select DIA_ENCERRADO" +
                         "  from FIN_SALDO_CAIXA" +
                         " where EMPRESA = :empresa" +
                         "   and REVENDA = :revenda" +
                         "   and CAIXA = :caixa" +
                         "   and DTA_SALDO = :dataSaldo";

            return this.DbContext.ObterScalar<char>(Sql, new { empresa = Empresa, revenda = Revenda, caixa = Caixa, dataSaldo = DataCaixa }) == 'N';
        }

        /// <summary>
        /// Returns the date of the row still marked 'N'. Closing always marks the old day before
        /// opening the next, which leaves one open row per caixa.
        /// </summary>
        public DateTime BuscaUltimoCaixa(int Empresa, int Revenda, int Caixa)
        {
            string Sql = "select DTA_SALDO" +
                         "  from FIN_SALDO_CAIXA" +
                         " where EMPRESA = :empresa" +
                         "   and REVENDA = :revenda" +
                         "   and CAIXA = :caixa" +
                         "   and DIA_ENCERRADO = 'N'";

            return this.DbContext.ObterScalar<DateTime>(Sql, new { empresa = Empresa, revenda = Revenda, caixa = Caixa });
        }

        public FechamentoCaixaResponse BuscaSaldoCaixa(int Empresa, int Revenda, int Caixa, DateTime DataCaixa)
        {
            string Sql = "select *" +
                         "  from FIN_SALDO_CAIXA" +
                         " where EMPRESA = :empresa" +
                         "   and REVENDA = :revenda" +
                         "   and CAIXA = :caixa" +
                         "   and DTA_SALDO = :dataSaldo";

            return this.DbContext.Obter<FechamentoCaixaResponse>(Sql, new { empresa = Empresa, revenda = Revenda, caixa = Caixa, dataSaldo = DataCaixa });
        }

        /// <summary>
        /// Lists the caixa's titles of type 'CX' whose DTA_CONTABIL and CAIXA match the balance row
        /// for the given date, ordered by title and duplicata.
        /// </summary>
        public List<MovimentoCaixaResponse>MovimentacaoCaixa(int empresa, int revenda, int caixa, DateTime dataCaixa, string revendaOrigem = null)
        {
            // The company pair is passed as text to CNPUtils.MontaSqlComposta. By default it is
            // "empresa.revenda", so empresa 1 and revenda 2 give "1.2"; a revendaOrigem value
            // replaces it.
            var revendaCondicao = empresa + "." + revenda;
            if(revendaOrigem != null)
            {
                revendaCondicao = revendaOrigem;
            }

            string sql = "select FT.TITULO, " +
                         "                                FT.DUPLICATA, " +
                         "                                FT.CLIENTE, " +
                         "                                FT.DTA_EMISSAO, " +
                         "                                FT.PAGAR_RECEBER, " +
                         "                                FT.VAL_TITULO, " +
                         "                                FT.HISTORICO, " +
                         "                                FSC.DTA_SALDO, " +
                         "                                FSC.VAL_SALDO, " +
                         "                                FSC.DIA_ENCERRADO, " +
                         "                                FSC.CAIXA " +
                         "                           from FIN_SALDO_CAIXA FSC " +
                         "                                LEFT JOIN FIN_TITULO FT ON (" + CNPUtils.MontaSqlComposta(new string[] { "FT.EMPRESA", "FT.REVENDA" }, revendaCondicao) + " " +
                         "                                                       AND FT.DTA_CONTABIL = FSC.DTA_SALDO " +
                         "                                                       AND FT.CAIXA        = FSC.CAIXA) " +
                         "                          where FSC.EMPRESA = :empresa " +
                         "                            and FSC.REVENDA = :revenda " +
                         "                            and FSC.CAIXA = :caixa " +
                         "                            and FSC.DTA_SALDO = :dataSaldo " +
                         "                            and FT.TIPO = 'CX'";

            // With revendaOrigem set, it keeps only titles whose operation has a
            // FAT_MOVIMENTO_CAPA row from that origin.
            if (revendaOrigem != null)
            {
                sql += "  and exists (select FM.OPERACAO" +
                       "                                          from FAT_MOVIMENTO_CAPA FM" +
                       "                                         where FM.OPERACAO = FT.OPERACAO" +
                       "                                           and (" + CNPUtils.MontaSqlComposta(new string[] { "FM.EMPRESA_ORIGEM", "FM.REVENDA_ORIGEM" }, revendaOrigem) + "))" ;
            }

            sql += "  order  by FT.TITULO, FT.DUPLICATA";

            return this.DbContext.ObterLista<MovimentoCaixaResponse>(sql, new { empresa, revenda , caixa, dataSaldo = dataCaixa});
        }

        /// <summary>
        /// Starts from the stored VAL_SALDO and subtracts titles marked 'P'; any other value adds.
        /// For example, 100 with P 30 and R 50 gives 120.
        /// </summary>
        public double SaldoDoDia(int Empresa, int Revenda, int Caixa, DateTime DataCaixa, string RevendaOrigem = null)
        {
            double SaldoDia = BuscaSaldoCaixa(Empresa, Revenda, Caixa, DataCaixa).ValSaldo;

            List<MovimentoCaixaResponse> Movimento = MovimentacaoCaixa(Empresa, Revenda, Caixa, DataCaixa, RevendaOrigem);

            foreach (var item in Movimento)
            {
                if (item.PagarReceber == 'P')
                {
                    SaldoDia = SaldoDia - item.ValTitulo;
                }
                else
                {
                    SaldoDia = SaldoDia + item.ValTitulo;
                }
            }

            return SaldoDia;
        }

        /// <summary>
        /// Order matters: the closing date is marked 'S' before the new 'N' row is inserted for
        /// DataAbertura with the carried balance. Any failure is rethrown as ArgumentException with
        /// the database message appended.
        /// </summary>
        private void AtualizaSaldoCaixa(int Empresa, int Revenda, int Caixa, DateTime DataCaixa, DateTime DataAbertura, double SaldoCaixa)
        {
            try
            {
                string Sql = "update FIN_SALDO_CAIXA" +
                             "   set DIA_ENCERRADO = 'S'" +
                             " where EMPRESA = :empresa" +
                             "   and REVENDA = :revenda" +
                             "   and CAIXA   = :caixa" +
                             "   and DTA_SALDO = :dataCaixa";

                this.DbContext.Execute(Sql, new { empresa = Empresa, revenda = Revenda, caixa = Caixa, dataCaixa = DataCaixa });

                string Sql2 = "insert into FIN_SALDO_CAIXA (EMPRESA, REVENDA, CAIXA, DTA_SALDO, VAL_SALDO, DIA_ENCERRADO)" +
                              "                values (:empresa, :revenda, :caixa, :dataCaixa, :valSaldo, 'N')";


                this.DbContext.Execute(Sql2, new { empresa = Empresa, revenda = Revenda, caixa = Caixa, dataCaixa = DataAbertura, valSaldo = SaldoCaixa});

            }
            catch (Exception ex)
            {
                throw new ArgumentException($"Não foi possível fazer abertura do caixa\n  Motivo : {ex.Message}");
            }
        }

        /// <summary>
        /// Computes the closing balance without an origin filter and hands it to
        /// AtualizaSaldoCaixa. Errors are wrapped again, so an opening failure reaches the caller
        /// nested inside the closing message.
        /// </summary>
        public void FechamentoCaixaDia(int Empresa, int Revenda, int Caixa, DateTime DataFechamento, DateTime DataAbertura)
        {
            try
            {
                double SaldoDia = SaldoDoDia(Empresa, Revenda, Caixa, DataFechamento);
                AtualizaSaldoCaixa(Empresa, Revenda, Caixa, DataFechamento, DataAbertura, SaldoDia);
            }
            catch (Exception ex)
            {
                throw new ArgumentException($"Não foi possível fazer fechamento do caixa\n  Motivo : {ex.Message}");
            }
        }

    }
}
