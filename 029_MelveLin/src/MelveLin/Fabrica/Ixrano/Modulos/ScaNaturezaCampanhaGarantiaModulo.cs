/*
 * Reads and writes rows of SCA_NATUREZA_CAMPANHA_GARANTIA, whose key is EMPRESA, REVENDA and
 * NATUREZA, through the DbContext inherited from BaseModulo. There are two list queries, one over
 * the whole table and one filtered by EMPRESA and REVENDA. Single-row read, insert, update and
 * delete complete the set, and each method passes the caller's optional transaction straight to
 * the context. Write methods translate the affected row count into a Portuguese message. Update
 * and delete rewrap any exception as BeltaroException with code 412, while reads and insert let it
 * propagate.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaNaturezaCampanhaGarantiaModulo : BaseModulo
    {
        public ScaNaturezaCampanhaGarantiaModulo() : this(null)
        {

        }

        public ScaNaturezaCampanhaGarantiaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns the whole table with no filter; the empty anonymous object supplies no
        /// parameters because the query has none.
        /// </summary>
        public List<ScaNaturezaCampanhaGarantiaModel> ObterListaScaNaturezaCampanhaGarantia(IDbTransaction transaction = null)
        {
            var query =
				@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NATUREZA Natureza,
						DESCRICAO Descricao,
						TIPO Tipo,
						ATIVO Ativo,
						AUTORIZACAO Autorizacao
					FROM SCA_NATUREZA_CAMPANHA_GARANTIA "; 

            return DbContext.ObterLista<ScaNaturezaCampanhaGarantiaModel>(query, new { }, transaction);
        }
		
		/// <summary>
		/// Overload restricted to one EMPRESA/REVENDA pair; the anonymous object's lowercase
		/// property names match the :empresa and :revenda placeholders.
		/// </summary>
		public List<ScaNaturezaCampanhaGarantiaModel> ObterListaScaNaturezaCampanhaGarantia(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var query =
				@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NATUREZA Natureza,
						DESCRICAO Descricao,
						TIPO Tipo,
						ATIVO Ativo,
						AUTORIZACAO Autorizacao
					FROM SCA_NATUREZA_CAMPANHA_GARANTIA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda "; 

            return DbContext.ObterLista<ScaNaturezaCampanhaGarantiaModel>(query, new { empresa, revenda }, transaction);
        }
		
		
        /// <summary>
        /// Looks up one row by the three-column key, taking the parameter values from the
        /// identifier's Empresa, Revenda and Natureza properties.
        /// </summary>
        public ScaNaturezaCampanhaGarantiaModel ObterRegistroScaNaturezaCampanhaGarantia(ScaNaturezaCampanhaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query =
                @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NATUREZA Natureza,
						DESCRICAO Descricao,
						TIPO Tipo,
						ATIVO Ativo,
						AUTORIZACAO Autorizacao
					FROM SCA_NATUREZA_CAMPANHA_GARANTIA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NATUREZA = :Natureza";

            return DbContext.Obter<ScaNaturezaCampanhaGarantiaModel>(query, identificadorRegistro, transaction);
        }

        public string CriaRegistroScaNaturezaCampanhaGarantia(ScaNaturezaCampanhaGarantiaModel registro, IDbTransaction transaction = null)
        {
            var query =
                @"INSERT INTO SCA_NATUREZA_CAMPANHA_GARANTIA (
					EMPRESA,
					REVENDA,
					NATUREZA,
					DESCRICAO,
					TIPO,
					ATIVO,
					AUTORIZACAO)
					VALUES (
					:Empresa,
					:Revenda,
					:Natureza,
					:Descricao,
					:Tipo,
					:Ativo,
					:Autorizacao)";

            // Zero affected rows is reported through the failure message, not an exception, while
            // database errors surface from Execute uncaught.
            var resultado = DbContext.Execute(query, registro, transaction);
            if (resultado > 0) return "Registro gravado com sucesso";
            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroScaNaturezaCampanhaGarantia(ScaNaturezaCampanhaGarantiaModel registro, ScaNaturezaCampanhaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // All three key columns are in the SET list, so an update can re-key the row, while
            // the Original* placeholders pin the WHERE clause to the row as it was before.
            var query =
                @"UPDATE SCA_NATUREZA_CAMPANHA_GARANTIA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NATUREZA = :Natureza,
						DESCRICAO = :Descricao,
						TIPO = :Tipo,
						ATIVO = :Ativo,
						AUTORIZACAO = :Autorizacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NATUREZA = :OriginalNatureza";

            try
            {
                // One update model supplies both the new column values and the Original* key
                // values expected by the statement.
                var resultado = DbContext.Execute(query, new ScaNaturezaCampanhaGarantiaUpdateModel(registro, identificadorRegistro), transaction);
                if (resultado > 0) return "Registro atualizado com sucesso";
                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception e)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_NATUREZA_CAMPANHA_GARANTIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        public string ExcluiRegistroScaNaturezaCampanhaGarantia(int Empresa, int Revenda, int Natureza, IDbTransaction transaction = null)
        {
            var query =
                @"DELETE FROM SCA_NATUREZA_CAMPANHA_GARANTIA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NATUREZA = :Natureza";

            try
            {
                // Only the key properties are set on this throwaway model, since the DELETE
                // references only those three placeholders.
                int resultado = DbContext.Execute(query, new ScaNaturezaCampanhaGarantiaModel() { Empresa = Empresa, Revenda = Revenda, Natureza = Natureza }, transaction);
                // Deleting one matching row returns "1 registro(s) excluído(s) com sucesso", and
                // no match falls through to the 'Nenhum' message.
                if (resultado > 0) return resultado.ToString() + " registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception e)
            {
                throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_NATUREZA_CAMPANHA_GARANTIA'." + e.ToString(), null, 412);
            }
        }
    }
}
