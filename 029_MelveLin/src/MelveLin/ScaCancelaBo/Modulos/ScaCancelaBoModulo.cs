/*
 * Keeps the SCA_CANCELA_BO table in step with its callers through the DbContext from BaseModulo.
 * Each statement pairs SQL with an object whose property names match its colon-prefixed
 * placeholders. Listing filters on EMPRESA and REVENDA, and single-row read, update and delete key
 * on EMPRESA, REVENDA and PEDIDO. Write methods return a status string chosen from the
 * affected-row count, and update and delete rewrap failures as BeltaroException. Every method
 * forwards its optional transaction to the DbContext call.
 */
#region using diretives
using System;
using System.Data;
using System.Collections.Generic;
using MelveLin.DTO;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
#endregion

namespace MelveLin.ScaCancelaBo.Modulos
{
	public class ScaCancelaBoModulo : BaseModulo
	{
		public ScaCancelaBoModulo() : this(null) { }

		public ScaCancelaBoModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }
			

		public List<DTO.Models.Fabrica.Scania.ScaCancelaBoModel> ObterListaScaCancelaBo(IDbTransaction transaction = null)
			{
				string query = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PEDIDO Pedido,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DATA_BO DataBo,
						QTD_BO QtdBo,
						DTA_CANCEL_BO DtaCancelBo,
						ANO_PEDIDO AnoPedido,
						TIPO_CANCELAMENTO TipoCancelamento,
						QTD_CANCELAMENTO QtdCancelamento
					FROM SCA_CANCELA_BO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
				return DbContext.ObterLista<DTO.Models.Fabrica.Scania.ScaCancelaBoModel>(query, new { }, transaction);
				
			}
		/// <summary>
		/// The caller's company and dealer values fill the :empresa and :revenda placeholders
		/// through the lowercase members of the anonymous object. Column aliases line the result up
		/// with ScaCancelaBoModel properties.
		/// </summary>
		public List<DTO.Models.Fabrica.Scania.ScaCancelaBoModel> ObterListaScaCancelaBo(int empresa, int revenda, IDbTransaction transaction = null)
			{
				string query = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PEDIDO Pedido,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DATA_BO DataBo,
						QTD_BO QtdBo,
						DTA_CANCEL_BO DtaCancelBo,
						ANO_PEDIDO AnoPedido,
						TIPO_CANCELAMENTO TipoCancelamento,
						QTD_CANCELAMENTO QtdCancelamento
					FROM SCA_CANCELA_BO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
					return DbContext.ObterLista<DTO.Models.Fabrica.Scania.ScaCancelaBoModel>(query, new { empresa = empresa, revenda = revenda }, transaction);
				
				
			}

		/// <summary>
		/// The row is found by the Empresa, Revenda and Pedido properties of identificadorRegistro.
		/// </summary>
		public DTO.Models.Fabrica.Scania.ScaCancelaBoModel ObterRegistroScaCancelaBo(DTO.Models.Fabrica.Scania.ScaCancelaBoBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
				string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PEDIDO Pedido,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DATA_BO DataBo,
						QTD_BO QtdBo,
						DTA_CANCEL_BO DtaCancelBo,
						ANO_PEDIDO AnoPedido,
						TIPO_CANCELAMENTO TipoCancelamento,
						QTD_CANCELAMENTO QtdCancelamento
					FROM SCA_CANCELA_BO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PEDIDO = :Pedido";
				
				return DbContext.Obter<DTO.Models.Fabrica.Scania.ScaCancelaBoModel>(query, identificadorRegistro, transaction);
				
			}

		public string CriaRegistroScaCancelaBo(DTO.Models.Fabrica.Scania.ScaCancelaBoModel registro, IDbTransaction transaction = null)
			{
				string stringSqlInsert = $@"INSERT INTO SCA_CANCELA_BO (
					EMPRESA,
					REVENDA,
					PEDIDO,
					ITEM_ESTOQUE_PUB,
					DATA_BO,
					QTD_BO,
					DTA_CANCEL_BO,
					ANO_PEDIDO,
					TIPO_CANCELAMENTO,
					QTD_CANCELAMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:Pedido,
					:ItemEstoquePub,
					:DataBo,
					:QtdBo,
					:DtaCancelBo,
					:AnoPedido,
					:TipoCancelamento,
					:QtdCancelamento)";
				// A zero count yields "Nenhum registro foi gravado". Exceptions from the insert
				// are not caught here and reach the caller unchanged.
				if (DbContext.Execute(stringSqlInsert, registro, transaction) > 0)
				{
					return "Registro gravado com sucesso";
				}
				
				return "Nenhum registro foi gravado";
				
			}

		public string AlteraRegistroScaCancelaBo(DTO.Models.Fabrica.Scania.ScaCancelaBoModel registro, DTO.Models.Fabrica.Scania.ScaCancelaBoBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
				// EMPRESA, REVENDA and PEDIDO are all in the SET list, so a key can change. The
				// WHERE therefore matches the pre-edit row through OriginalEmpresa,
				// OriginalRevenda and OriginalPedido.
				string stringSqlUpdate = $@"UPDATE SCA_CANCELA_BO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						PEDIDO = :Pedido,
						ITEM_ESTOQUE_PUB = :ItemEstoquePub,
						DATA_BO = :DataBo,
						QTD_BO = :QtdBo,
						DTA_CANCEL_BO = :DtaCancelBo,
						ANO_PEDIDO = :AnoPedido,
						TIPO_CANCELAMENTO = :TipoCancelamento,
						QTD_CANCELAMENTO = :QtdCancelamento
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND PEDIDO = :OriginalPedido";

				try
					{
						// The update model is built from registro and identificadorRegistro so
						// that both the new values and the Original-prefixed key values reach the
						// statement.
						if (DbContext.Execute(stringSqlUpdate, new DTO.Models.Fabrica.Scania.ScaCancelaBoUpdateModel(registro, identificadorRegistro), transaction) > 0)
						{
							return "Registro atualizado com sucesso";
						}
						else
						{
							return "Nenhum registro foi atualizado";
						}
					}
					catch (System.Exception exApi)
					{
						// Any exception is replaced by a BeltaroException with code 412 whose
						// message ends with the original exception's full text.
						throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_CANCELA_BO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exApi.ToString(), "", null, 412);
					}
			}

		public string ExcluiRegistroScaCancelaBo(int Empresa, int Revenda, int Pedido, IDbTransaction transaction = null)
			{
				string stringSqlDelete = $@"DELETE FROM SCA_CANCELA_BO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PEDIDO = :Pedido";

				try
					{
					// Only the three key properties are set on the model used for binding. The
					// remaining properties keep their defaults and do not appear in the DELETE.
					int registrosExcluidos = DbContext.Execute(stringSqlDelete, new DTO.Models.Fabrica.Scania.ScaCancelaBoModel {
						Empresa = Empresa,
						Revenda = Revenda,
						Pedido = Pedido,
					}, transaction);
						if (registrosExcluidos > 0)
						{
							// The number of deleted rows is prefixed to the message; for example,
							// 2 rows give "2 registro(s) excluído(s) com sucesso".
							return registrosExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
						}
						else
						{
							return "Nenhum registro foi excluído.";
						}
					}
					catch (System.Exception exApi)
					{
						// Delete failures are rethrown with code 412 through the BeltaroException
						// overload that takes no empty-string argument.
						throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_CANCELA_BO'." + exApi.ToString(), null, 412);
					}
			}

	}
}
