/*
 * Reads and maintains rows of GMC_GSA_INFORMATIVO, keyed by the company number EMPRESA and the
 * string INFORMATIVO, through the DbContext inherited from BaseModulo. SQL parameters are bound by
 * name to properties of the object passed, so the ':' names must match model properties exactly.
 * Creation, and any update that moves a row to a new key, go through ValidaRegistro, which uses
 * the single-row lookup to reject a key already present. Write methods return a message on success
 * and throw BeltaroException when nothing is affected.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;

namespace MelveLin.Fabrica.GM.Modulo
{
    /// <summary>
    /// Módulo para a tabela 'GMC_GSA_INFORMATIVO'
    /// </summary>
    public class ManutencaoInformativosGsaModulo : BaseModulo
    {
		public ManutencaoInformativosGsaModulo() : this(null)
		{
		}

		public ManutencaoInformativosGsaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

        /// <summary>
        /// Obter lista de registros de 'GMC_GSA_INFORMATIVO'
        /// </summary>
        public List<GmcGsaInformativoModel> ObterListaGmcGsaInformativo(int empresa, IDbTransaction transaction = null)
        {
            List<GmcGsaInformativoModel> lRetorno = new List<GmcGsaInformativoModel>();

            string sql = @"SELECT 
						EMPRESA Empresa,
						INFORMATIVO Informativo,
						TIPO Tipo,
						CODIGO_GSA CodigoGsa,
						MAODEOBRA Maodeobra
					FROM GMC_GSA_INFORMATIVO
						 WHERE EMPRESA = :empresa ";
                    
            // Only :empresa filters the query, so the whole company's list is returned in whatever
            // order the database yields.
            lRetorno = DbContext.ObterLista<GmcGsaInformativoModel>(sql, new { empresa = empresa }, transaction);

            return lRetorno;
        }

        /// <summary>
        /// Obter objeto de 'GMC_GSA_INFORMATIVO' a partir da PK
        /// </summary>
		public GmcGsaInformativoModel ObterRegistroGmcGsaInformativo(GmcGsaInformativoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            GmcGsaInformativoModel lRetorno = null;

            string sql = @"SELECT 
						EMPRESA Empresa,
						INFORMATIVO Informativo,
						TIPO Tipo,
						CODIGO_GSA CodigoGsa,
						MAODEOBRA Maodeobra
					FROM GMC_GSA_INFORMATIVO 
					WHERE 
						EMPRESA = :Empresa
					AND INFORMATIVO = :Informativo";

            // Matching needs both :Empresa and :Informativo from the key object; a non-null result
            // is what ValidaRegistro reads as a duplicate.
            lRetorno = DbContext.Obter<GmcGsaInformativoModel>(sql, identificadorRegistro, transaction);

			return lRetorno;
        }

        /// <summary>
        /// Persistir um registro novo em GMC_GSA_INFORMATIVO
        /// </summary>
		public string CriaRegistroGmcGsaInformativo(GmcGsaInformativoModel registro, IDbTransaction transaction = null)
		{
			// Checked before the INSERT so a repeated key fails with a message naming the
			// informativo.
			ValidaRegistro(registro.Empresa, registro.Informativo);
			string sql = @"INSERT INTO GMC_GSA_INFORMATIVO (
					EMPRESA,
					INFORMATIVO,
					TIPO,
					CODIGO_GSA,
					MAODEOBRA)
					VALUES (
					:Empresa,
					:Informativo,
					:Tipo,
					:CodigoGsa,
					:Maodeobra)";

			int regsAfetados = DbContext.Execute(sql, registro, transaction);
			if (regsAfetados > 0)
				return $"Registro gravado com sucesso";
			
			throw new BeltaroException("Nenhum registro foi gravado");
		}

        /// <summary>
        /// Alterar um registro em GMC_GSA_INFORMATIVO
        /// </summary>
		public string AlteraRegistroGmcGsaInformativo(GmcGsaInformativoModel registro, GmcGsaInformativoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            // The key check is skipped when neither part changes, because the record would
            // otherwise collide with itself; the string part is compared with C# string equality,
            // which is ordinal and case-sensitive, so "a1" to "A1" counts as a change and triggers
            // validation.
            if(registro.Empresa != identificadorRegistro.Empresa || registro.Informativo != identificadorRegistro.Informativo)
            {
                ValidaRegistro(registro.Empresa, registro.Informativo);
            }

			string sql = @"UPDATE GMC_GSA_INFORMATIVO SET 
						EMPRESA = :Empresa,
						INFORMATIVO = :Informativo,
						TIPO = :Tipo,
						CODIGO_GSA = :CodigoGsa,
						MAODEOBRA = :Maodeobra
					WHERE
						EMPRESA = :OriginalEmpresa
					AND INFORMATIVO = :OriginalInformativo";

			try 
			{
				// The update model exposes both the new values and the original key read by
				// :OriginalEmpresa and :OriginalInformativo, so renaming a key updates the
				// existing row in place.
				int regsAfetados = DbContext.Execute(sql, new GmcGsaInformativoUpdateModel(registro, identificadorRegistro), transaction);
				if (regsAfetados > 0)
					return $"Registro atualizado com sucesso";
				
				throw new BeltaroException("Nenhum registro foi atualizado");
			}
			catch (System.Exception ex)
			{
				// This also catches the zero-rows exception above, so callers always receive the
				// wrapped form carrying the table name and inner exception text.
				throw new BeltaroException(ex, @"Erro ao atualizar registro na tabela 'GMC_GSA_INFORMATIVO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
			}
		}

        /// <summary>
        /// Excluír um registro em GMC_GSA_INFORMATIVO
        /// </summary>
		public string ExcluiRegistroGmcGsaInformativo(int empresa, string informativo, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM GMC_GSA_INFORMATIVO WHERE EMPRESA = :Empresa
					AND INFORMATIVO = :Informativo";

			try 
			{
				// A model instance is built just to carry :Empresa and :Informativo for the
				// DELETE.
				int regsAfetados = DbContext.Execute(sql, new GmcGsaInformativoModel(){Empresa = empresa, Informativo = informativo}, transaction);
				if (regsAfetados > 0)
					return $"{regsAfetados.ToString()} registro(s) excluído(s) com sucesso";
				
				throw new BeltaroException("Nenhum registro foi excluído.");
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException(ex, @"Erro ao excluir registro na tabela 'GMC_GSA_INFORMATIVO'." + ex.ToString(), ex.Message);
			}
		}

        /// <summary>
        /// Faz a validação de um registro para inclusão e alteração
        /// </summary>
        public void ValidaRegistro(int empresa, string informativo)
		{
            // The lookup runs with no transaction argument, taking the method's default.
            if (ObterRegistroGmcGsaInformativo(new GmcGsaInformativoBaseModel() { Empresa = empresa, Informativo = informativo }) != null)
			    throw new BeltaroException($"Já existe um registro com o Informativo {informativo} nessa empresa.");

    	}
    }
}
