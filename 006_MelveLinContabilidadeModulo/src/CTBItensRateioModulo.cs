/*
 * Stores the cost-centre lines of an allocation table in CTB_RATEIO_DETALHE and builds the pick
 * lists used to fill them in. VerificaPercentual checks that the shares of the lines add up to
 * exactly 100. Insert and update open a transaction through DbContext and run the private insert
 * and delete helpers inside it, committing at the end or rolling back and rethrowing. An update
 * first clears every allocation table named in the list and then inserts the lines again.
 * SelRegistroCTBItensRateioModulo turns its Empresa and Revenda values into the SQL of a branch
 * list and a cost-centre list.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Contabilidade.Modulo
{
    /// <summary>
    /// Cost-centre lines of an allocation table (CTB_RATEIO_DETALHE): the share of each cost centre,
    /// read by CTBRateioModulo.GetRateioSubTabela.
    /// </summary>
    public class CTBItensRateioModulo : BaseModulo
    {
        /// <summary>
        /// "Ok" when the shares of the lines add up to 100%; otherwise the warning to show.
        /// </summary>
        public string VerificaPercentual(List<CTBRateioSubTelaModel> listaRateioDetalhe)
        {
            // An empty list sums to 0 and so gets the warning.
            decimal total = listaRateioDetalhe.Sum(item => item.Percentual);

            // The comparison is exact, so three lines of 33.33 (sum 99.99) get the warning with
            // "Soma atual: 99.99%".
            if (total != 100)
            {
                return $"A soma dos percentuais do rateio deve ser 100%. Soma atual: {total}%.";
            }

            return "Ok";
        }

        public void InsertItensRateio(List<CTBRateioSubTelaModel> listaRateioDetalhe)
        {
            // The transaction is opened and owned by this method, and the finally block disposes
            // of it whether or not the commit ran.
            var transaction = (DbTransaction)DbContext.IniciaTransacao();
            try
            {
                // All lines go in under one transaction, so a failing insert leaves none of the
                // lines stored.
                InsereItens(listaRateioDetalhe, transaction);
                transaction.Commit();
            }
            catch (Exception)
            {
                // The rollback must come before the rethrow so nothing inserted so far stays; a
                // bare throw keeps the original exception and stack.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                transaction.Dispose();
            }
        }

        /// <summary>
        /// The lines sent replace all the lines of their allocation table.
        /// </summary>
        public void UpdateItensRateio(List<CTBRateioSubTelaModel> listaRateioDetalhe)
        {
            var transaction = (DbTransaction)DbContext.IniciaTransacao();
            try
            {
                // Distinct on the anonymous type compares by value, so three lines of the same
                // table cause one delete, while lines of two tables clear both tables.
                foreach (var rateio in listaRateioDetalhe.Select(item => new { item.Empresa, item.Revenda, item.Rateio }).Distinct())
                {
                    // The deletes run before the inserts so the old lines are gone when the new
                    // set goes in; an empty list deletes and inserts nothing.
                    ExcluiItens(rateio.Empresa, rateio.Revenda, rateio.Rateio, transaction);
                }

                InsereItens(listaRateioDetalhe, transaction);
                transaction.Commit();
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                transaction.Dispose();
            }
        }

        public void DeleteItensRateio(int empresa, int revenda, int rateio)
        {
            // Null is passed as the transaction, so this delete is never grouped with the insert
            // or update transactions above.
            ExcluiItens(empresa, revenda, rateio, null);
        }

        private void InsereItens(List<CTBRateioSubTelaModel> listaRateioDetalhe, DbTransaction transaction)
        {
            // The placeholder names match the property names of CTBRateioSubTelaModel, from which
            // each line's values are taken.
            const string insert = @"INSERT INTO CTB_RATEIO_DETALHE (EMPRESA, REVENDA, RATEIO, REVENDA_CENTRO_CUSTO, CENTRO_CUSTO, PERCENTUAL)
                                    VALUES (:Empresa, :Revenda, :Rateio, :RevendaCentroCusto, :CentroCusto, :Percentual)";

            foreach (var item in listaRateioDetalhe)
            {
                // One INSERT is run per line, in list order, all on the caller's transaction.
                DbContext.Execute(insert, item, transaction);
            }
        }

        private void ExcluiItens(int empresa, int revenda, int rateio, DbTransaction transaction)
        {
            const string delete = @"DELETE FROM CTB_RATEIO_DETALHE
                                     WHERE EMPRESA = :empresa
                                       AND REVENDA = :revenda
                                       AND RATEIO = :rateio";

            DbContext.Execute(delete, new { empresa, revenda, rateio }, transaction);
        }
    }

    /// <summary>
    /// Filter of the pick lists of the allocation lines: the branches of the company and the cost
    /// centres of a branch.
    /// </summary>
    public class SelRegistroCTBItensRateioModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Filters both lists by company.
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Used only by the cost-centre list, to limit it to one branch.
        /// </summary>
        public int Revenda { get; set; }

        public static SelRegistro SelRegistroItensRateioRevenda(SelRegistroCTBItensRateioModulo pFiltro)
        {
            var selRegistro = new SelRegistro();

            selRegistro.fCampoChave = "Revenda";
            selRegistro.fCampoDescricao = "Nome";
            // The key is not a string type, which suits the numeric REVENDA column.
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new[] { "Revenda", "Nome" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            // Keeps the entries already chosen in the filter marked in the new list.
            selRegistro.fSelecionados = pFiltro.Selecionados;
            // Empresa is an int, so it goes into the text as a plain number.
            selRegistro.fCommandText = $"select REVENDA, NOME_FANTASIA from GER_REVENDA where EMPRESA = {pFiltro.Empresa} order by REVENDA";
            return selRegistro;
        }

        public static SelRegistro SelRegistroItensRateioCentroCusto(SelRegistroCTBItensRateioModulo pFiltro)
        {
            var selRegistro = new SelRegistro();

            selRegistro.fCampoChave = "Codigo";
            selRegistro.fCampoDescricao = "Descricao";
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new[] { "Codigo", "Descricao" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            // The aliases Codigo and Descricao match fCampoChave, fCampoDescricao and Colunas set
            // just above.
            selRegistro.fCommandText = $"select CENTRO_CUSTO Codigo, DES_CENTRO_CUSTO Descricao from CTB_CENTRO_CUSTO where EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda} order by CENTRO_CUSTO";
            return selRegistro;
        }
    }
}
