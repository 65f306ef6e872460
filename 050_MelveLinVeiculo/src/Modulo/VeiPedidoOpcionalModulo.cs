/*
 * Reads and writes option rows of vehicle orders in the VEI_PEDIDO_OPCIONAL table, where a row is
 * the four columns company, order, model and option. Every query goes through the inherited
 * DbContext with named Oracle-style parameters taken from a model or an anonymous object.
 * Single-row reads, updates and deletes match on all four columns. AlteraOpcionaisPedido rebuilds
 * an order's options by calling ExcluirOpcionaisPedido and then CriaRegistroVeiPedidoOpcional once
 * per id, without passing a transaction.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using MelveLin.DTO.Models.DataBase;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
	public class VeiPedidoOpcionalModulo : BaseModulo
	{
		public VeiPedidoOpcionalModulo() : this(null) { }

		public VeiPedidoOpcionalModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{

		}

		/// <summary>
		/// Returns every option row of one company, across all orders and models.
		/// </summary>
		public List<VeiPedidoOpcionalModel> ObterListaVeiPedidoOpcional(int empresa, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						EMPRESA Empresa,
						PEDIDO Pedido,
						MODELO Modelo,
						OPCIONAL Opcional
					FROM VEI_PEDIDO_OPCIONAL
						 WHERE EMPRESA = :empresa ";

			return DbContext.ObterLista<VeiPedidoOpcionalModel>(sql, new { empresa = empresa }, transaction, true);
		}

		/// <summary>
		/// Matches on all four columns, so a row that is found holds the same values as the
		/// identifier; the call mainly checks that the row exists.
		/// </summary>
		public VeiPedidoOpcionalModel ObterRegistroVeiPedidoOpcional(VeiPedidoOpcionalBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						PEDIDO Pedido,
						MODELO Modelo,
						OPCIONAL Opcional
					FROM VEI_PEDIDO_OPCIONAL 
					WHERE 
						EMPRESA = :Empresa
					AND PEDIDO = :Pedido
					AND MODELO = :Modelo
					AND OPCIONAL = :Opcional";

			return DbContext.Obter<VeiPedidoOpcionalModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Reports the outcome as a text message instead of a count. Unlike the update and delete
		/// methods, this one does not catch exceptions from Execute, so they reach the caller
		/// unwrapped.
		/// </summary>
		public string CriaRegistroVeiPedidoOpcional(VeiPedidoOpcionalModel registro, IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO VEI_PEDIDO_OPCIONAL (
					EMPRESA,
					PEDIDO,
					MODELO,
					OPCIONAL)
					VALUES (
					:Empresa,
					:Pedido,
					:Modelo,
					:Opcional)";

			var retorno = DbContext.Execute(sql, registro, transaction, true);

			if (retorno > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				return "Nenhum registro foi gravado";
			}
		}

		/// <summary>
		/// Because all four columns form the match, an update can change the row's whole identity.
		/// VeiPedidoOpcionalUpdateModel must supply both the new values and the Original* values
		/// the WHERE clause binds.
		/// </summary>
		public string AlteraRegistroVeiPedidoOpcional(VeiPedidoOpcionalModel registro, VeiPedidoOpcionalBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE VEI_PEDIDO_OPCIONAL SET 
						EMPRESA = :Empresa,
						PEDIDO = :Pedido,
						MODELO = :Modelo,
						OPCIONAL = :Opcional
					WHERE
						EMPRESA = :OriginalEmpresa
					AND PEDIDO = :OriginalPedido
					AND MODELO = :OriginalModelo
					AND OPCIONAL = :OriginalOpcional";

			try
			{
				var retorno = DbContext.Execute(sql, new VeiPedidoOpcionalUpdateModel(registro, identificadorRegistro), transaction, true);

				if (retorno > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (System.Exception ex)
			{
				// The caught exception is kept only as text, through ex.ToString(), inside the new
				// message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_PEDIDO_OPCIONAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}
		}

		/// <summary>
		/// The parameters are packed into a model just so they bind by name; since the full key is
		/// matched, the count in the message is normally 0 or 1.
		/// </summary>
		public string ExcluiRegistroVeiPedidoOpcional(int Empresa, int Pedido, string Modelo, int Opcional, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM VEI_PEDIDO_OPCIONAL WHERE EMPRESA = :Empresa
					AND PEDIDO = :Pedido
					AND MODELO = :Modelo
					AND OPCIONAL = :Opcional";

			try
			{
				var retorno = DbContext.Execute(sql, new VeiPedidoOpcionalModel()
				{
					Empresa = Empresa,
					Pedido = Pedido,
					Modelo = Modelo,
					Opcional = Opcional

				}, transaction, true);

				if (retorno > 0)
				{
					return retorno.ToString() + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_PEDIDO_OPCIONAL'." + ex.ToString());
			}
		}

		/// <summary>
		/// The model filter is optional. With empresa 1, pedido 50 and modelo null, the clause is
		/// left out and every option of order 50 is deleted, whatever its model.
		/// </summary>
		public string ExcluirOpcionaisPedido(int empresa, int pedido, string modelo = null, IDbTransaction transaction = null)
		{
			StringBuilder sql = new StringBuilder()
                               .Append("DELETE FROM VEI_PEDIDO_OPCIONAL \n")
                               .Append("                       WHERE EMPRESA = :empresa\n")
							   .Append("					     AND PEDIDO = :pedido ");

			if (!string.IsNullOrEmpty(modelo))
			{
				sql.Append(" AND MODELO = :modelo ");
			}

			try
			{
				// The modelo property is bound even when the clause is absent; it is then simply
				// not referenced.
				var retorno = DbContext.Execute(sql.ToString(), new { empresa, pedido, modelo }, transaction, true);

				if (retorno > 0)
				{
					return retorno.ToString() + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_PEDIDO_OPCIONAL'." + ex.ToString());
			}
		}

		/// <summary>
		/// Takes the order number as a string, unlike the int used elsewhere. The inner joins drop
		/// any order option with no VEI_OPCIONAL_MODELO row for its model or no VEI_OPCIONAL
		/// description.
		/// </summary>
		public List<OpcionaisEntradaDeVeiculosModel> RetornaOpcionaisPedido(int empresa, string pedido)
		{
			string query = @" SELECT M.OPCIONAL_PUB OpcionalPub, M.VAL_OPCIONAL ValOpcional, O.DES_OPCIONAL DesOpcional, P.OPCIONAL Opcional
                           FROM VEI_PEDIDO_OPCIONAL P, VEI_OPCIONAL_MODELO M,
                                VEI_OPCIONAL O                              
                          WHERE P.EMPRESA  = :empresa
                            AND P.MODELO   = M.MODELO                       
                            AND P.OPCIONAL = M.OPCIONAL                   
                            AND M.OPCIONAL = O.OPCIONAL                    
                            AND P.PEDIDO   = :pedido ";

			return DbContext.ObterLista<OpcionaisEntradaDeVeiculosModel>(query, new { empresa, pedido }, null, true);

		}

		/// <summary>
		/// Replaces the order's options. An empty or null selection string leaves none after the
		/// delete, and a null or empty Modelo clears the options of every model on the order. A
		/// repeated id such as "3;3" is inserted twice.
		/// </summary>
		public void AlteraOpcionaisPedido(AlteraOpcionaisPedidoRequest request)
		{

			this.ExcluirOpcionaisPedido(request.Empresa, request.Pedido, request.Modelo);

			if (!string.IsNullOrEmpty(request.OpcionaisSelecionados))
			{
				// With "3;7;" the split gives "3" and "7"; empty pieces are dropped, and each
				// remaining piece goes through ToInt and becomes its own insert.
				var listaOpcionaisPedido = request.OpcionaisSelecionados.Split(";", System.StringSplitOptions.RemoveEmptyEntries);

				foreach (var opcional in listaOpcionaisPedido)
				{
					var opc = new VeiPedidoOpcionalModel();
					opc.Empresa = request.Empresa;
					opc.Modelo = request.Modelo;
					opc.Pedido = request.Pedido;
					opc.Opcional = opcional.ToInt();
					// The status message each insert returns is discarded.
					this.CriaRegistroVeiPedidoOpcional(opc);
				}
			}
		}


	}
}
