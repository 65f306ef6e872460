using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	/// <summary>
	/// Classe de negócios do modelo ScaClienteDescontoEyb
	/// </summary>
	public class ScaClienteDescontoEybModulo : BaseModulo
	{
		/// <summary>
		/// Construtor
		/// </summary>
		public ScaClienteDescontoEybModulo(): this(null)
		{
		}

		/// <summary>
		/// Construtor
		/// </summary>
		/// <param name="dbContext">Recebe o contexto de banco de dados</param>
		public ScaClienteDescontoEybModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Obtém a lista do registro de ScaClienteDescontoEyb.
		/// </summary>
		/// <returns>Retorna uma lista do modelo ScaClienteDescontoEyb</returns>
		public List<ScaClienteDescontoEybModel> ObterListaScaClienteDescontoEyb(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// Unlike the classification list, this list is limited to one company and branch.
			const string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DATA_INI_VALIDADE DataIniValidade,
						DATA_FIM_VALIDADE DataFimValidade,
						PERC_DESC_PRECO PercDescPreco,
						IND_PRECO_CLIENTE IndPrecoCliente,
						ALIQ_IPI AliqIpi,
						PRECO_PUBLICO PrecoPublico,
						NBM_NCM NbmNcm,
						ALIQ_PIS AliqPis,
						ALIQ_COFINS AliqCofins,
						PRECO_BALCAO PrecoBalcao,
						TIPO_MARGEM_CONTR TipoMargemContr,
						COD_MARGEM_CONTR CodMargemContr,
						MARGEM_CONTR MargemContr,
						DES_MARGEM_CONTR DesMargemContr,
						MONOFASICO Monofasico
					FROM SCA_CLIENTE_DESCONTO_EYB
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			// The lowercase names in the anonymous object match the lowercase placeholders in the
			// SQL.
			return DbContext.ObterLista<ScaClienteDescontoEybModel>(sql,new {empresa = empresa, revenda = revenda}, transaction);
		}

		/// <summary>
		/// Obtém o registro de ScaClienteDescontoEyb através da sua primary key.
		/// </summary>
		/// <param name="identificadorRegistro">Inseriro o objeto composto por PK da tabela.</param>
		/// <returns>Retorna um registro do modelo ScaClienteDescontoEyb</returns>
		public ScaClienteDescontoEybModel ObterRegistroScaClienteDescontoEyb(ScaClienteDescontoEybBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The key has five parts: company, branch, public stock item, margin type and margin
			// code; the validity dates are not part of it.
			const string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DATA_INI_VALIDADE DataIniValidade,
						DATA_FIM_VALIDADE DataFimValidade,
						PERC_DESC_PRECO PercDescPreco,
						IND_PRECO_CLIENTE IndPrecoCliente,
						ALIQ_IPI AliqIpi,
						PRECO_PUBLICO PrecoPublico,
						NBM_NCM NbmNcm,
						ALIQ_PIS AliqPis,
						ALIQ_COFINS AliqCofins,
						PRECO_BALCAO PrecoBalcao,
						TIPO_MARGEM_CONTR TipoMargemContr,
						COD_MARGEM_CONTR CodMargemContr,
						MARGEM_CONTR MargemContr,
						DES_MARGEM_CONTR DesMargemContr,
						MONOFASICO Monofasico
					FROM SCA_CLIENTE_DESCONTO_EYB 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_ESTOQUE_PUB = :ItemEstoquePub
					AND TIPO_MARGEM_CONTR = :TipoMargemContr
					AND COD_MARGEM_CONTR = :CodMargemContr";

			// The base model must hold all five key values for the query to match a row.
			return DbContext.Obter<ScaClienteDescontoEybModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Cria um registro do modelo ScaClienteDescontoEyb no banco de dados
		/// </summary>
		/// <param name="registro">Registro que será adicionado.</param>
		/// <returns>Retorna uma mensagem de sucesso ou falha.</returns>
		public string CriaRegistroScaClienteDescontoEyb(ScaClienteDescontoEybModel registro, IDbTransaction transaction = null)
		{
			// The column list and VALUES list are matched by position, so a column added to one
			// must be added to the other in the same place.
			const string sql = @"INSERT INTO SCA_CLIENTE_DESCONTO_EYB (
					EMPRESA,
					REVENDA,
					ITEM_ESTOQUE_PUB,
					DATA_INI_VALIDADE,
					DATA_FIM_VALIDADE,
					PERC_DESC_PRECO,
					IND_PRECO_CLIENTE,
					ALIQ_IPI,
					PRECO_PUBLICO,
					NBM_NCM,
					ALIQ_PIS,
					ALIQ_COFINS,
					PRECO_BALCAO,
					TIPO_MARGEM_CONTR,
					COD_MARGEM_CONTR,
					MARGEM_CONTR,
					DES_MARGEM_CONTR,
					MONOFASICO)
					VALUES (
					:Empresa,
					:Revenda,
					:ItemEstoquePub,
					:DataIniValidade,
					:DataFimValidade,
					:PercDescPreco,
					:IndPrecoCliente,
					:AliqIpi,
					:PrecoPublico,
					:NbmNcm,
					:AliqPis,
					:AliqCofins,
					:PrecoBalcao,
					:TipoMargemContr,
					:CodMargemContr,
					:MargemContr,
					:DesMargemContr,
					:Monofasico)";

			// Insert errors such as a duplicate key are not caught and reach the caller unchanged.
			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Atualiza um registro do modelo ScaClienteDescontoEyb no banco de dados
		/// </summary>
		/// <param name="registro">Registro que será atualizado.</param>
		/// <param name="identificadorRegistro">Inseriro o objeto composto por PK da tabela.</param>
		/// <returns>Retorna uma mensagem de sucesso ou falha.</returns>
		public string AlteraRegistroScaClienteDescontoEyb(ScaClienteDescontoEybModel registro, ScaClienteDescontoEybBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// All five key columns can be changed; the row is found through the five Original
			// parameters supplied by the update model.
			const string sql = @"UPDATE SCA_CLIENTE_DESCONTO_EYB SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ITEM_ESTOQUE_PUB = :ItemEstoquePub,
						DATA_INI_VALIDADE = :DataIniValidade,
						DATA_FIM_VALIDADE = :DataFimValidade,
						PERC_DESC_PRECO = :PercDescPreco,
						IND_PRECO_CLIENTE = :IndPrecoCliente,
						ALIQ_IPI = :AliqIpi,
						PRECO_PUBLICO = :PrecoPublico,
						NBM_NCM = :NbmNcm,
						ALIQ_PIS = :AliqPis,
						ALIQ_COFINS = :AliqCofins,
						PRECO_BALCAO = :PrecoBalcao,
						TIPO_MARGEM_CONTR = :TipoMargemContr,
						COD_MARGEM_CONTR = :CodMargemContr,
						MARGEM_CONTR = :MargemContr,
						DES_MARGEM_CONTR = :DesMargemContr,
						MONOFASICO = :Monofasico
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ITEM_ESTOQUE_PUB = :OriginalItemEstoquePub
					AND TIPO_MARGEM_CONTR = :OriginalTipoMargemContr
					AND COD_MARGEM_CONTR = :OriginalCodMargemContr";

			try
			{
				// If the original key no longer exists, zero rows are affected and only the
				// message below is returned.
				if (DbContext.Execute(sql, new ScaClienteDescontoEybUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch(Exception ex)
			{
				// Failures are turned into status 412 with the inner exception text appended, so
				// database details end up in the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CLIENTE_DESCONTO_EYB'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
			}

		}

		/// <summary>
		/// Exclui um registro do modelo ScaClienteDescontoEyb através de suas chaves primárias
		/// </summary>
		/// <param name="Empresa">Recebe o valor da PK.</param>
		/// <param name="Revenda">Recebe o valor da PK.</param>
		/// <param name="ItemEstoquePub">Recebe o valor da PK.</param>
		/// <param name="TipoMargemContr">Recebe o valor da PK.</param>
		/// <param name="CodMargemContr">Recebe o valor da PK.</param>
		/// <returns>Retorna a quantidade de itens excluídos.</returns>
		public string ExcluiRegistroScaClienteDescontoEyb(int Empresa, int Revenda, string ItemEstoquePub, int TipoMargemContr, int CodMargemContr, IDbTransaction transaction = null)
		{
			// The record is removed only when all five key parts match; a different margin type or
			// code for the same item is left as it is.
			const string sql = @"DELETE FROM SCA_CLIENTE_DESCONTO_EYB WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_ESTOQUE_PUB = :ItemEstoquePub
					AND TIPO_MARGEM_CONTR = :TipoMargemContr
					AND COD_MARGEM_CONTR = :CodMargemContr";

			try
			{
				// ItemEstoquePub is a string here while the other key parts are integers, and it
				// must match the stored value exactly.
				int retorno = DbContext.Execute(sql, new ScaClienteDescontoEybModel
				{ 
					Empresa = Empresa,
					Revenda = Revenda,
					ItemEstoquePub = ItemEstoquePub,
					TipoMargemContr = TipoMargemContr,
					CodMargemContr = CodMargemContr
				}, transaction);

				if (retorno > 0)
				{
					return $"{retorno} registro(s) excluído(s) com sucesso";
				}

				return "Nenhum registro foi excluído.";
			}
			catch(Exception ex)
			{
				// Errors are reported as status 412, like the update method, but through a
				// different constructor overload.
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CLIENTE_DESCONTO_EYB'." + ex.ToString(), null, 412, "", null);
			}

		}
	}
}
