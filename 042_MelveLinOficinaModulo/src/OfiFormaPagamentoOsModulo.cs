/*
 * Reads and writes rows of OFI_FORMA_PAGAMENTO_OS through the DbContext inherited from BaseModulo.
 * Each method builds one SQL statement with Oracle-style named binds and passes it, with a
 * parameter object, to ObterLista, Obter, Execute or ExecuteScalar. Rows are identified by seven
 * columns: EMPRESA, REVENDA, NRO_OS, TIPO_SERVICO_OS, ORIGEM, CONDICAO and NRO_DIAS. Most methods
 * filter on a leading part of that key. Several methods first ask FuncoesGerais, for the row's
 * empresa and revenda, whether SOLICITACOES_OS takes part, and add that column to or leave it out
 * of the statement. A transaction argument is passed straight to DbContext, so callers can group
 * these statements in one unit of work.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
	public class OfiFormaPagamentoOsModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the DbContext constructor, handing BaseModulo a null context.
		/// </summary>
		public OfiFormaPagamentoOsModulo() : this(null)
		{
		}

		public OfiFormaPagamentoOsModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Shared column list for the list queries further down. It has no FROM clause and ends
		/// after VAL_SERVICOS, so a caller can append the optional ", SOLICITACOES_OS" column
		/// directly before adding its own FROM and WHERE.
		/// </summary>
		private static string GetSelectString()
		{
			return @"Select EMPRESA Empresa,
							REVENDA Revenda,
							NRO_OS NroOs,
							TIPO_SERVICO_OS TipoServicoOs,
							ORIGEM Origem,
							CONDICAO Condicao,
							NRO_DIAS NroDias,
							VALOR Valor,
							PERCENTUAL Percentual,
							TITULO Titulo,
							DUPLICATA Duplicata,
							CLIENTE_TITULO ClienteTitulo,
							REVENDA_TITULO RevendaTitulo,
							NRO_PAC NroPac,
							ORCAMENTO_APROVADO OrcamentoAprovado,
							VAL_TAXA_ADICIONAL ValTaxaAdicional,
							VAL_ISS_RETIDO ValIssRetido,
							VAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,
							VAL_PIS_ST ValPisSt,
							VAL_COFINS_ST ValCofinsSt,
							VAL_BASE_CSLL ValBaseCsll,
							VAL_CSLL ValCsll,
							VAL_PECAS ValPecas,
							VAL_SERVICOS ValServicos ";
		}

		/// <summary>
		/// Método para executar a consulta de busca por OfiFormaPagamentoOs cadastradas
		/// </summary>
		public List<OfiFormaPagamentoOsModel> ObterListaOfiFormaPagamentoOs(int empresa, int revenda)
		{
			// The flag is recomputed on every call for this empresa/revenda pair. It decides
			// whether the SOLICITACOES_OS column is selected, so the same model type is filled
			// with or without SolicitacoesOs.
			var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(empresa, revenda);

			// The optional fragment starts with a comma so it can follow VAL_SERVICOS directly.
			// Every row of the empresa/revenda is returned, across all orders, service types and
			// origins.
			var sql = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					NRO_OS NroOs,
					TIPO_SERVICO_OS TipoServicoOs,
					ORIGEM Origem,
					CONDICAO Condicao,
					NRO_DIAS NroDias,
					VALOR Valor,
					PERCENTUAL Percentual,
					TITULO Titulo,
					DUPLICATA Duplicata,
					CLIENTE_TITULO ClienteTitulo,
					REVENDA_TITULO RevendaTitulo,
					NRO_PAC NroPac,
					ORCAMENTO_APROVADO OrcamentoAprovado,
					VAL_TAXA_ADICIONAL ValTaxaAdicional,
					VAL_ISS_RETIDO ValIssRetido,
					VAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,
					VAL_PIS_ST ValPisSt,
					VAL_COFINS_ST ValCofinsSt,
					VAL_BASE_CSLL ValBaseCsll,
					VAL_CSLL ValCsll,
					VAL_PECAS ValPecas,
					VAL_SERVICOS ValServicos
                    " + (encerrarOsPorSolicitacao ? ", SOLICITACOES_OS SolicitacoesOs " : "") + @"
                    FROM OFI_FORMA_PAGAMENTO_OS  WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
			return DbContext.ObterLista<OfiFormaPagamentoOsModel>(sql, new { empresa, revenda});
		}


        /// <summary>
        /// Método para buscar um registro por código do registro OfiFormaPagamentoOs
        /// </summary>
        public OfiFormaPagamentoOsModel ObterRegistroOfiFormaPagamentoOs(OfiFormaPagamentoOsBaseModel identificadorRegistro)
        {
			// The flag is taken from the identifier's Empresa and Revenda, which are also the
			// first two WHERE values below.
			var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(identificadorRegistro.Empresa, identificadorRegistro.Revenda);

			// Matches all seven key columns, binding them by name from the properties of
			// identificadorRegistro (for example :NroDias reads NroDias). It therefore targets at
			// most one row per full key.
			var sql = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					NRO_OS NroOs,
					TIPO_SERVICO_OS TipoServicoOs,
					ORIGEM Origem,
					CONDICAO Condicao,
					NRO_DIAS NroDias,
					VALOR Valor,
					PERCENTUAL Percentual,
					TITULO Titulo,
					DUPLICATA Duplicata,
					CLIENTE_TITULO ClienteTitulo,
					REVENDA_TITULO RevendaTitulo,
					NRO_PAC NroPac,
					ORCAMENTO_APROVADO OrcamentoAprovado,
					VAL_TAXA_ADICIONAL ValTaxaAdicional,
					VAL_ISS_RETIDO ValIssRetido,
					VAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,
					VAL_PIS_ST ValPisSt,
					VAL_COFINS_ST ValCofinsSt,
					VAL_BASE_CSLL ValBaseCsll,
					VAL_CSLL ValCsll,
					VAL_PECAS ValPecas,
					VAL_SERVICOS ValServicos
                    " + (encerrarOsPorSolicitacao? ", SOLICITACOES_OS SolicitacoesOs " : "") + @"
                    FROM OFI_FORMA_PAGAMENTO_OS WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND TIPO_SERVICO_OS = :TipoServicoOs
					AND ORIGEM = :Origem
					AND CONDICAO = :Condicao
					AND NRO_DIAS = :NroDias";

			return DbContext.Obter<OfiFormaPagamentoOsModel>(sql, identificadorRegistro);
		}

		/// <summary>
		/// Método para buscar um registro por código do registro OfiFormaPagamentoOs
		/// </summary>
		public OfiFormaPagamentoOsModel ObterOfiFormaPagamentoOs(int empresa, int revenda, int nroOs, string tipoServicoOs, char origem, int condicao, IDbTransaction dbTransaction = null)
		{
			// Same flag check as the other reads, keyed on the empresa and revenda arguments.
			var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(empresa, revenda);

			// Unlike ObterRegistroOfiFormaPagamentoOs, this WHERE has no NRO_DIAS filter, so rows
			// that differ only in NRO_DIAS all satisfy it. The char origem is bound as the ORIGEM
			// value.
			var sql = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					NRO_OS NroOs,
					TIPO_SERVICO_OS TipoServicoOs,
					ORIGEM Origem,
					CONDICAO Condicao,
					NRO_DIAS NroDias,
					VALOR Valor,
					PERCENTUAL Percentual,
					TITULO Titulo,
					DUPLICATA Duplicata,
					CLIENTE_TITULO ClienteTitulo,
					REVENDA_TITULO RevendaTitulo,
					NRO_PAC NroPac,
					ORCAMENTO_APROVADO OrcamentoAprovado,
					VAL_TAXA_ADICIONAL ValTaxaAdicional,
					VAL_ISS_RETIDO ValIssRetido,
					VAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,
					VAL_PIS_ST ValPisSt,
					VAL_COFINS_ST ValCofinsSt,
					VAL_BASE_CSLL ValBaseCsll,
					VAL_CSLL ValCsll,
					VAL_PECAS ValPecas,
					VAL_SERVICOS ValServicos
                    " + (encerrarOsPorSolicitacao? ", SOLICITACOES_OS SolicitacoesOs " : "") + @"
                    FROM OFI_FORMA_PAGAMENTO_OS WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND NRO_OS = :nroOs
					AND TIPO_SERVICO_OS = :tipoServicoOs
					AND ORIGEM = :origem
					AND CONDICAO = :condicao";

			// The anonymous object's property names match the lowercase bind names in the SQL. The
			// optional transaction lets this read see uncommitted work from the same caller.
			return DbContext.Obter<OfiFormaPagamentoOsModel>(sql, new
			{
				empresa,
				revenda,
				nroOs,
				tipoServicoOs,
				origem,
				condicao
			}, dbTransaction);
		}

		/// <summary>
		/// Método para criar um registro de OfiFormaPagamentoOs
		/// </summary>
		public void CriaRegistroOfiFormaPagamentoOs(OfiFormaPagamentoOsModel registro, DbTransaction transaction = null)
		{
			// The flag must be the same for the column list and the VALUES list below. Both
			// interpolations read this one variable, so the two lists always get the same number
			// of entries.
			var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(registro.Empresa, registro.Revenda);

			// Interpolated verbatim string: only the two {…} ternaries are code. SOLICITACOES_OS
			// and :SolicitacoesOs are added together or not at all. Every other bind name is read
			// from the matching property of registro.
			var sql = $@"INSERT INTO OFI_FORMA_PAGAMENTO_OS (EMPRESA,
					REVENDA,
					NRO_OS,
					TIPO_SERVICO_OS,
					ORIGEM,
					CONDICAO,
					NRO_DIAS,
					VALOR,
					PERCENTUAL,
					TITULO,
					DUPLICATA,
					CLIENTE_TITULO,
					REVENDA_TITULO,
					NRO_PAC,
					ORCAMENTO_APROVADO,
					VAL_TAXA_ADICIONAL,
					VAL_ISS_RETIDO,
					VAL_BASE_PISCOFINS_ST,
					VAL_PIS_ST,
					VAL_COFINS_ST,
					VAL_BASE_CSLL,
					VAL_CSLL,
					VAL_PECAS,
					VAL_SERVICOS
                    {(encerrarOsPorSolicitacao? ", SOLICITACOES_OS " : "")}) VALUES (
                    :Empresa,
					:Revenda,
					:NroOs,
					:TipoServicoOs,
					:Origem,
					:Condicao,
					:NroDias,
					:Valor,
					:Percentual,
					:Titulo,
					:Duplicata,
					:ClienteTitulo,
					:RevendaTitulo,
					:NroPac,
					:OrcamentoAprovado,
					:ValTaxaAdicional,
					:ValIssRetido,
					:ValBasePiscofinsSt,
					:ValPisSt,
					:ValCofinsSt,
					:ValBaseCsll,
					:ValCsll,
					:ValPecas,
					:ValServicos
                    {(encerrarOsPorSolicitacao? ", :SolicitacoesOs " : "")})";

			DbContext.Execute(sql, registro, transaction);
		}

		/// <summary>
		/// Método para alterar um registro de OfiFormaPagamentoOs
		/// </summary>
		public void AlteraRegistroOfiFormaPagamentoOs(OfiFormaPagamentoOsModel registro, OfiFormaPagamentoOsBaseModel identificadorRegistro, DbTransaction transaction = null)
		{
			// The flag is computed from the new values in registro, not from
			// identificadorRegistro. When a row is moved to a different empresa/revenda, the
			// column's inclusion follows the destination.
			var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(registro.Empresa, registro.Revenda);

			// The SET list also rewrites all seven key columns, so an update can move a row to a
			// new key. The WHERE uses the Original* binds so it finds the row by its old key.
			var sql = @"UPDATE OFI_FORMA_PAGAMENTO_OS SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					NRO_OS = :NroOs,
					TIPO_SERVICO_OS = :TipoServicoOs,
					ORIGEM = :Origem,
					CONDICAO = :Condicao,
					NRO_DIAS = :NroDias,
					VALOR = :Valor,
					PERCENTUAL = :Percentual,
					TITULO = :Titulo,
					DUPLICATA = :Duplicata,
					CLIENTE_TITULO = :ClienteTitulo,
					REVENDA_TITULO = :RevendaTitulo,
					NRO_PAC = :NroPac,
					ORCAMENTO_APROVADO = :OrcamentoAprovado,
					VAL_TAXA_ADICIONAL = :ValTaxaAdicional,
					VAL_ISS_RETIDO = :ValIssRetido,
					VAL_BASE_PISCOFINS_ST = :ValBasePiscofinsSt,
					VAL_PIS_ST = :ValPisSt,
					VAL_COFINS_ST = :ValCofinsSt,
					VAL_BASE_CSLL = :ValBaseCsll,
					VAL_CSLL = :ValCsll,
					VAL_PECAS = :ValPecas,
					VAL_SERVICOS = :ValServicos
                    " + (encerrarOsPorSolicitacao? ", SOLICITACOES_OS = :SolicitacoesOs " : "") + @"
                    WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND TIPO_SERVICO_OS = :OriginalTipoServicoOs
					AND ORIGEM = :OriginalOrigem
					AND CONDICAO = :OriginalCondicao
					AND NRO_DIAS = :OriginalNroDias";

			// OfiFormaPagamentoOsUpdateModel combines both objects into one parameter set. It
			// supplies the plain names from registro and the Original* names from
			// identificadorRegistro.
			DbContext.Execute(sql, new OfiFormaPagamentoOsUpdateModel(registro, identificadorRegistro), transaction);
		}

		/// <summary>
		/// Changes only VALOR on the row with the model's full seven-column key. It reports the
		/// outcome as a message instead of throwing when nothing matched.
		/// </summary>
		public string AlteraValorOfiFormaPagamentoOs(OfiFormaPagamentoOsModel model, DbTransaction dbTransaction = null)
		{
			var sql = @"UPDATE OFI_FORMA_PAGAMENTO_OS SET VALOR = :Valor 
                         WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
                           AND NRO_OS = :NroOs
                           AND TIPO_SERVICO_OS = :TipoServicoOs
                           AND ORIGEM = :Origem
					       AND CONDICAO = :Condicao
					       AND NRO_DIAS = :NroDias ";

			var retornoExecute = DbContext.Execute(sql, model, dbTransaction);

			// Execute's return is used as an affected-row count. A key that matches nothing yields
			// 0 and the "Nenhum registro foi atualizado" message.
			if (retornoExecute > 0) return "Registro atualizado com sucesso";
			else return "Nenhum registro foi atualizado";
		}

		/// <summary>
		/// Método para deletar um registro de OfiFormaPagamentoOs
		/// </summary>
		public void DeleteOfiFormaPagamento(int empresa, int revenda, string nroOs, string tipoServicoOs, string origem, IDbTransaction dbTransaction)
		{
			// nroOs and origem are strings here, and each is bound as a single value inside its IN
			// list. CONDICAO and NRO_DIAS are not filtered, so every condition and day-count row
			// under those values is removed.
			var sql = @"Delete from OFI_FORMA_PAGAMENTO_OS 
						 	   where EMPRESA = :empresa 
						 	     and REVENDA = :revenda
							     and NRO_OS  in (:nroOs)
								 and TIPO_SERVICO_OS = :tipoServicoOs 
								 and ORIGEM in (:origem)";

			// The transaction is a required parameter, but the caller may pass null.
			DbContext.Execute(sql, new
			{
				empresa,
				revenda,
				tipoServicoOs,
				nroOs,
				origem
			}, dbTransaction);
		}

		/// <summary>
		/// Returns the largest NRO_DIAS among rows sharing the first six key columns, which is the
		/// latest due-day offset for that condition. For example, rows with 0, 30 and 60 give 60.
		/// </summary>
		public int BuscaNroDiasOfiFormaPagamentoOs(int empresa, int revenda, int nroOs, string tipoServicoOs, char origem, int condicao)
		{
			var sql = @"SELECT MAX(NRO_DIAS)
						  FROM OFI_FORMA_PAGAMENTO_OS
					     WHERE EMPRESA = :empresa
						   AND REVENDA = :revenda 
						   AND NRO_OS = :nroOs 
						   AND TIPO_SERVICO_OS = :tipoServicoOs
						   AND ORIGEM = :origem
						   AND CONDICAO = :condicao";

			return DbContext.ExecuteScalar<int>(sql, new
			{
				empresa,
				revenda,
				nroOs,
				tipoServicoOs,
				origem,
				condicao
			});
		}

		/// <summary>
		/// Lists every origin and condition for one order and service type, using the shared column
		/// list plus the optional column.
		/// </summary>
		public List<OfiFormaPagamentoOsModel> ObterFormaPagamentoPorTipoServico(int empresa, int revenda, int nroOs, string tipoServicoOs, DbTransaction dbTransaction = null)
		{
			var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(empresa, revenda);

			// The appended fragment starts on a new line with "from", which follows the trailing
			// space of GetSelectString or the optional column.
			var sql = GetSelectString() + (encerrarOsPorSolicitacao ? ", SOLICITACOES_OS SolicitacoesOs " : "") + @"
                          from OFI_FORMA_PAGAMENTO_OS
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs
                           and TIPO_SERVICO_OS = :tipoServicoOs";

			return DbContext.ObterLista<OfiFormaPagamentoOsModel>(sql, new { empresa, revenda, nroOs, tipoServicoOs}, dbTransaction);
		}

        public List<OfiFormaPagamentoOsModel> ObterListaFormaPagamentoPorModel(OfiFormaPagamentoOsModel model, DbTransaction dbTransaction = null)
        {
            // The flag uses the model's Empresa and Revenda, which are also bound below.
            var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(model.Empresa, model.Revenda);

            // Binds from the model's properties, so Empresa, Revenda, NroOs, TipoServicoOs and
            // Origem must be set on it.
            var sql = GetSelectString() + (encerrarOsPorSolicitacao ? ", SOLICITACOES_OS SolicitacoesOs " : "") + @"
                          from OFI_FORMA_PAGAMENTO_OS
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS  = :NroOs
                           and TIPO_SERVICO_OS = :TipoServicoOs
                           and ORIGEM = :Origem ";

            // A Condicao of zero or less means "any condition". For example, with Condicao 0 every
            // condition under that origin is returned, while Condicao 5 narrows the result to
            // condition 5.
            if (model.Condicao > 0)
            {
                sql += " and CONDICAO = :Condicao";
            }

            return DbContext.ObterLista<OfiFormaPagamentoOsModel>(sql, model, dbTransaction);
        }

        /// <summary>
        /// Removes all rows for one order and service type, across every origin, condition and day
        /// count.
        /// </summary>
        public void ExcluirPorTipoServico(int empresa, int revenda, int nroOs, string tipoServicoOs, IDbTransaction dbTransaction = null)
		{
			var sql = @"Delete from OFI_FORMA_PAGAMENTO_OS 
						 	   where EMPRESA = :empresa 
						 	     and REVENDA = :revenda
							     and NRO_OS  = :nroOs
								 and TIPO_SERVICO_OS = :tipoServicoOs";

			DbContext.Execute(sql, new
			{
				empresa,
				revenda,
				nroOs,
				tipoServicoOs
			}, dbTransaction);
		}

		/// <summary>
		/// tipoServicoOs is a char here and origem defaults to 'G'. Each row is joined to its
		/// payment condition so that the description and payment type come back with it.
		/// </summary>
		public List<OfiFormaPagamentoOsComDescricaoModel> ObterFormaPagamentoPorOrigem(int empresa, int revenda, int nroOs, char tipoServicoOs, char origem = 'G', DbTransaction dbTransaction = null)
		{
			// The comma join with CP.EMPRESA/CP.CONDICAO in the WHERE works as an inner join. A
			// row whose condition has no FAT_CONDICAO_PAGAMENTO entry for that EMPRESA is left
			// out. The join does not use REVENDA. Results are ordered by NRO_DIAS, earliest due
			// day first.
			var sql = @"Select FP.EMPRESA Empresa,
							   FP.REVENDA Revenda,
							   FP.NRO_OS NroOs,
							   FP.TIPO_SERVICO_OS TipoServicoOs,
							   FP.ORIGEM Origem,
							   FP.CONDICAO Condicao,
							   FP.NRO_DIAS NroDias,
							   FP.VALOR Valor,
							   FP.PERCENTUAL Percentual,
							   FP.TITULO Titulo,
							   FP.DUPLICATA Duplicata,
							   FP.CLIENTE_TITULO ClienteTitulo,
							   FP.REVENDA_TITULO RevendaTitulo,
							   FP.NRO_PAC NroPac,
							   FP.ORCAMENTO_APROVADO OrcamentoAprovado,
							   FP.VAL_TAXA_ADICIONAL ValTaxaAdicional,
							   FP.VAL_ISS_RETIDO ValIssRetido,
							   FP.VAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,
							   FP.VAL_PIS_ST ValPisSt,
							   FP.VAL_COFINS_ST ValCofinsSt,
							   FP.VAL_BASE_CSLL ValBaseCsll,
							   FP.VAL_CSLL ValCsll,
							   FP.VAL_PECAS ValPecas,
							   FP.VAL_SERVICOS ValServicos, 
                               CP.DES_CONDICAO DescricaoCondicao, 
                               CP.TIPO_PAGTO TipoPagamento
                          from OFI_FORMA_PAGAMENTO_OS FP, 
                               FAT_CONDICAO_PAGAMENTO CP 
                         where FP.EMPRESA = :empresa 
                           and FP.REVENDA = :revenda
                           and FP.NRO_OS = :nroOs
                           and FP.TIPO_SERVICO_OS = :tipoServicoOs
                           and FP.ORIGEM = :origem 
                           and CP.EMPRESA = FP.EMPRESA 
                           and CP.CONDICAO = FP.CONDICAO 
                         order by FP.NRO_DIAS";

			return DbContext.ObterLista<OfiFormaPagamentoOsComDescricaoModel>(sql, new
			{
				empresa,
				revenda,
				nroOs,
				tipoServicoOs,
				origem
			}, dbTransaction);
		}

		/// <summary>
		/// Deletes every row of the order, across service types, origins, conditions and day
		/// counts. The transaction is required in the signature.
		/// </summary>
		public void ExcluirPorOs(int empresa, int revenda, int nroOs, IDbTransaction dbTransaction)
		{
			var sql = @"Delete from OFI_FORMA_PAGAMENTO_OS 
						  where EMPRESA = :empresa 
						    and REVENDA = :revenda
						    and NRO_OS  = :nroOs";

			DbContext.Execute(sql, new
			{
				empresa,
				revenda,
				nroOs
			}, dbTransaction);
		}

		/// <summary>
		/// Builds payment info for one order and service type. It returns one ConsultaInfoPagamento
		/// through Obter, although the query itself can produce several rows ordered by CONDICAO.
		/// </summary>
		public ConsultaInfoPagamento ConsultaInfoPagamento(int empresa, int revenda, int nroOs, string tipoServicoOs, IDbTransaction transaction = null)
		{
			// The TIPO_PAGTO filter sits in the ON clause of the outer join. Rows whose condition
			// has another payment type stay in the result with a null TipoPagto instead of being
			// dropped. Banco, NumeroCheque and NumeroParcelasCartao are constant zeros.
			// DtaVencimentoCheque takes the order's DTA_EMISSAO from OFI_ORDEM_SERVICO through a
			// scalar subquery.
			return DbContext.Obter<ConsultaInfoPagamento>(@" SELECT OFPO.EMPRESA Empresa,
																	  OFPO.REVENDA Revenda,
																	  OFPO.NRO_OS NroOs,
																	  FCP.TIPO_PAGTO TipoPagto,
																	  OFPO.CONDICAO Condicao,
																	  OFPO.VALOR Valor,
																	  0 Banco,
																	  0 NumeroCheque,
																	  0 NumeroParcelasCartao,
																	  (SELECT OOS.DTA_EMISSAO FROM OFI_ORDEM_SERVICO OOS
																		WHERE OOS.EMPRESA = :empresa
																		  and OOS.REVENDA = :revenda
																		  and OOS.NRO_OS = :nroOs ) DtaVencimentoCheque
																 from OFI_FORMA_PAGAMENTO_OS OFPO
																 left OUTER JOIN FAT_CONDICAO_PAGAMENTO FCP ON (FCP.EMPRESA = OFPO.EMPRESA
																									and FCP.CONDICAO = OFPO.CONDICAO
																									and FCP.TIPO_PAGTO IN ('P', 'F', 'N', 'T'))
																where OFPO.EMPRESA = :empresa
																  and OFPO.REVENDA = :revenda
																  and OFPO.NRO_OS = :nroOs
																  and OFPO.TIPO_SERVICO_OS = :tipoServicoOs
																order by OFPO.CONDICAO", new { empresa, revenda, nroOs, tipoServicoOs }, transaction);
		}

		// Verifica se ja existe um registro cadastrado
		public bool ExisteRegistro(OfiFormaPagamentoOsModel model, DbTransaction transaction, bool hasCondicao = false)
		{
			// Counts matching rows by the first five key columns, bound from the model's
			// properties.
			var sql = @"select count(0)
                      from OFI_FORMA_PAGAMENTO_OS
                         where EMPRESA = :Empresa 
                           and REVENDA = :Revenda
                           and NRO_OS = :NroOs
                           and TIPO_SERVICO_OS = :TipoServicoOs
                           and ORIGEM = :Origem ";

			// With hasCondicao false, any condition under that origin counts as a match. With
			// true, only the model's Condicao counts.
			if (hasCondicao)
			{
				sql += " and CONDICAO = :Condicao ";
			}

			// Any count above zero means a matching row exists, so duplicates also give true.
			return DbContext.ExecuteScalar<int>(sql, model, transaction) > 0;
		}

		/// <summary>
		/// Busca registros de pagamento na OS connect que ainda não tem os cartões cadastrados no financeiro
		/// </summary>
		public List<PagamentoCartaoOS> ConsultaFormaPagamentoOSConnectSemPagamento(int empresa, int revenda, int os, string tipoServicoOS, IDbTransaction transaction = null)
		{
			// Returns origin-'G' rows of one order and service type that count as card payments
			// but have no linked payment record yet. A row counts as a card payment when either of
			// two things holds. One is that its CONDICAO equals the revenda's configured credit or
			// debit condition while USA_POSCONECT is 'S', with null treated as 'N'. The other is
			// that a FIN_REF_PAGTO_CARTAO entry exists for its condition. The NOT EXISTS drops
			// rows already referenced, by all seven key columns, from FAT_MEIOSPAGAMENTO_TITULO
			// joined to FAT_PAGTO_QRLINX_ITEM. DISTINCT removes the duplicates the two left joins
			// can create. The result is ordered by VALOR.
			return DbContext.ObterLista<PagamentoCartaoOS>(@"select distinct OFPO.EMPRESA Empresa,
																			  OFPO.REVENDA Revenda,
																			  OFPO.NRO_OS OS,
																			  OFPO.TIPO_SERVICO_OS TipoServicoOS,
																			  OFPO.ORIGEM Origem,
																			  OFPO.CONDICAO Condicao,
																			  OFPO.NRO_DIAS NroDias,
																			  OFPO.VALOR Valor
															   from OFI_FORMA_PAGAMENTO_OS OFPO
															   left join (select EMPRESA,
																				 REVENDA,
																				 USA_POSCONECT,
																				 CONDICAO_PAGCRE_POSCONECT,
																				 CONDICAO_PAGDEB_POSCONECT
																			   from GER_REVENDA) GR on (GR.EMPRESA = OFPO.EMPRESA and
																										GR.REVENDA = OFPO.REVENDA and
																										COALESCE(GR.USA_POSCONECT, 'N') = 'S' and
																										(GR.CONDICAO_PAGCRE_POSCONECT = OFPO.CONDICAO or
																										 GR.CONDICAO_PAGDEB_POSCONECT = OFPO.CONDICAO))
															   left join FIN_REF_PAGTO_CARTAO FRPC on (FRPC.EMPRESA = OFPO.EMPRESA and
																									  FRPC.REVENDA = OFPO.REVENDA and
																									  FRPC.CONDICAO = OFPO.CONDICAO)
																where OFPO.EMPRESA = :empresa
																 and OFPO.REVENDA = :revenda
																 and OFPO.NRO_OS = :os
																 and OFPO.ORIGEM = 'G'
																 and OFPO.TIPO_SERVICO_OS = :tipoServicoOS
																 and (GR.EMPRESA is not null or FRPC.EMPRESA is not null)
																 and not exists (select FMT.*
																					from FAT_MEIOSPAGAMENTO_TITULO FMT
																					inner join FAT_PAGTO_QRLINX_ITEM QRLINX on (FMT.EMP_QRLINX = QRLINX.EMPRESA and
																																FMT.REV_QRLINX = QRLINX.REVENDA and
																																FMT.CONTATO_QRLINX = QRLINX.CONTATO and
																																FMT.SEQUENCIA_QRLINX = QRLINX.SEQUENCIA)
																					where FMT.EMP_FORMPAG_OS = OFPO.EMPRESA
																					 and FMT.REV_FORMPAG_OS = OFPO.REVENDA
																					 and FMT.NRO_OS = OFPO.NRO_OS
																					 and FMT.TIPO_SERVICO_OS = OFPO.TIPO_SERVICO_OS
																					 and FMT.ORIGEM_OS = OFPO.ORIGEM
																					 and FMT.CONDICAO_FORMPAG_OS = OFPO.CONDICAO
																					 and FMT.NRO_DIAS_FORMPAG_OS = OFPO.NRO_DIAS)
																ORDER BY OFPO.VALOR", new
			{
				empresa,
				revenda,
				os,
				tipoServicoOS
			}, transaction);
		}

		/// <summary>
		/// Deleta registro na OFI forma pagamento
		/// </summary>
		public void DeletarRegistroOfiFormaPagamentoOsConnect(PagamentoCartaoOS pagamentoCartaoOS, IDbTransaction dbTransaction = null)
		{
			// Deletes exactly one row by the full seven-column key. The OS property of
			// PagamentoCartaoOS supplies NRO_OS.
			var sql = @"DELETE FROM OFI_FORMA_PAGAMENTO_OS
						 	   where EMPRESA = :Empresa 
						 	     and REVENDA = :Revenda
							     and NRO_OS = :OS
								 and TIPO_SERVICO_OS = :TipoServicoOS 
								 and ORIGEM = :Origem
								 and CONDICAO = :Condicao
							     and NRO_DIAS = :NroDias";

			DbContext.Execute(sql, pagamentoCartaoOS, dbTransaction);
		}

		/// <summary>
		/// Atualiza registro na OFI forma pagamento
		/// </summary>
		public void AtualizarRegistroOfiFormaPagamentoOsConnect(PagamentoCartaoOS pagamentoCartaoOS, IDbTransaction dbTransaction = null)
		{
			// Updates only VALOR on the row with the full seven-column key of pagamentoCartaoOS.
			// The bind names match the ones used by the delete above, so the same object serves
			// both calls.
			var sql = @"UPDATE OFI_FORMA_PAGAMENTO_OS SET VALOR = :Valor
						 	   where EMPRESA = :Empresa 
						 	     and REVENDA = :Revenda
							     and NRO_OS = :OS
								 and TIPO_SERVICO_OS = :TipoServicoOS 
								 and ORIGEM = :Origem
								 and CONDICAO = :Condicao
							     and NRO_DIAS = :NroDias";

			DbContext.Execute(sql, pagamentoCartaoOS, dbTransaction);
		}
	}
}
