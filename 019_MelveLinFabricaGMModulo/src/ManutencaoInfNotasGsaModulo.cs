/*
 * Reads and maintains rows of GMC_GSA_BASENOTELT, keyed by the pair EMPRESA and LTNOTE, through
 * the DbContext inherited from BaseModulo. Every statement binds its ':' parameters by name to
 * properties of the object passed, so property names must stay in step with the SQL text. Inserts
 * and key-changing updates first call ValidaRegistro, which looks the target key up through
 * ObterRegistro and throws BeltaroException when it is already taken. Write methods return a
 * message string on success and throw BeltaroException when no row is affected.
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
    /// Módulo para a tabela 'GMC_GSA_BASENOTELT'
    /// </summary>
    public class ManutencaoInfNotasGsaModulo : BaseModulo
    {
		public ManutencaoInfNotasGsaModulo() : this(null)
		{
		}

		public ManutencaoInfNotasGsaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

        /// <summary>
        /// Obter lista de registros de 'GMC_GSA_BASENOTELT'
        /// </summary>
        public List<GmcGsaBasenoteltModel> ObterLista(int empresa, IDbTransaction transaction = null)
        {
            List<GmcGsaBasenoteltModel> lRetorno = new List<GmcGsaBasenoteltModel>();

            string sql = @"SELECT 
						EMPRESA Empresa,
						LTNOTE Ltnote,
						TIPO Tipo,
						DESCRICAO Descricao,
						DTA_MODIFICACAO DtaModificacao
					FROM GMC_GSA_BASENOTELT
						 WHERE EMPRESA = :empresa ";
                    
            // The anonymous object supplies :empresa, so every row of that company comes back,
            // with no ORDER BY.
            lRetorno = DbContext.ObterLista<GmcGsaBasenoteltModel>(sql, new { empresa = empresa }, transaction);

            return lRetorno;
        }

        /// <summary>
        /// Obter objeto de 'GMC_GSA_BASENOTELT' a partir da PK
        /// </summary>
		public GmcGsaBasenoteltModel ObterRegistro(GmcGsaBasenoteltBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            GmcGsaBasenoteltModel lRetorno = null;

            string sql = @"SELECT 
						EMPRESA Empresa,
						LTNOTE Ltnote,
						TIPO Tipo,
						DESCRICAO Descricao,
						DTA_MODIFICACAO DtaModificacao
					FROM GMC_GSA_BASENOTELT 
					WHERE 
						EMPRESA = :Empresa
					AND LTNOTE = :Ltnote";

            // The key object supplies :Empresa and :Ltnote; ValidaRegistro treats any non-null
            // result from here as a key already in use.
            lRetorno = DbContext.Obter<GmcGsaBasenoteltModel>(sql, identificadorRegistro, transaction);

			return lRetorno;
        }

        /// <summary>
        /// Persistir um registro novo em GMC_GSA_BASENOTELT
        /// </summary>
		public string CriaRegistro(GmcGsaBasenoteltModel registro, IDbTransaction transaction = null)
		{
			// The key is checked before the INSERT runs, so a repeated EMPRESA/LTNOTE pair stops
			// here with a message naming the note.
			ValidaRegistro(registro.Empresa, registro.Ltnote);
			string sql = @"INSERT INTO GMC_GSA_BASENOTELT (
					EMPRESA,
					LTNOTE,
					TIPO,
					DESCRICAO,
					DTA_MODIFICACAO)
					VALUES (
					:Empresa,
					:Ltnote,
					:Tipo,
					:Descricao,
					:DtaModificacao)";

			int regsAfetados = DbContext.Execute(sql, registro, transaction);
			// A zero count is treated as failure and thrown, not returned as a message.
			if (regsAfetados > 0)
				return $"Registro gravado com sucesso";
			
			throw new BeltaroException("Nenhum registro foi gravado");
		}

        /// <summary>
        /// Alterar um registro em GMC_GSA_BASENOTELT
        /// </summary>
		public string AlteraRegistro(GmcGsaBasenoteltModel registro, GmcGsaBasenoteltBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            // Validation runs only when the key changes, since an unchanged key would find the row
            // being edited: original (1, 10) to new (1, 10) skips the check, while new (1, 11)
            // throws if (1, 11) already exists.
            if(registro.Empresa != identificadorRegistro.Empresa || registro.Ltnote != identificadorRegistro.Ltnote)
            {
                ValidaRegistro(registro.Empresa, registro.Ltnote);
            }

			string sql = @"UPDATE GMC_GSA_BASENOTELT SET 
						EMPRESA = :Empresa,
						LTNOTE = :Ltnote,
						TIPO = :Tipo,
						DESCRICAO = :Descricao,
						DTA_MODIFICACAO = :DtaModificacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND LTNOTE = :OriginalLtnote";

			try 
			{
				// The update model carries the new values plus the original key, which the SQL
				// reads as :OriginalEmpresa and :OriginalLtnote, letting the key columns
				// themselves be rewritten.
				int regsAfetados = DbContext.Execute(sql, new GmcGsaBasenoteltUpdateModel(registro, identificadorRegistro), transaction);
				if (regsAfetados > 0)
					return $"Registro atualizado com sucesso";
				
				throw new BeltaroException("Nenhum registro foi atualizado");
			}
			catch (System.Exception ex)
			{
				// Every failure, including the zero-rows BeltaroException thrown just above, lands
				// here and is rethrown wrapped with the table name and the inner exception's full
				// text.
				throw new BeltaroException(ex, @"Erro ao atualizar registro na tabela 'GMC_GSA_BASENOTELT'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
			}
		}

        /// <summary>
        /// Excluír um registro em GMC_GSA_BASENOTELT
        /// </summary>
		public string ExcluiRegistro(int empresa, int ltnote, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM GMC_GSA_BASENOTELT WHERE EMPRESA = :Empresa
					AND LTNOTE = :Ltnote";

			try 
			{
				// The model instance only carries :Empresa and :Ltnote; the success message
				// reports how many rows went.
				int regsAfetados = DbContext.Execute(sql, new GmcGsaBasenoteltModel(){Empresa = empresa, Ltnote = ltnote}, transaction);
				if (regsAfetados > 0)
					return $"{regsAfetados.ToString()} registro(s) excluído(s) com sucesso";
				
				throw new BeltaroException("Nenhum registro foi excluído.");
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException(ex, @"Erro ao excluir registro na tabela 'GMC_GSA_BASENOTELT'." + ex.ToString(), ex.Message);
			}
		}

        /// <summary>
        /// Faz a validação de um registro para inclusão e alteração
        /// </summary>
        public void ValidaRegistro(int empresa, int ltNote)
		{
            if (ObterRegistro(new GmcGsaBasenoteltModel() { Empresa = empresa, Ltnote = ltNote }) != null)
			    throw new BeltaroException($"Já existe um registro com a Nota {ltNote} nessa empresa.");

    	}
    }
}
