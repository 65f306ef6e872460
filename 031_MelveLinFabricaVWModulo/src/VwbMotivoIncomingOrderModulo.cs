/*
 * Reads and writes rows of VWB_MOTIVO_INCOMING_ORDER, a table of a numeric reason code and its
 * description, through the inherited DbContext. Inserts and code changes call ValidaRegistro,
 * which reuses the single-row read to reject a code already in the table. Data methods take an
 * optional transaction and pass it to DbContext.
 */
using System;
 using System.Collections.Generic;
 using System.Data;
 using MelveLin.DTO.Models.Fabrica.VW;
 using MelveLin.ExceptionManager;
 using MelveLin.Infra.Interfaces;
 using MelveLin.Infra.Modulos;
 
 namespace MelveLin.Fabrica.VW.Modulo
 {
     public class VwbMotivoIncomingOrderModulo: BaseModulo
     {
 		/// <summary>
 		/// Passes a null context to the other constructor; BaseModulo decides what that means.
 		/// </summary>
 		public VwbMotivoIncomingOrderModulo() : this(null)
 		{
 		}
 
 		public VwbMotivoIncomingOrderModulo(IMelveLinDbContext dbContext): base(dbContext)
 		{
 			
 		}
 		
 		public List<VwbMotivoIncomingOrderModel> ObterListaVwbMotivoIncomingOrder(IDbTransaction transaction = null)
 		{
 			var sql = @"SELECT 
 						MOTIVO Motivo,
 						DES_MOTIVO DesMotivo
 					FROM VWB_MOTIVO_INCOMING_ORDER";
 			
 			// No parameters are bound, so every row is returned.
 			return DbContext.ObterLista<VwbMotivoIncomingOrderModel>(sql, new { }, transaction);
 		}
 		
 		
 		public VwbMotivoIncomingOrderModel ObterRegistroVwbMotivoIncomingOrder(VwbMotivoIncomingOrderBaseModel identificadorRegistro, IDbTransaction transaction = null)
 		{
 			var sql = @"SELECT 
 						MOTIVO Motivo,
 						DES_MOTIVO DesMotivo
 					FROM VWB_MOTIVO_INCOMING_ORDER 
 					WHERE 
 						MOTIVO = :Motivo";
 
 			// :Motivo is bound from the identifier, and ValidaRegistro treats a non-null result as
 			// an existing code.
 			return DbContext.Obter<VwbMotivoIncomingOrderModel>(sql, identificadorRegistro, transaction);
 		}
 		
 		
 		public string CriaRegistroVwbMotivoIncomingOrder(VwbMotivoIncomingOrderModel registro, IDbTransaction transaction = null)
 		{
 			// If the code already exists, the 'Já existe' exception is thrown before any INSERT.
 			ValidaRegistro(registro.Motivo);
 			var sql = @"INSERT INTO VWB_MOTIVO_INCOMING_ORDER (
 					MOTIVO,
 					DES_MOTIVO)
 					VALUES (
 					:Motivo,
 					:DesMotivo)";
 
 			// Not wrapped in a try, so database errors surface unchanged; only zero rows turns
 			// into a BeltaroException.
 			if (DbContext.Execute(sql, registro, transaction) > 0)
 				return "Registro gravado com sucesso";
 
 			throw new BeltaroException("Nenhum registro foi gravado");
 		}
 		
 		
 		public string AlteraRegistroVwbMotivoIncomingOrder(VwbMotivoIncomingOrderModel registro, VwbMotivoIncomingOrderBaseModel identificadorRegistro, IDbTransaction transaction = null)
 		{             
 			// Only a new code is checked. Changing 3 to 4 fails when 4 exists, while leaving 3
 			// unchanged skips the check, which would otherwise find the edited row itself.
 			if(registro.Motivo != identificadorRegistro.Motivo)
				ValidaRegistro(registro.Motivo);
 			
 			var sql = @"UPDATE VWB_MOTIVO_INCOMING_ORDER SET 
 						MOTIVO = :Motivo,
 						DES_MOTIVO = :DesMotivo
 					WHERE
 						MOTIVO = :OriginalMotivo";
 
 			try
 			{
 				// The update model pairs the new values with the original code, used as
 				// :OriginalMotivo, so the key can change.
 				if (DbContext.Execute(sql, new VwbMotivoIncomingOrderUpdateModel(registro, identificadorRegistro), transaction) > 0)
 					return "Registro atualizado com sucesso";
 
 				throw new BeltaroException("Nenhum registro foi atualizado");
 			}
 			catch (Exception ex)
 			{
 				// This catch also rewraps the zero-row exception from the try, adding the table
 				// name and the full original error text.
 				throw new BeltaroException(ex, "Erro ao atualizar registro na tabela 'VWB_MOTIVO_INCOMING_ORDER'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
 			}
 		}
 		
 		
 		public string ExcluiRegistroVwbMotivoIncomingOrder(int motivo, IDbTransaction transaction = null)
 		{
 			var sql = @"DELETE FROM VWB_MOTIVO_INCOMING_ORDER WHERE MOTIVO = :Motivo";
 
 			try
  			{
				// Only Motivo needs setting to fill :Motivo.
				var resultado = DbContext.Execute(sql, new VwbMotivoIncomingOrderModel { Motivo = motivo }, transaction);
 				if (resultado > 0)
 					return $"{resultado} registro(s) excluído(s) com sucesso";
 
 				throw new BeltaroException("Nenhum registro foi excluído.");
  			}
  			catch (Exception ex)
  			{
  				throw new BeltaroException(ex, "Erro ao excluir registro na tabela 'VWB_MOTIVO_INCOMING_ORDER'." + ex.ToString(), ex.Message);
  			}
 		}
		
		public void ValidaRegistro(int motivo)
		{
		    var identificadorRegistro = new VwbMotivoIncomingOrderBaseModel
		    {
				Motivo = motivo
		    };
		    
			// A non-null read means the code is taken.
			if(ObterRegistroVwbMotivoIncomingOrder(identificadorRegistro) != null)
				throw new BeltaroException($"Já existe um registro com o Código {motivo}");
		}
     }
 }
