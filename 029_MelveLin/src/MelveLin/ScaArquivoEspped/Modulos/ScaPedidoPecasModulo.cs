/*
 * Maintains rows of the SCA_PEDIDO_PECAS table through the inherited DbContext, binding each
 * colon-prefixed placeholder to the property of the same name on the object supplied. Listing
 * filters on EMPRESA and REVENDA. Single-row read and delete locate rows by EMPRESA, REVENDA and
 * COD_SEGMENTO, while update also narrows by PEDIDO and ITEM_ESTOQUE. Writes report their outcome
 * as a status string derived from the affected-row count, and every method passes its optional
 * transaction through to the DbContext call unchanged.
 */
#region using diretives
using System;
using System.Data;
using System.Collections.Generic;
using MelveLin.DTO;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.ScaArquivoEspped;
#endregion

namespace MelveLin.ScaArquivoEspped.Modulos
{
	public class ScaPedidoPecasModulo : BaseModulo
	{
		public ScaPedidoPecasModulo() : this(null) { }

		public ScaPedidoPecasModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }
			

		/// <summary>
		/// Fetches all rows for one EMPRESA/REVENDA pair. The lowercase anonymous members match the
		/// lowercase :empresa and :revenda placeholders, and the column aliases match the model's
		/// property names.
		/// </summary>
		public List<DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel> ObterListaScaPedidoPecas(int empresa, int revenda, IDbTransaction transaction = null)
			{
				string query = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_SEGMENTO CodSegmento,
						PEDIDO Pedido,
						ANO_PEDIDO AnoPedido,
						DATA_CADASTRO DataCadastro,
						CARACTERISTICA Caracteristica,
						TIPO_ENTRADA TipoEntrada,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						COD_SEGMENTO_PECA CodSegmentoPeca
					FROM SCA_PEDIDO_PECAS
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
					return DbContext.ObterLista<DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel>(query, new { empresa = empresa, revenda = revenda }, transaction);
				
				
			}

		/// <summary>
		/// The filter names only EMPRESA, REVENDA and COD_SEGMENTO. PEDIDO and ITEM_ESTOQUE on
		/// identificadorRegistro play no part in choosing the row.
		/// </summary>
		public DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel ObterRegistroScaPedidoPecas(DTO.Models.ScaArquivoEspped.ScaPedidoPecasBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
				string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_SEGMENTO CodSegmento,
						PEDIDO Pedido,
						ANO_PEDIDO AnoPedido,
						DATA_CADASTRO DataCadastro,
						CARACTERISTICA Caracteristica,
						TIPO_ENTRADA TipoEntrada,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						COD_SEGMENTO_PECA CodSegmentoPeca
					FROM SCA_PEDIDO_PECAS 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COD_SEGMENTO = :CodSegmento";
				
				return DbContext.Obter<DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel>(query, identificadorRegistro, transaction);
				
			}

		public string CriaRegistroScaPedidoPecas(DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel registro, IDbTransaction transaction = null)
			{
				string stringSqlInsert = $@"INSERT INTO SCA_PEDIDO_PECAS (
					EMPRESA,
					REVENDA,
					COD_SEGMENTO,
					PEDIDO,
					ANO_PEDIDO,
					DATA_CADASTRO,
					CARACTERISTICA,
					TIPO_ENTRADA,
					ITEM_ESTOQUE,
					QUANTIDADE,
					COD_SEGMENTO_PECA)
					VALUES (
					:Empresa,
					:Revenda,
					:CodSegmento,
					:Pedido,
					:AnoPedido,
					:DataCadastro,
					:Caracteristica,
					:TipoEntrada,
					:ItemEstoque,
					:Quantidade,
					:CodSegmentoPeca)";
				// Insert errors are not caught, so they propagate as thrown. Only the row count
				// decides between the two messages.
				if (DbContext.Execute(stringSqlInsert, registro, transaction) > 0)
				{
					return "Registro gravado com sucesso";
				}
				
				return "Nenhum registro foi gravado";
				
			}

		public string AlteraRegistroScaPedidoPecas(DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel registro, DTO.Models.ScaArquivoEspped.ScaPedidoPecasBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
				// PEDIDO and ITEM_ESTOQUE are absent from the SET list, so they keep their stored
				// values. The WHERE matches them through the plain :Pedido and :ItemEstoque names,
				// while the other three key columns use Original-prefixed values so they can be
				// rewritten.
				string stringSqlUpdate = $@"UPDATE SCA_PEDIDO_PECAS SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						COD_SEGMENTO = :CodSegmento,
						ANO_PEDIDO = :AnoPedido,
						DATA_CADASTRO = :DataCadastro,
						CARACTERISTICA = :Caracteristica,
						TIPO_ENTRADA = :TipoEntrada,
						QUANTIDADE = :Quantidade,
						COD_SEGMENTO_PECA = :CodSegmentoPeca
					WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND COD_SEGMENTO = :OriginalCodSegmento
					AND PEDIDO = :Pedido
				    AND ITEM_ESTOQUE = :ItemEstoque";

				try
					{
						// The update model is built from both the new record and the identifier,
						// supplying the plain and Original-prefixed names the statement binds.
						if (DbContext.Execute(stringSqlUpdate, new DTO.Models.ScaArquivoEspped.ScaPedidoPecasUpdateModel(registro, identificadorRegistro), transaction) > 0)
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
						// Every failure becomes a BeltaroException with code 412, and the inner
						// exception's complete text is concatenated onto the message.
						throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_PEDIDO_PECAS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exApi.ToString(), "", null, 412);
					}
			}

		public string ExcluiRegistroScaPedidoPecas(int Empresa, int Revenda, string CodSegmento, IDbTransaction transaction = null)
			{
				string stringSqlDelete = $@"DELETE FROM SCA_PEDIDO_PECAS WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COD_SEGMENTO = :CodSegmento";

				try
					{
					// Every row matching the three columns is removed, and the reported count
					// covers all of them. For example, three matching rows give "3 registro(s)
					// excluído(s) com sucesso", and none gives the "Nenhum registro foi excluído."
					// text.
					int registrosExcluidos = DbContext.Execute(stringSqlDelete, new DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel {
						Empresa = Empresa,
						Revenda = Revenda,
						CodSegmento = CodSegmento,
					}, transaction);
						if (registrosExcluidos > 0)
						{
							return registrosExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
						}
						else
						{
							return "Nenhum registro foi excluído.";
						}
					}
					catch (System.Exception exApi)
					{
						// This wrap uses the BeltaroException overload without the empty-string
						// argument that the update path passes.
						throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_PEDIDO_PECAS'." + exApi.ToString(), null, 412);
					}
			}

	}
}
