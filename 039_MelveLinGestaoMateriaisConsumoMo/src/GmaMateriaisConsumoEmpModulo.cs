using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.GestaoMateriaisConsumo.Modulos
{
	/// <summary>
	/// Data access for GMA_MATERIAIS_CONSUMO_EMP, the company-level material records keyed by
	/// MATERIAL alone. Every method takes an optional transaction so callers can group several
	/// writes; without one each statement runs on its own.
	/// </summary>
	public class GmaMateriaisConsumoEmpModulo : BaseModulo
	{
		/// <summary>
		/// The parameterless constructor passes a null context to the base, so DbContext must be
		/// supplied some other way before any query method here is called.
		/// </summary>
		public GmaMateriaisConsumoEmpModulo() : base(null) { }
		public GmaMateriaisConsumoEmpModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		
		#region .: CRUD :.
		/// <summary>
		/// Obtem uma lista com todos os registros de Gma Materiais Consumo Emp sem filtro
		/// </summary>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public List<GmaMateriaisConsumoEmpModel> ObterListaGmaMateriaisConsumoEmp(IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						MATERIAL Material,
						DESCRICAO Descricao,
						DTA_CADASTRO DtaCadastro,
						SITUACAO Situacao,
						TIPO_CADASTRO TipoCadastro,
						DTA_ALTERACAO DtaAlteracao,
						CATEGORIA Categoria,
						GRUPO Grupo,
						SUB_GRUPO SubGrupo,
						CLASSE Classe,
						FORNECEDOR Fornecedor,
						UTILIZACAO Utilizacao,
						POSICAO_FISCAL PosicaoFiscal,
						UNIDADE_MEDIDA UnidadeMedida,
						OBRIGATORIEDADE Obrigatoriedade,
						PRAZO_ENTREGA PrazoEntrega,
						CONSUMO_MEDIO ConsumoMedio,
						CUSTO_MEDIO CustoMedio,
						VALOR_ULTIMA_COMPRA ValorUltimaCompra,
						CONTROLA_ESTOQUE ControlaEstoque,
						APRESENTACAO_COMPRA ApresentacaoCompra,
						APRESENTACAO_SOLICITACAO ApresentacaoSolicitacao,
						CONTROLA_APROVACAO ControlaAprovacao,
						APROVACAO_GRUPO AprovacaoGrupo,
						ITEM_ESTOQUE ItemEstoque,
						EMPRESA_ITEM EmpresaItem,
						TIPO_SERVICO TipoServico
					FROM GMA_MATERIAIS_CONSUMO_EMP";

			// An empty anonymous object is passed because the statement has no bind variables;
			// this returns every row in the table with no filter or paging.
			return DbContext.ObterLista<GmaMateriaisConsumoEmpModel>(sql, new { }, transaction);
		}
		
		/// <summary>
		/// Obtem uma lista com todos os registros de Gma Materiais Consumo Emp cujo campo<br/>
		/// EMPRESA_ITEM igual ao enviado por parâmetro
		/// </summary>
		/// <param name="Empresa">Empresa vinculada ao Item</param>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public List<GmaMateriaisConsumoEmpModel> ObterListaGmaMateriaisConsumoEmp(
			int Empresa,
			IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						MATERIAL Material,
						DESCRICAO Descricao,
						DTA_CADASTRO DtaCadastro,
						SITUACAO Situacao,
						TIPO_CADASTRO TipoCadastro,
						DTA_ALTERACAO DtaAlteracao,
						CATEGORIA Categoria,
						GRUPO Grupo,
						SUB_GRUPO SubGrupo,
						CLASSE Classe,
						FORNECEDOR Fornecedor,
						UTILIZACAO Utilizacao,
						POSICAO_FISCAL PosicaoFiscal,
						UNIDADE_MEDIDA UnidadeMedida,
						OBRIGATORIEDADE Obrigatoriedade,
						PRAZO_ENTREGA PrazoEntrega,
						CONSUMO_MEDIO ConsumoMedio,
						CUSTO_MEDIO CustoMedio,
						VALOR_ULTIMA_COMPRA ValorUltimaCompra,
						CONTROLA_ESTOQUE ControlaEstoque,
						APRESENTACAO_COMPRA ApresentacaoCompra,
						APRESENTACAO_SOLICITACAO ApresentacaoSolicitacao,
						CONTROLA_APROVACAO ControlaAprovacao,
						APROVACAO_GRUPO AprovacaoGrupo,
						ITEM_ESTOQUE ItemEstoque,
						EMPRESA_ITEM EmpresaItem,
						TIPO_SERVICO TipoServico
					FROM GMA_MATERIAIS_CONSUMO_EMP
					WHERE EMPRESA_ITEM = :Empresa ";

			// The property name must match the ":Empresa" bind variable in the SQL. An Empresa
			// value with no rows gives an empty list.
			return DbContext.ObterLista<GmaMateriaisConsumoEmpModel>(sql, new
			{
				Empresa = Empresa,
			}, transaction);
		}
		
		/// <summary>
		/// Obtem um registro único de Gma Materiais Consumo Emp de acordo com o identificador de registro informado
		/// </summary>
		/// <param name="identificadorRegistro">Parâmetro que contém qual o registro (GmaMateriaisConsumoEmpModel) que será obtido</param>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public GmaMateriaisConsumoEmpModel ObterRegistroGmaMateriaisConsumoEmp(GmaMateriaisConsumoEmpBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						MATERIAL Material,
						DESCRICAO Descricao,
						DTA_CADASTRO DtaCadastro,
						SITUACAO Situacao,
						TIPO_CADASTRO TipoCadastro,
						DTA_ALTERACAO DtaAlteracao,
						CATEGORIA Categoria,
						GRUPO Grupo,
						SUB_GRUPO SubGrupo,
						CLASSE Classe,
						FORNECEDOR Fornecedor,
						UTILIZACAO Utilizacao,
						POSICAO_FISCAL PosicaoFiscal,
						UNIDADE_MEDIDA UnidadeMedida,
						OBRIGATORIEDADE Obrigatoriedade,
						PRAZO_ENTREGA PrazoEntrega,
						CONSUMO_MEDIO ConsumoMedio,
						CUSTO_MEDIO CustoMedio,
						VALOR_ULTIMA_COMPRA ValorUltimaCompra,
						CONTROLA_ESTOQUE ControlaEstoque,
						APRESENTACAO_COMPRA ApresentacaoCompra,
						APRESENTACAO_SOLICITACAO ApresentacaoSolicitacao,
						CONTROLA_APROVACAO ControlaAprovacao,
						APROVACAO_GRUPO AprovacaoGrupo,
						ITEM_ESTOQUE ItemEstoque,
						EMPRESA_ITEM EmpresaItem,
						TIPO_SERVICO TipoServico
					FROM GMA_MATERIAIS_CONSUMO_EMP 
					WHERE 
						MATERIAL = :Material";

			// The identifier object is bound directly, so it must expose a Material property to
			// satisfy ":Material". Since MATERIAL is the only key used, the lookup ignores
			// EMPRESA_ITEM.
			return DbContext.Obter<GmaMateriaisConsumoEmpModel>(sql, identificadorRegistro, transaction);
		}
		
		/// <summary>
		/// Insere um registro em GmaMateriaisConsumoEmp no banco
		/// </summary>
		/// <param name="registro">Registro (GmaMateriaisConsumoEmpModel) que será insertido</param>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public string CriaRegistroGmaMateriaisConsumoEmp(GmaMateriaisConsumoEmpModel registro, IDbTransaction transaction = null)
		{
			// The column list and the VALUES list are positional and must stay in the same order;
			// adding a column means adding both a column name and a matching bind variable named
			// after the model property.
			string sql = @"INSERT INTO GMA_MATERIAIS_CONSUMO_EMP (
					MATERIAL,
					DESCRICAO,
					DTA_CADASTRO,
					SITUACAO,
					TIPO_CADASTRO,
					DTA_ALTERACAO,
					CATEGORIA,
					GRUPO,
					SUB_GRUPO,
					CLASSE,
					FORNECEDOR,
					UTILIZACAO,
					POSICAO_FISCAL,
					UNIDADE_MEDIDA,
					OBRIGATORIEDADE,
					PRAZO_ENTREGA,
					CONSUMO_MEDIO,
					CUSTO_MEDIO,
					VALOR_ULTIMA_COMPRA,
					CONTROLA_ESTOQUE,
					APRESENTACAO_COMPRA,
					APRESENTACAO_SOLICITACAO,
					CONTROLA_APROVACAO,
					APROVACAO_GRUPO,
					ITEM_ESTOQUE,
					EMPRESA_ITEM,
					TIPO_SERVICO)
					VALUES (
					:Material,
					:Descricao,
					:DtaCadastro,
					:Situacao,
					:TipoCadastro,
					:DtaAlteracao,
					:Categoria,
					:Grupo,
					:SubGrupo,
					:Classe,
					:Fornecedor,
					:Utilizacao,
					:PosicaoFiscal,
					:UnidadeMedida,
					:Obrigatoriedade,
					:PrazoEntrega,
					:ConsumoMedio,
					:CustoMedio,
					:ValorUltimaCompra,
					:ControlaEstoque,
					:ApresentacaoCompra,
					:ApresentacaoSolicitacao,
					:ControlaAprovacao,
					:AprovacaoGrupo,
					:ItemEstoque,
					:EmpresaItem,
					:TipoServico)";

			// Only a positive affected-row count counts as success; a zero count returns a message
			// instead of throwing. Database errors here are not wrapped, unlike update and delete.
			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				return "Nenhum registro foi gravado";
			}
		}
		
		/// <summary>
		/// Atualiza um registro em GmaMateriaisConsumoEmp no banco
		/// </summary>
		/// <param name="registro">Registro (GmaMateriaisConsumoEmpModel) que será atualizado</param>
		/// <param name="identificadorRegistro">Parâmetro que contém qual o registro (GmaMateriaisConsumoEmpModel) que será atualizado</param>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public string AlteraRegistroGmaMateriaisConsumoEmp(GmaMateriaisConsumoEmpModel registro, GmaMateriaisConsumoEmpBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// MATERIAL itself is in the SET list, so the key can be changed: the WHERE uses the
			// original key ":OriginalMaterial" while ":Material" holds the new value.
			string sql = @"UPDATE GMA_MATERIAIS_CONSUMO_EMP SET 
						MATERIAL = :Material,
						DESCRICAO = :Descricao,
						DTA_CADASTRO = :DtaCadastro,
						SITUACAO = :Situacao,
						TIPO_CADASTRO = :TipoCadastro,
						DTA_ALTERACAO = :DtaAlteracao,
						CATEGORIA = :Categoria,
						GRUPO = :Grupo,
						SUB_GRUPO = :SubGrupo,
						CLASSE = :Classe,
						FORNECEDOR = :Fornecedor,
						UTILIZACAO = :Utilizacao,
						POSICAO_FISCAL = :PosicaoFiscal,
						UNIDADE_MEDIDA = :UnidadeMedida,
						OBRIGATORIEDADE = :Obrigatoriedade,
						PRAZO_ENTREGA = :PrazoEntrega,
						CONSUMO_MEDIO = :ConsumoMedio,
						CUSTO_MEDIO = :CustoMedio,
						VALOR_ULTIMA_COMPRA = :ValorUltimaCompra,
						CONTROLA_ESTOQUE = :ControlaEstoque,
						APRESENTACAO_COMPRA = :ApresentacaoCompra,
						APRESENTACAO_SOLICITACAO = :ApresentacaoSolicitacao,
						CONTROLA_APROVACAO = :ControlaAprovacao,
						APROVACAO_GRUPO = :AprovacaoGrupo,
						ITEM_ESTOQUE = :ItemEstoque,
						EMPRESA_ITEM = :EmpresaItem,
						TIPO_SERVICO = :TipoServico
					WHERE
						MATERIAL = :OriginalMaterial";

			try
			{
				// The update model merges the new values with the identifier, supplying both the
				// plain names and the Original-prefixed names that the SQL binds. Zero rows
				// matched, for example a stale original key, returns the "nothing updated" message
				// rather than an error.
				if (DbContext.Execute(sql, new GmaMateriaisConsumoEmpUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as BeltaroException with code 412, and the inner
				// exception's full text is appended to the message, so the caller sees the stack
				// trace in the message string.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'GMA_MATERIAIS_CONSUMO_EMP'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
			}
		}
		
		/// <summary>
		/// Exclui um registro em GmaMateriaisConsumoEmp no banco
		/// </summary>
		/// <param name="Material">Filtro para deletar o registro que possui esse parâmetro igual</param>
		/// <param name="transaction">(Opcional) Transação de Banco de Dados</param>
		public string ExcluiRegistroGmaMateriaisConsumoEmp(
			int Material,
			IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM GMA_MATERIAIS_CONSUMO_EMP WHERE MATERIAL = :Material";

			try
			{
				// A model instance is used only as a parameter carrier; only Material is set,
				// because that is the sole bind variable in the DELETE.
				int rows = DbContext.Execute(sql, new GmaMateriaisConsumoEmpModel()
				{
					Material = Material,
				}, transaction);

				if (rows > 0)
				{
					// The count is put into the message, e.g. 1 deleted row gives "1 registro(s)
					// excluído(s) com sucesso".
					return rows + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'GMA_MATERIAIS_CONSUMO_EMP'." + ex.ToString(), null, 412);
			}

		}
		#endregion.
		
		/// <summary>
		/// Returns the MATERIAL codes whose DESCRICAO exactly equals the given text. The match is
		/// plain equality, so case and spacing must match, several codes may come back for one
		/// description, and no match gives an empty sequence.
		/// </summary>
		public IEnumerable<int> ListarMateriais(string descricao, IDbTransaction transaction = null)
		{
			var sql = @"SELECT MATERIAL 
                            FROM GMA_MATERIAIS_CONSUMO_EMP
                           WHERE DESCRICAO = :descricao";

			// The anonymous property name "descricao" must match the ":descricao" bind variable.
			return DbContext.ObterListaScalar<int>(sql, new { descricao }, transaction);
		}
	}
}
