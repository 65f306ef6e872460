/*
 * Reads and writes the numbered text lines of a service order in RENNOTIA_SG_TEXTO, keyed by
 * Empresa, Revenda, NroOs and Sequencia, through the inherited DbContext. Every method takes an
 * optional transaction and passes it on, so callers can group several calls together. Creation
 * picks the sequence itself: CriaRegistroRennotiaSgTexto asks UltimoRegistroSgTexto for the
 * order's highest sequence and adds one. Write methods return Portuguese message strings, and
 * validation or database failures surface as BeltaroException with status 412.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
	public class RennotiaSgTextoModulo : BaseModulo
	{
		public RennotiaSgTextoModulo() : this(null)
		{ }

		public RennotiaSgTextoModulo(IMelveLinDbContext dbContext)
			: base(dbContext)
		{ }
        
        /// <summary>
        /// Returns all text lines of one order sorted by SEQUENCIA; the anonymous object's property
        /// names match the :empresa, :revenda and :nroOs placeholders.
        /// </summary>
        public List<RennotiaSgTextoModel> ObterListaRennotiaSgTexto( int empresa, int revenda, int nroOs, IDbTransaction transaction = null )
        {
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						SEQUENCIA Sequencia,
						TEXTO Texto
					FROM RENNOTIA_SG_TEXTO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs
                    ORDER BY SEQUENCIA";

             return DbContext.ObterLista<RennotiaSgTextoModel>( sql, new { empresa, revenda, nroOs}, transaction );
        }
        
        /// <summary>
        /// Looks up one line by its full four-part key, binding the base model's Empresa, Revenda,
        /// NroOs and Sequencia properties directly.
        /// </summary>
        public RennotiaSgTextoModel ObterRegistroRennotiaSgTexto( RennotiaSgTextoBaseModel identificadorRegistro, IDbTransaction transaction = null )
        {
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						SEQUENCIA Sequencia,
						TEXTO Texto
					FROM RENNOTIA_SG_TEXTO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND SEQUENCIA = :Sequencia";

			return DbContext.Obter<RennotiaSgTextoModel>( sql, identificadorRegistro, transaction );
        }

		public string CriaRegistroRennotiaSgTexto( RennotiaSgTextoModel registro, IDbTransaction transaction = null )
		{
            // A null Texto is rejected before any database work, while an empty string still
            // passes.
            if(registro.Texto == null) throw new BeltaroException("O campo Texto deve ser preenchido.", statusCode: 412);

			// Overwrites any Sequencia the caller set: if the order's highest is 3 the new line
			// gets 4, and an order with no lines starts at 1.
			registro.Sequencia = UltimoRegistroSgTexto(registro.Empresa, registro.Revenda, registro.NroOs, transaction) + 1;

			string sql = @"INSERT INTO RENNOTIA_SG_TEXTO (
					EMPRESA,
					REVENDA,
					NRO_OS,
					SEQUENCIA,
					TEXTO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:Sequencia,
					:Texto)";

			// Success is judged by the affected row count; the chosen Sequencia stays on registro
			// for the caller to read.
			if ( DbContext.Execute( sql, registro, transaction ) > 0 ) return "Registro gravado com sucesso";
			else return "Nenhum registro foi gravado";
		}
        
        private int UltimoRegistroSgTexto( int empresa, int revenda, int nroOs, IDbTransaction transaction = null )
        {
            // COALESCE turns the NULL that MAX yields for an order without lines into 0, so
            // ExecuteScalar<int> gets a number.
            string sqlUltimoRegistro = @"SELECT COALESCE(MAX(MST.SEQUENCIA), 0) 
                                   FROM RENNOTIA_SG_TEXTO MST  
                                  WHERE MST.EMPRESA = :empresa 
                                    AND MST.REVENDA = :revenda 
                                    AND MST.NRO_OS = :nroOs";


            return DbContext.ExecuteScalar<int>( sqlUltimoRegistro, new { empresa, revenda, nroOs }, transaction);
        }

		public string AlteraRegistroRennotiaSgTexto( RennotiaSgTextoModel registro, RennotiaSgTextoBaseModel identificadorRegistro, IDbTransaction transaction = null )
		{
            if(registro.Texto == null) throw new BeltaroException("O campo Texto deve ser preenchido.", statusCode: 412);

			// The SET clause can change every key column, so a line may move to another order or
			// sequence, while the WHERE clause finds it by the Original* values.
			string sql = @"UPDATE RENNOTIA_SG_TEXTO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						SEQUENCIA = :Sequencia,
						TEXTO = :Texto
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND SEQUENCIA = :OriginalSequencia";

            try
            {
				// The update model built from both arguments supplies the new values and the
				// Original* key parameters bound above.
				if ( DbContext.Execute( sql, new RennotiaSgTextoUpdateModel( registro, identificadorRegistro ), transaction ) > 0 ) return "Registro atualizado com sucesso";
				else return "Nenhum registro foi atualizado";
            }
            catch(System.Exception ex)
            {
                // Any database error is rewrapped with status 412, with its full text appended to
                // the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_SG_TEXTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada."+ex.ToString(), "", 412);
            }
		}

		public string ExcluiRegistroRennotiaSgTexto(int Empresa, int Revenda, int NroOs, int Sequencia, IDbTransaction transaction = null)
		{
			string sql = "DELETE FROM RENNOTIA_SG_TEXTO WHERE EMPRESA = :Empresa " +
					"AND REVENDA = :Revenda " +
					"AND NRO_OS = :NroOs " +
					"AND SEQUENCIA = :Sequencia";
            try
            {
                // Only the key properties are set on the parameter model; Texto stays unset
                // because the DELETE binds none of it.
                int regRetorno = DbContext.Execute(sql, new RennotiaSgTextoModel { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs, Sequencia = Sequencia }, transaction);
                if ( regRetorno > 0 )
				    return $"{regRetorno.ToString()} registro(s) excluído(s) com sucesso";
			    else
				    return "Nenhum registro foi excluído.";

            }
            catch(System.Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_SG_TEXTO'."+ex.ToString(), statusCode: 412);
            }
		}
	}
}
