/*
 * Reads and writes the defect lines of a service order in table RENNOTIA_SG_DEFEITO, each row
 * keyed by EMPRESA, REVENDA, NRO_OS and LINHA. Reads return either all lines of one order in LINHA
 * order or a single line matched on the full key. Inserts take the next line number from the
 * current highest one for the same order, and deletes are only allowed on that highest line. Every
 * method passes its optional transaction to the context, so callers can group several calls into
 * one unit.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaSgDefeitoModulo : BaseModulo
    {
		/// <summary>
		/// Gives the base no database context; the other constructor supplies the context the
		/// queries run against.
		/// </summary>
		public RennotiaSgDefeitoModulo() : base(null) {}

        public RennotiaSgDefeitoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		
		/// <summary>
		/// Obtém estrutura na tabela 'RENNOTIA_SG_DEFEITO'
		/// </summary>
		/// <param name="empresa">Filtro da empresa </param>
		/// <param name="revenda">Filtro da revenda </param>
		/// <param name="nroOs">Filtro da os </param>
		public List<RennotiaSgDefeitoModel> ObterListaRennotiaSgDefeito(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
		{
			// The column aliases match the model's property names so each row maps onto
			// RennotiaSgDefeitoModel.
			var Sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						DEFEITO Defeito,
						TIPO_REPARO TipoReparo,
						MSG_PRE_DEF MsgPreDef,
						DESCRICAO_DEFEITO DescricaoDefeito
					FROM RENNOTIA_SG_DEFEITO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs
                    ORDER BY LINHA";
			return DbContext.ObterLista<RennotiaSgDefeitoModel>(Sql, new { empresa, revenda, nroOs }, transaction);

		}

		/// <summary>
		/// Obtém estrutura na tabela 'RENNOTIA_SG_DEFEITO'
		/// </summary>
		/// <param name="identificadorRegistro">Modelo para o filtro de registro</param>
		public RennotiaSgDefeitoModel ObterRegistroRennotiaSgDefeito(RennotiaSgDefeitoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The named parameters are read from identificadorRegistro, so it must carry all four
			// key values.
			var Sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						DEFEITO Defeito,
						TIPO_REPARO TipoReparo,
						MSG_PRE_DEF MsgPreDef,
						DESCRICAO_DEFEITO DescricaoDefeito
					FROM RENNOTIA_SG_DEFEITO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha";
			return DbContext.Obter<RennotiaSgDefeitoModel>(Sql, identificadorRegistro, transaction);
		}

		/// <summary>
		///	Cria um registro na tabela 'RENNOTIA_SG_DEFEITO'
		/// </summary>
		/// <param name="registro">Modelo para o registro a ser inserido</param>
		public string CriaRegistroRennotiaSgDefeito(RennotiaSgDefeitoModel registro, IDbTransaction transaction = null)
		{
            registro.Linha = UltimoRegistroSgDefeito(registro.Empresa, registro.Revenda, registro.NroOs, transaction);
			registro.Linha++;

			var Sql = $@"INSERT INTO RENNOTIA_SG_DEFEITO (
					EMPRESA,
					REVENDA,
					NRO_OS,
					LINHA,
					DEFEITO,
					TIPO_REPARO,
					MSG_PRE_DEF,
					DESCRICAO_DEFEITO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:Linha,
					:Defeito,
					:TipoReparo,
					:MsgPreDef,
					:DescricaoDefeito)";

			// Reports the outcome as a message string rather than a count.
			return DbContext.Execute(Sql, registro, transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
		}

		private int UltimoRegistroSgDefeito(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
		{
            // COALESCE turns the NULL that MAX returns for an order with no lines into 0.
            var Sql = $@"SELECT COALESCE(MAX(MSD.LINHA), 0)
						 	   FROM RENNOTIA_SG_DEFEITO MSD
							  WHERE MSD.EMPRESA = :empresa 
								AND MSD.REVENDA = :revenda 
								AND MSD.NRO_OS = :nroOs";
			return DbContext.ExecuteScalar<int>(Sql, new { empresa, revenda, nroOs }, transaction);
		}

		/// <summary>
		/// Altera um registro na tabela 'RENNOTIA_SG_DEFEITO'
		/// </summary>
		///<param name="registro">Modelo do registro a ser alterado</param>
		///<param name="identificadorRegistro">Modelo referente a chave primária</param>
		public string AlteraRegistroRennotiaSgDefeito(RennotiaSgDefeitoModel registro, RennotiaSgDefeitoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The SET list can change key columns too, so the WHERE clause matches on separate
			// Original-prefixed parameters holding the key before the change.
			var Sql = $@"UPDATE RENNOTIA_SG_DEFEITO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						LINHA = :Linha,
						DEFEITO = :Defeito,
						TIPO_REPARO = :TipoReparo,
						MSG_PRE_DEF = :MsgPreDef,
						DESCRICAO_DEFEITO = :DescricaoDefeito
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND LINHA = :OriginalLinha";

			try
			{
					// Combines the new values and the original key into one parameter object,
					// because the statement needs both sets of names at once.
					var modelo = new RennotiaSgDefeitoUpdateModel(registro,identificadorRegistro);
					return DbContext.Execute(Sql, modelo, transaction) > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
			}
			catch(Exception ex)
			{
				// Rethrows as BeltaroException with status 412, appending the full text of the
				// underlying exception to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_SG_DEFEITO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
			}
		}

		/// <summary>
		/// Exclui um registro na tabela 'RENNOTIA_SG_DEFEITO'
		/// </summary>
		/// <param name="Empresa">Empresa do registro a ser excluído</param>
		/// <param name="Revenda">Revenda do registro a ser excluído</param>
		/// <param name="NroOs">NroOs do registro a ser excluído</param>
		/// <param name="Linha">Linha do registro a ser excluído</param>
		public string ExcluiRegistroRennotiaSgDefeito(int Empresa, int Revenda, int NroOs, int Linha, IDbTransaction transaction = null)
		{
			if (UltimoRegistroSgDefeito(Empresa, Revenda, NroOs, transaction) != Linha)
			{
				throw new BeltaroException("As linhas devem ser excluídas a partir da última linha cadastrada.", null, 412);

			}

			var Sql = $@"DELETE FROM RENNOTIA_SG_DEFEITO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha";

			try
			{
				// Only the four key fields are set, as the DELETE statement uses no other
				// parameter.
				var modelo = new RennotiaSgDefeitoModel()
				{
					Empresa = Empresa,
					Revenda = Revenda,
					NroOs = NroOs,
					Linha = Linha
				};

                var retorno = DbContext.Execute(Sql, modelo, transaction);
                // Puts the affected-row count into the success message.
                return retorno > 0 ? retorno.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				// Same wrapping as the update path: status 412 with the underlying exception text
				// appended.
				throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_SG_DEFEITO'." + ex.ToString(), null, 412);
			}
		}
    }
}
