/*
 * Reads and writes rows of FAT_DEVOLUCAO_COMPRA, the purchase-return parameters kept per empresa,
 * revenda and tipo ('D' or 'F'), optionally narrowed by TIPO_TRANSACAO_NF. Every read reuses the
 * shared SQL_SELECT text, appends its own WHERE clause with colon-prefixed named parameters, and
 * passes the optional transaction through to DbContext. ObterFatDevolucaCompraDaRevenda derives
 * the tipo by comparing the revenda's UF with the client's UF. It tries an exact NF match, then a
 * row with a null NF, and throws if neither exists. ManterRegistro looks the row up by empresa,
 * revenda and id, then sends it to the update path or the insert path.
 */
namespace MelveLin.Application.Faturamento.Devolucao
{
    using System.Collections.Generic;
    using System.Data;
    using MelveLin.DTO.Models.Faturamento.Devolucao;
    using MelveLin.Geral;
    using MelveLin.Infra.Modulos;
    using MelveLin.Infra.Interfaces;
    using MelveLin.ExceptionManager;
	using MelveLin.Geral.Modulos;

	public class FatDevolucaoCompraModulo : BaseModulo
	{
        /// <summary>
        /// Chains to the context constructor, passing null as the context.
        /// </summary>
        public FatDevolucaoCompraModulo() : this(null) { }

        /// <summary>
        /// Each column is aliased to the model's property name so the mapper can fill
        /// FatDevolucaoCompraModel. The text ends right after FROM, so every caller appends a WHERE
        /// clause that starts on a new line.
        /// </summary>
        readonly string SQL_SELECT =
                            			@"SELECT 
									ID Id,
									EMPRESA Empresa,
									REVENDA Revenda,
									TIPO Tipo,
									DEPARTAMENTO Departamento,
									TIPO_TRANSACAO TipoTransacao,
									TIPO_TRANSACAO_TRANSF TipoTransacaoTransf,
									CONDICAO_PAGAMENTO CondicaoPagamento,
									NRO_DIAS_PAGAMENTO NroDiasPagamento,
									CONDICAO_PAGAMENTO_TRANSF CondicaoPagamentoTransf,
									NRO_DIAS_PAGAMENTO_TRANSF NroDiasPagamentoTransf,
									IMPOSTOS_FORA_ESTADO ImpostosForaEstado,
									SOMAR_ICMS_IMPORTACAO SomarIcmsImportacao,
									CONSIDERAR_FRETE ConsiderarFrete,
									RECALCULAR_ICMS RecalcularIcms,
									RECALCULAR_ICMS_RETIDO RecalcularIcmsRetido,
									SOMAR_IPI_TOTAL_NF SomarIpiTotalNF,
									TIPO_TRANSACAO_ADJ_PRI TipoTransacaoAdjPri,
									TIPO_TRANSACAO_ADJ_SEG TipoTransacaoAdjSeg,
									TIPO_TRANSACAO_NF TipoTransacaoNf
								FROM FAT_DEVOLUCAO_COMPRA";

        public FatDevolucaoCompraModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<FatDevolucaoCompraModel> ObterListaFatDevolucaoCompra(IDbTransaction transaction = null)
		{
			return DbContext.ObterLista<FatDevolucaoCompraModel>(SQL_SELECT, new { }, transaction);
		}

        public FatDevolucaoCompraModel ObterRegistroFatDevolucaoCompra(FatDevolucaoCompraBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			// The :Id value is read from the Id property of identificadorRegistro.
			string sql = SQL_SELECT + 
					@"
					WHERE 
						ID = :Id";

			return DbContext.Obter<FatDevolucaoCompraModel>(sql, identificadorRegistro, transaction);
        }

		public FatDevolucaoCompraModel ObterRegistroPorTipo(int empresa, int revenda, char tipo, string tipoTransacaoNF, IDbTransaction transaction = null)
		{
			// Zero or negative empresa or revenda is rejected before any SQL is built. The checks
			// run in this order, so the first invalid argument decides the message.
			if (empresa <= 0) throw new BeltaroParametrosRequestInvalidos("Empresa não informada.");
			if (revenda <= 0) throw new BeltaroParametrosRequestInvalidos("Revenda não informada.");
			if (tipo != 'D' && tipo != 'F') throw new BeltaroParametrosRequestInvalidos("Tipo não informado. Valores permitidos 'D' - Dentro da UF (Domicílio) ou 'F' - Fora da UF (Outros Estados).");
			string sql = SQL_SELECT +
					@"
					WHERE EMPRESA = :empresa
						  AND REVENDA = :revenda
						  AND TIPO = :tipo";

			// A null, empty or whitespace NF selects rows whose NF column IS NULL, because "=
			// NULL" never matches in SQL. In that branch the tipoTransacaoNF value is still in the
			// parameter object, but the SQL does not reference it.
			if (string.IsNullOrWhiteSpace(tipoTransacaoNF))
			{
				sql += " AND TIPO_TRANSACAO_NF IS NULL ";
			} 
			else
			{
				sql += " AND TIPO_TRANSACAO_NF = :tipoTransacaoNF ";
			}
			return DbContext.Obter<FatDevolucaoCompraModel>(sql, new { empresa, revenda, tipo, tipoTransacaoNF }, transaction);
		}

		public FatDevolucaoCompraModel ObterRegistroDevolucaoCompraPorId(int empresa, int revenda, int id, IDbTransaction transaction = null)
		{
			// Unlike the tipo lookups, there is no tipo check here, and an id of zero is allowed.
			// ManterRegistro relies on this for records that have no Id yet, which simply find no
			// row.
			if (empresa <= 0) throw new BeltaroParametrosRequestInvalidos("Empresa não informada.");
			if (revenda <= 0) throw new BeltaroParametrosRequestInvalidos("Revenda não informada.");
			string sql = SQL_SELECT +
					@"
					WHERE EMPRESA = :empresa
						  AND REVENDA = :revenda
						  AND ID = :id";
			return DbContext.Obter<FatDevolucaoCompraModel>(sql, new { empresa, revenda, id }, transaction);
		}

		public List<FatDevolucaoCompraModel> ObterListaRegistroPorTipo(int empresa, int revenda, char tipo, IDbTransaction transaction = null)
		{
			if (empresa <= 0) throw new BeltaroParametrosRequestInvalidos("Empresa não informada.");
			if (revenda <= 0) throw new BeltaroParametrosRequestInvalidos("Revenda não informada.");
			if (tipo != 'D' && tipo != 'F') throw new BeltaroParametrosRequestInvalidos("Tipo não informado. Valores permitidos 'D' - Dentro da UF (Domicílio) ou 'F' - Fora da UF (Outros Estados).");
			// Returns every row for the empresa, revenda and tipo, whatever its NF value, so it
			// can return more than one row per NF variant.
			string sql = SQL_SELECT +
					@"
					WHERE EMPRESA = :empresa
						  AND REVENDA = :revenda
						  AND TIPO = :tipo";
			return DbContext.ObterLista<FatDevolucaoCompraModel>(sql, new { empresa, revenda, tipo }, transaction);
		}

		public FatDevolucaoCompraModel ObterFatDevolucaCompraDaRevenda(int empresa, int revenda, int cliente, string TipoTransacaoNf, IDbTransaction transaction = null)
		{
			//Buscando UF da revenda
			var ufRevenda = GerRevendaModulo.GetUF(empresa, revenda);
			// UFs are compared as returned. For example, a revenda in SP and a client in RJ give
			// tipo 'F', while matching UFs keep 'D'.
			var ufCliente = FuncoesGerais.RetornaUFCLiente(empresa, revenda, cliente);

			//Se a UF do cliente for diferente da UF da revenda, então deve ser considerado fora do estado
			var tipo = 'D';
			if (ufRevenda != ufCliente)
			{
				tipo = 'F';
			}
			//buscando FAT_DEVOLUCAO_COMPRA com base na empresa e revenda e na TIPO_TRANSACAO_NF do recebimento
			string sql = SQL_SELECT + 
				@"
					WHERE EMPRESA = :empresa
					  and REVENDA = :revenda
					  and TIPO = :tipo 
					  and TIPO_TRANSACAO_NF = :TipoTransacaoNf ";

			//Caso não encontre, reexecuta à mesma consulta porém com base apenas na empresa, na revenda e na TIPO_TRANSACAO_NF as NULL	
			 var resultado = DbContext.Obter<FatDevolucaoCompraModel>(sql, new { empresa, revenda, tipo, TipoTransacaoNf }, transaction) ?? new FatDevolucaoCompraModel();
			 
			// A null result is replaced with an empty model, so this single Id check covers both
			// "no row" and "row without a positive Id".
			if (resultado.Id <= 0)
			{
				sql = SQL_SELECT + 
				@"
					WHERE EMPRESA = :empresa
					  and REVENDA = :revenda
					  and TIPO = :tipo 
					  and TIPO_TRANSACAO_NF IS NULL ";

				// The fallback keeps the same empresa, revenda and tipo and only relaxes the NF
				// condition to IS NULL.
				resultado = DbContext.Obter<FatDevolucaoCompraModel>(sql, new { empresa, revenda, tipo }, transaction) ?? new FatDevolucaoCompraModel();
			}

			// Se não encontrar o registro, deve emitir um alerta informando que para a empresa e revenda informada não existe o registro FAT_DEVOLUCAO_COMPRA e que deve ser cadastrado pela tela. E interromper o processo. (Recebimento de mercadoria, gerador de NF)
			if (resultado.Id <= 0)
			{
				// The message names Domicílio or Outros Estados from the derived tipo, so the user
				// knows which parameter set to register.
				throw new BeltaroParametrosRequestInvalidos("Parâmetro de devolução de Compra " + (tipo == 'D' ? "Domicílio" : "Outros Estados") + " não encontrado, cadastrar pelo menu: 89900 > Peças > Parâmetros Peças aba Devolução");
			}

			return resultado;
		}
        public string ManterRegistro(FatDevolucaoCompraModel registro, IDbTransaction transaction = null)
		{

			// registro must be non-null, and its Empresa and Revenda must be positive, because the
			// lookup throws otherwise.
			var registroBanco = ObterRegistroDevolucaoCompraPorId(registro.Empresa, registro.Revenda, registro.Id, transaction);

			if (registroBanco != null && registroBanco.Id > 0)
            {
				registro.Id = registroBanco.Id;

				return AlteraRegistroFatDevolucaoCompra(registro, transaction);
			}
			else
			{
				// A record whose Id is not found for its empresa and revenda is inserted under a
				// freshly generated Id. For example, an incoming Id of 7 with no matching row ends
				// up with the next sequence number, not 7.
				return CriaRegistroFatDevolucaoCompra(registro, transaction);
			}
		}

        public string CriaRegistroFatDevolucaoCompra(FatDevolucaoCompraModel registro, IDbTransaction transaction = null)
        {
			// The new ID is requested for table FAT_DEVOLUCAO_COMPRA, column ID, inside the same
			// transaction. It is written back onto registro, so the caller sees the assigned Id
			// after the insert.
			registro.Id = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(1,1,"FAT_DEVOLUCAO_COMPRA", "ID", 1, "",0, transaction);
			string sql =
				@"INSERT INTO FAT_DEVOLUCAO_COMPRA (
					ID,
					EMPRESA,
					REVENDA,
					TIPO,
					DEPARTAMENTO,
					TIPO_TRANSACAO,
					TIPO_TRANSACAO_TRANSF,
					CONDICAO_PAGAMENTO,
					NRO_DIAS_PAGAMENTO,
					CONDICAO_PAGAMENTO_TRANSF,
					NRO_DIAS_PAGAMENTO_TRANSF,
					IMPOSTOS_FORA_ESTADO,
					SOMAR_ICMS_IMPORTACAO,
					CONSIDERAR_FRETE,
					RECALCULAR_ICMS,
					RECALCULAR_ICMS_RETIDO,
					SOMAR_IPI_TOTAL_NF ,
					TIPO_TRANSACAO_ADJ_PRI ,
					TIPO_TRANSACAO_ADJ_SEG,
					TIPO_TRANSACAO_NF)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Tipo,
					:Departamento,
					:TipoTransacao,
					:TipoTransacaoTransf,
					:CondicaoPagamento,
					:NroDiasPagamento,
					:CondicaoPagamentoTransf,
					:NroDiasPagamentoTransf,
					:ImpostosForaEstado,
					:SomarIcmsImportacao,
					:ConsiderarFrete,
					:RecalcularIcms,
					:RecalcularIcmsRetido,
					:SomarIpiTotalNF,
					:TipoTransacaoAdjPri,
					:TipoTransacaoAdjSeg,
					:TipoTransacaoNf)";
			// The outcome is reported as a message string, not as an exception, so a zero row
			// count still returns normally.
			if(DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				return "Nenhum registro foi gravado";
			}
        }

        public string AlteraRegistroFatDevolucaoCompra(FatDevolucaoCompraModel registro, IDbTransaction transaction = null)
        {
			// Rejects a missing Id before building the key model. That key model makes the update
			// target the row whose current ID equals registro.Id.
			if (registro.Id <= 0)
			{
				throw new BeltaroParametrosRequestInvalidos("Id do registro não informado.");
			}

			return AlteraRegistroFatDevolucaoCompra(registro, new FatDevolucaoCompraBaseModel() { Id = registro.Id }, transaction);
        }

        /// <summary>
        /// SET also writes ID from :Id, while WHERE matches :OriginalId. Both come from the
        /// combined update model built from registro and identificadorRegistro, so the key being
        /// matched and the key being written are separate parameters.
        /// </summary>
        public string AlteraRegistroFatDevolucaoCompra(FatDevolucaoCompraModel registro, FatDevolucaoCompraBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			string query = $@"UPDATE FAT_DEVOLUCAO_COMPRA SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						TIPO = :Tipo,
						DEPARTAMENTO = :Departamento,
						TIPO_TRANSACAO = :TipoTransacao,
						TIPO_TRANSACAO_TRANSF = :TipoTransacaoTransf,
						CONDICAO_PAGAMENTO = :CondicaoPagamento,
						NRO_DIAS_PAGAMENTO = :NroDiasPagamento,
						CONDICAO_PAGAMENTO_TRANSF = :CondicaoPagamentoTransf,
						NRO_DIAS_PAGAMENTO_TRANSF = :NroDiasPagamentoTransf,
						IMPOSTOS_FORA_ESTADO = :ImpostosForaEstado,
						SOMAR_ICMS_IMPORTACAO = :SomarIcmsImportacao,
						CONSIDERAR_FRETE = :ConsiderarFrete,
						RECALCULAR_ICMS = :RecalcularIcms,
						RECALCULAR_ICMS_RETIDO = :RecalcularIcmsRetido,
						SOMAR_IPI_TOTAL_NF = :SomarIpiTotalNF,
						TIPO_TRANSACAO_ADJ_PRI = :TipoTransacaoAdjPri,
						TIPO_TRANSACAO_ADJ_SEG = :TipoTransacaoAdjSeg,
						TIPO_TRANSACAO_NF = :TipoTransacaoNF
					WHERE
						ID = :OriginalId";

			try
			{
				if (DbContext.Execute(query, new FatDevolucaoCompraUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (System.Exception e)
			{
				// Any failure is rethrown as a BeltaroException with code 412. The original
				// exception text is appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_DEVOLUCAO_COMPRA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
			}
        }

        public string ExcluiRegistroFatDevolucaoCompra(int Id, IDbTransaction transaction = null)
        {
			string query = $@"DELETE FROM FAT_DEVOLUCAO_COMPRA WHERE ID = :Id";

			try
			{
				// A model carrying only Id serves as the parameter object, because the statement
				// binds only :Id.
				var qtdLinhasAlteradas = DbContext.Execute(query, new FatDevolucaoCompraModel() { Id = Id }, transaction);
				if (qtdLinhasAlteradas > 0)
				{
					// The message includes the affected row count, for example "1 registro(s)
					// excluído(s) com sucesso".
					return qtdLinhasAlteradas.ToString() + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (System.Exception e)
			{
				// As in the update, any exception is wrapped into a BeltaroException with code 412
				// and the original exception text.
				throw new BeltaroException("Erro ao excluir registro na tabela 'FAT_DEVOLUCAO_COMPRA'." + e.ToString(), null, 412);
			}
        }
    }
}
