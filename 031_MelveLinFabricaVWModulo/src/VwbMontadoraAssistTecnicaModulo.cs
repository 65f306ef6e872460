/*
 * Reads and writes rows of VWB_MONTADORA_ASSIST_TECNICA, a table holding a numeric code and its
 * description, through the DbContext inherited from BaseModulo. It also builds a single-choice
 * lookup over the same table. Both creating a row and changing a row's code go through
 * ValidaRegistro, which reuses the single-row read to refuse a code that is already present. The
 * list, read, create, change and delete methods each take an optional transaction and pass it on
 * to DbContext.
 */
using System;
 using System.Collections.Generic;
 using System.Data;
 using MelveLin.DTO.Models.Fabrica.VW;
 using MelveLin.ExceptionManager;
 using MelveLin.Infra.Interfaces;
 using MelveLin.Infra.Modulos;
 using MelveLin.Utils.CNPComponentes;
 
 namespace MelveLin.Fabrica.VW.Modulo
 {
     public class VwbMontadoraAssistTecnicaModulo: BaseModulo
     {
 		/// <summary>
 		/// Chains to the other constructor with a null context; what BaseModulo does with that null
 		/// is decided there.
 		/// </summary>
 		public VwbMontadoraAssistTecnicaModulo() : this(null)
 		{
 		}
 
 		public VwbMontadoraAssistTecnicaModulo(IMelveLinDbContext dbContext): base(dbContext)
 		{
 			
 		}
 		
 		public List<VwbMontadoraAssistTecnicaModel> ObterListaVwbMontadoraAssistTecnica(IDbTransaction transaction = null)
 		{
 			// The aliases rename the columns to AssistTecnica and DesAssistTecnica, the same names
 			// the other statements use as parameters.
 			var sql = @"SELECT 
 						ASSIST_TECNICA AssistTecnica,
 						DES_ASSIST_TECNICA DesAssistTecnica
 					FROM VWB_MONTADORA_ASSIST_TECNICA";
 			
 			// The empty anonymous object means this query binds no parameters and returns the
 			// whole table.
 			return DbContext.ObterLista<VwbMontadoraAssistTecnicaModel>(sql, new { }, transaction);
 		}
 		
 		
 		public VwbMontadoraAssistTecnicaModel ObterRegistroVwbMontadoraAssistTecnica(VwbMontadoraAssistTecnicaBaseModel identificadorRegistro, IDbTransaction transaction = null)
 		{
 			var sql = @"SELECT 
 						ASSIST_TECNICA AssistTecnica,
 						DES_ASSIST_TECNICA DesAssistTecnica
 					FROM VWB_MONTADORA_ASSIST_TECNICA 
 					WHERE 
 						ASSIST_TECNICA = :AssistTecnica";
 
 			// The :AssistTecnica parameter is bound from the identifier object, and ValidaRegistro
 			// treats a non-null result as proof that the code exists.
 			return DbContext.Obter<VwbMontadoraAssistTecnicaModel>(sql, identificadorRegistro, transaction);
 		}
 		
 		
 		public string CriaRegistroVwbMontadoraAssistTecnica(VwbMontadoraAssistTecnicaModel registro, IDbTransaction transaction = null)
 		{
 			// The duplicate check runs first, so an existing code raises the 'Já existe' exception
 			// and no INSERT is sent.
 			ValidaRegistro(registro.AssistTecnica);
 			var sql = @"INSERT INTO VWB_MONTADORA_ASSIST_TECNICA (
 					ASSIST_TECNICA,
 					DES_ASSIST_TECNICA)
 					VALUES (
 					:AssistTecnica,
 					:DesAssistTecnica)";
 
 			// This call is not inside a try, so a database error reaches the caller unwrapped;
 			// only a zero row count becomes a BeltaroException.
 			if (DbContext.Execute(sql, registro, transaction) > 0)
 				return "Registro gravado com sucesso";
 
 			throw new BeltaroException("Nenhum registro foi gravado");
 		}
 		
 		
 		public string AlteraRegistroVwbMontadoraAssistTecnica(VwbMontadoraAssistTecnicaModel registro, VwbMontadoraAssistTecnicaBaseModel identificadorRegistro, IDbTransaction transaction = null)
 		{             
 			// Only a changed code is checked. Renaming 5 to 7 fails if 7 already exists, while
 			// keeping 5 skips the check, because the row being edited would match itself.
 			if(registro.AssistTecnica != identificadorRegistro.AssistTecnica)
				ValidaRegistro(registro.AssistTecnica);
 			
 			var sql = @"UPDATE VWB_MONTADORA_ASSIST_TECNICA SET 
 						ASSIST_TECNICA = :AssistTecnica,
 						DES_ASSIST_TECNICA = :DesAssistTecnica
 					WHERE
 						ASSIST_TECNICA = :OriginalAssistTecnica";
 
 			try
 			{
 				// The update model carries the new values plus the original code for
 				// :OriginalAssistTecnica, which lets the key itself be rewritten.
 				if (DbContext.Execute(sql, new VwbMontadoraAssistTecnicaUpdateModel(registro, identificadorRegistro), transaction) > 0)
 					return "Registro atualizado com sucesso";
 
 				throw new BeltaroException("Nenhum registro foi atualizado");
 			}
 			catch (Exception ex)
 			{
 				// Every exception from the try is rewrapped here with the table name and the full
 				// text of the original error, including the zero-row BeltaroException thrown just
 				// above.
 				throw new BeltaroException(ex, "Erro ao atualizar registro na tabela 'VWB_MONTADORA_ASSIST_TECNICA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
 			}
 		}
 		
 		
 		public string ExcluiRegistroVwbMontadoraAssistTecnica(int assistTecnica, IDbTransaction transaction = null)
 		{
 			var sql = @"DELETE FROM VWB_MONTADORA_ASSIST_TECNICA WHERE ASSIST_TECNICA = :AssistTecnica";
 
 			try
  			{
				// A model holding only the code is enough to supply :AssistTecnica.
				var resultado = DbContext.Execute(sql, new VwbMontadoraAssistTecnicaModel { AssistTecnica = assistTecnica }, transaction);
 				// The message reports the count, so one deleted row gives '1 registro(s)
 				// excluído(s) com sucesso'.
 				if (resultado > 0)
 					return $"{resultado} registro(s) excluído(s) com sucesso";
 
 				throw new BeltaroException("Nenhum registro foi excluído.");
  			}
  			catch (Exception ex)
  			{
  				throw new BeltaroException(ex, "Erro ao excluir registro na tabela 'VWB_MONTADORA_ASSIST_TECNICA'." + ex.ToString(), ex.Message);
  			}
 		}
		
		public void ValidaRegistro(int assistTecnica)
		{
		    var identificadorRegistro = new VwbMontadoraAssistTecnicaBaseModel
		    {
				AssistTecnica = assistTecnica
		    };
		    
			// It reads without a transaction argument, and any non-null row makes the code count
			// as taken.
			if(ObterRegistroVwbMontadoraAssistTecnica(identificadorRegistro) != null)
				throw new BeltaroException($"Já existe um registro com o Código {assistTecnica}");
		}

		public SelRegistro SelRegistroAssistenciaTecnica(BuscaSelRegistro pFiltro)
		{
			SelRegistro result = new SelRegistro();
			// The settings describe a numeric key, the '.' and ',' separators, two column headers
			// and a single choice, with the caller's earlier selection carried in from pFiltro.
			result.fChaveTipoString = false;
			result.fSeparadorCampo = ".";
			result.fSeparadorRegistro = ",";
			result.fCampoChave = "Código AT";
			result.fCampoDescricao = "Descrição";
			result.Colunas = new string[] { "Código AT", "Descrição" };
			// Rows are ordered by description rather than by code.
			result.fCommandText = @"select ASSIST_TECNICA,
                                                 DES_ASSIST_TECNICA
                                            from VWB_MONTADORA_ASSIST_TECNICA
                                           order by DES_ASSIST_TECNICA";
			result.fIndice = 0;
			result.fMultiplaEscolha = false;
			result.fSelecionados = pFiltro.Selecionados;

			// execute is called only after every setting is in place, so the object returned has
			// already run it.
			result.execute();
			return result;
		}
     }
 }
