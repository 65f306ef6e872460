/*
 * Maintains the price tables kept per company in PEC_TABELA_PRECO: it lists them, reads one by
 * company and table number, inserts, updates, deletes, and builds a selection list. A new record
 * with no table number gets the next free number through BuscaBrirazoSequencia, read inside the
 * caller's transaction. Every query runs through the DbContext from BaseModulo and accepts an
 * optional transaction, so a caller can chain several calls into one unit of work. Update and
 * delete wrap database errors in a BeltaroException with code 412.
 */
namespace MelveLin.Pecas.Modulos
{
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.ExceptionManager;
    using System.Data;
    using System.Collections.Generic;
    using MelveLin.Utils.CNPComponentes;

    public class PecTabelaPrecoModulo : BaseModulo
    {
        public PecTabelaPrecoModulo() : this(null) { }

        public PecTabelaPrecoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Numbers tables per company as the current maximum plus one, and COALESCE turns an empty
        /// result into 1. For example, if the company has tables 1, 2 and 5, this returns 6.
        /// </summary>
        public int BuscaBrirazoSequencia(int empresa, IDbTransaction transaction = null)
        {
            var select = @"SELECT COALESCE(MAX(TABELA),0) +1 tabela 
                           FROM PEC_TABELA_PRECO 
                           WHERE EMPRESA = :empresa ";
            return DbContext.ExecuteScalar<int>(select, new { empresa }, transaction);
        }

        /// <summary>
        /// Sorted by TABELA, so callers receive the tables in numeric order.
        /// </summary>
        public List<PecTabelaPrecoModel> ObterListaPecTabelaPreco(int empresa, IDbTransaction transaction = null)
        {
            string select = @"SELECT 
						EMPRESA Empresa,
						TABELA Tabela,
						DESCRICAO Descricao
					FROM PEC_TABELA_PRECO
						 WHERE EMPRESA = :empresa 
                   order by TABELA";

            return DbContext.ObterLista<PecTabelaPrecoModel>(select, new { empresa }, transaction);
        }

        /// <summary>
        /// Only Empresa and Tabela of the identifier are bound, to :Empresa and :Tabela.
        /// </summary>
        public PecTabelaPrecoModel ObterRegistroPecTabelaPreco(PecTabelaPrecoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string select = @"SELECT 
						EMPRESA Empresa,
						TABELA Tabela,
						DESCRICAO Descricao
					FROM PEC_TABELA_PRECO 
					WHERE 
						EMPRESA = :Empresa
					AND TABELA = :Tabela";

            return DbContext.Obter<PecTabelaPrecoModel>(select, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Mutates the caller's model. When Tabela is zero or negative, the generated number is
        /// written back into registro before the insert, so the caller can read it afterwards.
        /// </summary>
        public string CriaRegistroPecTabelaPreco(PecTabelaPrecoModel registro, IDbTransaction transaction = null)
        {
            if (registro.Tabela <= 0) 
            {
                // Passing the same transaction means the maximum is read within the caller's unit
                // of work, which includes rows it has already inserted there.
                registro.Tabela = this.BuscaBrirazoSequencia(registro.Empresa, transaction);
            }

            string insert = @"INSERT INTO PEC_TABELA_PRECO (
					EMPRESA,
					TABELA,
					DESCRICAO)
					VALUES (
					:Empresa,
					:Tabela,
					:Descricao)";

            // Success is judged only by the affected-row count; the method reports the outcome as
            // a message instead of throwing.
            if (DbContext.Execute(insert, registro, transaction) > 0) return "Registro gravado com sucesso";
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Can change the key itself. The WHERE clause locates the row by the original key, while
        /// SET writes the new Empresa and Tabela from registro.
        /// </summary>
        public string AlteraRegistroPecTabelaPreco(PecTabelaPrecoModel registro, PecTabelaPrecoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string update = @"UPDATE PEC_TABELA_PRECO SET 
						EMPRESA = :Empresa,
						TABELA = :Tabela,
						DESCRICAO = :Descricao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND TABELA = :OriginalTabela";

            try
            {
                // PecTabelaPrecoUpdateModel has to expose both the new values and the original key
                // under the names the statement binds: OriginalEmpresa and OriginalTabela.
                if (DbContext.Execute(update, new PecTabelaPrecoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception e)
            {
                // Any database error becomes a BeltaroException with code 412, and the message
                // carries the full text of the inner exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_TABELA_PRECO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        public string ExcluiRegistroPecTabelaPreco(PecTabelaPrecoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string delete = @"DELETE FROM PEC_TABELA_PRECO WHERE EMPRESA = :Empresa AND TABELA = :Tabela";

            try
            {
                int linhasAfetadas = DbContext.Execute(delete, identificadorRegistro, transaction);

                if (linhasAfetadas > 0)
                    return $"{linhasAfetadas} registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception e)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'PEC_TABELA_PRECO'." + e.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Builds a single-choice SelRegistro over the company's price tables, keyed by the numeric
        /// Tabela column. It calls execute() before returning, so the caller receives a component
        /// that has already run its query.
        /// </summary>
        public static SelRegistro SelRegistroPecTabelaPreco(int Empresa)
        {
            var selreg = new SelRegistro();
            selreg.fChaveTipoString = false;
            selreg.fSeparadorCampo = ".";
            selreg.fSeparadorRegistro = ",";
            selreg.fMultiplaEscolha = false;
            selreg.fCampoChave = "Tabela";
            selreg.fCampoDescricao = "Descrição";
            selreg.Colunas = new string[2] { "Tabela", "Descrição" };

            // Empresa is an int, so the interpolated text is always a numeric literal.
            selreg.fCommandText = $" SELECT TABELA, DESCRICAO FROM PEC_TABELA_PRECO  where empresa = {Empresa} ";

            selreg.fIndice = 0;
            selreg.execute();

            return selreg;
        }
    }
}
