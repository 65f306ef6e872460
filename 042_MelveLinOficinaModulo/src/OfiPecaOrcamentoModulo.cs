/*
 * Reads and writes OFI_PECA_ORCAMENTO rows through the DbContext inherited from BaseModulo, keying
 * each statement by EMPRESA, REVENDA and CONTATO plus the solicitation and entry numbers. Rows are
 * added in three ways: Insere copies one OFI_PECA_SOLICITADA line, AtualizaPecasRejeitadas copies
 * many at once taking the quote number from OFI_SOLICITACAO, and CriaRegistroOfiPecaOrcamento
 * writes a model the caller built. A row inserted by Insere with the default number -1 is
 * completed later by AlteraNroOrcamento, which looks up the real number in OFI_SOLICITACAO. Every
 * data method takes an optional transaction so callers can run these steps together.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Data.Common;
using System.Linq;
using MelveLin.Geral.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public class OfiPecaOrcamentoModulo : BaseModulo
    {
        #region Consultas SQL
        /// <summary>
        /// Column list aliased to the model's property names, so a mapper can fill
        /// OfiPecaOrcamentoModel by name; it has no WHERE clause, and callers append their own
        /// filter after the trailing space.
        /// </summary>
        public const string SELECT_OFI_PECA_ORCAMENTO = " Select EMPRESA Empresa,\n" +
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  REVENDA Revenda,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  CONTATO Contato,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  NRO_ORCAMENTO NroOrcamento,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  NRO_SOLICITACAO NroSolicitacao,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  NRO_LANCAMENTO NroLancamento,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  MOTIVO_CANCELAMENTO MotivoCancelamento,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  REVENDA_ESTOQUE RevendaEstoque,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  ROMANEIO Romaneio,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  SITUACAO Situacao,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  KIT Kit,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  ITEM_ESTOQUE ItemEstoque,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  QUANTIDADE Quantidade,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  QTD_ALOCADA QtdAlocada,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  VAL_UNITARIO ValUnitario,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  VAL_DESCONTO ValDesconto,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  PER_DESCONTO PerDesconto,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  VAL_AJUSTADO ValAjustado,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  TIPO_DESCONTO TipoDesconto,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  DTA_SOLICITACAO DtaSolicitacao,\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t  DESCRICAO Descricao\n"+
                                                        "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t from OFI_PECA_ORCAMENTO ";
        #endregion Consultas SQL

        public OfiPecaOrcamentoModulo()
        {
        }

        /// <summary>
        /// The context is handed to BaseModulo, which exposes it as DbContext for every query
        /// below.
        /// </summary>
        public OfiPecaOrcamentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        /// <summary>
        /// Sums the net part value over one or more quotes given as a comma-separated string; the
        /// result is nullable because the query can return no row.
        /// </summary>
        public decimal? ValorTotalPecasOrcamento(int Empresa, int Revenda, string NumerosOrcamento,
                                                 DbTransaction transaction = null)
        {
            // Quote numbers are spliced into the SQL text, so each piece is trimmed of spaces and
            // single quotes and kept only if it parses as a long; for example, " 12, '34', x"
            // becomes "12,34". A null input is treated as empty.
            string numerosValidados = string.Join(",", (NumerosOrcamento ?? string.Empty)
                                                       .Split(',')
                                                       .Select(n => n.Trim().Trim('\''))
                                                       .Where(n => long.TryParse(n, out _)));

            // Each row adds QUANTIDADE * VAL_UNITARIO minus VAL_DESCONTO, with a null discount
            // counted as 0; for example, 2 × 50 − 10 adds 90. The inner join counts only quote
            // rows that still have a matching OFI_PECA_SOLICITADA line, and the HAVING clause
            // drops the single aggregate row when the quantities sum to zero.
            string query = $@"select SUM((OPO.QUANTIDADE * OPO.VAL_UNITARIO) - COALESCE(OPO.VAL_DESCONTO,0)) VALOR
                           from OFI_PECA_ORCAMENTO OPO
                           inner join OFI_PECA_SOLICITADA OPS on (OPO.EMPRESA = OPS.EMPRESA 
                                and OPO.REVENDA = OPS.REVENDA 
                                and OPO.CONTATO = OPS.CONTATO 
                                and OPO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO 
                                and OPO.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO)
                          where OPO.EMPRESA = :Empresa
                            and OPO.REVENDA = :Revenda
                            and OPO.NRO_ORCAMENTO in ({numerosValidados})
                         having SUM(OPO.QUANTIDADE) <> 0";

            return DbContext.ExecuteScalar<decimal?>(query, new { Empresa, Revenda }, transaction);
        }

        /// <summary>
        /// Updates from an OfiPecaSolicitadaModel whose property names bind to the placeholders.
        /// NRO_ORCAMENTO is not in the WHERE clause, so every quote row for that solicitation line
        /// is changed.
        /// </summary>
        public void AlteraOfiPecaOrcamento(OfiPecaSolicitadaModel registro, DbTransaction dbTransaction = null)
        {
            string query = @"UPDATE OFI_PECA_ORCAMENTO
						   SET MOTIVO_CANCELAMENTO = :MotivoCancelamento,
					           REVENDA_ESTOQUE = :RevendaEstoque,
					           ROMANEIO = :Romaneio,
					           SITUACAO = :Situacao,
					           KIT = :Kit,
					           ITEM_ESTOQUE = :ItemEstoque,
					           QUANTIDADE = :Quantidade,
					           QTD_ALOCADA = :QtdAlocada,
					           VAL_UNITARIO = :ValUnitario,
					           VAL_DESCONTO = :ValDesconto,
					           PER_DESCONTO = :PerDesconto,
					           VAL_AJUSTADO = :ValAjustado,
					           TIPO_DESCONTO = :TipoDesconto,
					           DTA_SOLICITACAO = :DtaSolicitacao,
					           DESCRICAO = :Descricao,
					           APROVACAO = :Aprovacao
						 WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(query, registro, dbTransaction);
        }

        /// <summary>
        /// Changes only the three price columns and leaves every other column as it was; the
        /// anonymous object's lower-case names must match the lower-case placeholders.
        /// </summary>
        public void AlterarValores(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, decimal vlrUnitario, decimal vlrDesconto, decimal perDesconto, DbTransaction dbTransaction = null)
        {
            string query = @"UPDATE OFI_PECA_ORCAMENTO 
						   SET VAL_UNITARIO = :vlrUnitario, 
                               VAL_DESCONTO = :vlrDesconto, 
                               PER_DESCONTO = :perDesconto
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao
					       AND NRO_LANCAMENTO = :nroLancamento";

            DbContext.Execute(query, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, vlrUnitario, vlrDesconto, perDesconto}, dbTransaction);
        }

        /// <summary>
        /// Like AlteraOfiPecaOrcamento, the key has no NRO_ORCAMENTO, so the line is deleted from
        /// every quote that holds it.
        /// </summary>
        public void ExcluiOfiPecaOrcamento(OfiPecaSolicitadaModel registro, DbTransaction dbTransaction = null)
        {
            string query = @"DELETE FROM OFI_PECA_ORCAMENTO
						 WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(query, registro, dbTransaction);
        }

	    /// <summary>
	    /// Sets SITUACAO to 9 for every part of the contact's quote. The quote number comes from
	    /// ManipulaOrcamentoModulo.BuscaNroOrcamentoSolicitacao, which is called on a new instance
	    /// and is not given dbTransaction.
	    /// </summary>
	    public void AtualizaSituacaoPecasOrcamentoAberturaOS(int Empresa, int Revenda, long Contato, DbTransaction dbTransaction = null)
	    {
	        long NroOrcamento = new ManipulaOrcamentoModulo().BuscaNroOrcamentoSolicitacao(Empresa, Revenda, Contato);

			string query = @"UPDATE OFI_PECA_ORCAMENTO
										SET SITUACAO = 9 
									WHERE
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND CONTATO = :Contato
										AND NRO_ORCAMENTO = :NroOrcamento";

		    DbContext.Execute(query, new {Empresa, Revenda, Contato, NroOrcamento}, dbTransaction);
	    }
		
        /// <summary>
        /// Inserts one quote row copied from the matching OFI_PECA_SOLICITADA line. With the
        /// default pNroOrcamento of -1, the row waits for AlteraNroOrcamento to set the real
        /// number.
        /// </summary>
        public void Insere(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pNroLancamento, int pNroOrcamento = -1, System.Data.IDbTransaction transaction = null)
        {    
            // The quote number is written straight into the text because the copied model has no
            // such property to bind. DESCRICAO and APROVACAO are not copied, so they take the
            // column defaults.
            string query = $@"Insert into OFI_PECA_ORCAMENTO (
									EMPRESA,
									REVENDA,
									CONTATO,
									NRO_ORCAMENTO,
									NRO_SOLICITACAO,
									NRO_LANCAMENTO,
									MOTIVO_CANCELAMENTO,
									REVENDA_ESTOQUE,
									ROMANEIO,
									SITUACAO,
									KIT,
									ITEM_ESTOQUE,
									QUANTIDADE,
									QTD_ALOCADA,
									VAL_UNITARIO,
									VAL_DESCONTO,
									PER_DESCONTO,
									VAL_AJUSTADO,
									TIPO_DESCONTO,
									DTA_SOLICITACAO)
								   Values (
									:Empresa,
									:Revenda,
									:Contato,
									{pNroOrcamento},
									:NroSolicitacao,
									:NroLancamento,
									:MotivoCancelamento,
									:RevendaEstoque,
									:Romaneio,
									:Situacao,
									:Kit,
									:ItemEstoque,
									:Quantidade,
									:QtdAlocada,
									:ValUnitario,
									:ValDesconto,
									:PerDesconto,
									:ValAjustado,
									:TipoDesconto,
									:DtaSolicitacao)";

            // Values for every other placeholder come from this model, which is read through a new
            // OfiPecaSolicitadaModulo without the transaction; that instance's own context decides
            // what it can see.
            OfiPecaSolicitadaModel registro = new OfiPecaSolicitadaModulo().ObterOfiPecaSolicitada(pEmpresa, pRevenda, pContato, pNroSolicitacao, pNroLancamento);

            DbContext.Execute(query, registro, transaction);
        }

        /// <summary>
        /// Finishes rows that Insere left at -1 by copying NRO_ORCAMENTO from the OFI_SOLICITACAO
        /// row with the same company, store, contact and solicitation. Rows that already hold a
        /// real number are not touched. Where no solicitation row matches, the subquery yields
        /// null.
        /// </summary>
        public void AlteraNroOrcamento(int pEmpresa, int pRevenda, long pContato, System.Data.IDbTransaction transaction = null)
        {
            string query = @"Update OFI_PECA_ORCAMENTO Set NRO_ORCAMENTO = 
										(Select OFI_SOLICITACAO.NRO_ORCAMENTO
										 From OFI_SOLICITACAO 
										 Where OFI_PECA_ORCAMENTO.EMPRESA = OFI_SOLICITACAO.EMPRESA
												and OFI_PECA_ORCAMENTO.REVENDA = OFI_SOLICITACAO.REVENDA 
												and OFI_PECA_ORCAMENTO.CONTATO = OFI_SOLICITACAO.CONTATO
												and OFI_PECA_ORCAMENTO.NRO_SOLICITACAO = OFI_SOLICITACAO.NRO_SOLICITACAO)
								   Where EMPRESA = :Empresa
										and REVENDA = :Revenda
										and CONTATO = :Contato
										and NRO_ORCAMENTO = -1";
            
            DbContext.Execute(query, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato}, transaction);
        }

        /// <summary>
        /// Looks up one row by the full key including the quote number; whatever Obter returns when
        /// nothing matches is passed back unchanged.
        /// </summary>
        public OfiPecaOrcamentoModel ObterOfiPecaOrcamento(int empresa, int revenda, long contato, long nroOrcamento, int nroSolicitacao, int nroLancamento, DbTransaction transaction = null)
        {
            string query = @" Select EMPRESA Empresa,
										  REVENDA Revenda,
										  CONTATO Contato,
										  NRO_ORCAMENTO NroOrcamento,
										  NRO_SOLICITACAO NroSolicitacao,
										  NRO_LANCAMENTO NroLancamento,
										  MOTIVO_CANCELAMENTO MotivoCancelamento,
										  REVENDA_ESTOQUE RevendaEstoque,
										  ROMANEIO Romaneio,
										  SITUACAO Situacao,
										  KIT Kit,
										  ITEM_ESTOQUE ItemEstoque,
										  QUANTIDADE Quantidade,
										  QTD_ALOCADA QtdAlocada,
										  VAL_UNITARIO ValUnitario,
										  VAL_DESCONTO ValDesconto,
										  PER_DESCONTO PerDesconto,
										  VAL_AJUSTADO ValAjustado,
										  TIPO_DESCONTO TipoDesconto,
										  DTA_SOLICITACAO DtaSolicitacao,
										  DESCRICAO Descricao
									 from OFI_PECA_ORCAMENTO " +
								  @" where EMPRESA = :empresa 
										and REVENDA = :revenda
										and CONTATO = :contato
                                        and NRO_ORCAMENTO = :nroOrcamento
										and NRO_SOLICITACAO = :nroSolicitacao
										and NRO_LANCAMENTO = :nroLancamento";

            OfiPecaOrcamentoModel registro = DbContext.Obter<OfiPecaOrcamentoModel>(query, new { empresa, revenda, contato, nroOrcamento, nroSolicitacao, nroLancamento }, transaction);
          
           return registro;
        }

		/// <summary>
		/// Copies every part line of the contact's solicitations that already have a quote number
		/// into OFI_PECA_ORCAMENTO, one insert per OFI_PECA_SOLICITADA row, stamping each with
		/// SL.NRO_ORCAMENTO. Nothing checks for rows already present, so running it twice for the
		/// same contact inserts the lines again unless a table constraint rejects them.
		/// </summary>
		public void AtualizaPecasRejeitadas(int empresa, int revenda, long contato, DbTransaction transaction = null)
		{
			string query = @"Insert into OFI_PECA_ORCAMENTO
                         (EMPRESA,REVENDA,CONTATO,NRO_ORCAMENTO,NRO_SOLICITACAO,
                          NRO_LANCAMENTO,MOTIVO_CANCELAMENTO,REVENDA_ESTOQUE,
                          ROMANEIO,SITUACAO,KIT,ITEM_ESTOQUE,QUANTIDADE,
                          QTD_ALOCADA,VAL_UNITARIO,VAL_DESCONTO,PER_DESCONTO,
                          VAL_AJUSTADO,TIPO_DESCONTO,DTA_SOLICITACAO) 
                        select PS.EMPRESA,PS.REVENDA,PS.CONTATO,SL.NRO_ORCAMENTO,
                               PS.NRO_SOLICITACAO,PS.NRO_LANCAMENTO,
                               PS.MOTIVO_CANCELAMENTO,PS.REVENDA_ESTOQUE,
                               PS.ROMANEIO,PS.SITUACAO,PS.KIT,ITEM_ESTOQUE,
                               PS.QUANTIDADE,PS.QTD_ALOCADA,PS.VAL_UNITARIO,
                               PS.VAL_DESCONTO,PS.PER_DESCONTO,PS.VAL_AJUSTADO,
                               PS.TIPO_DESCONTO,PS.DTA_SOLICITACAO
                          from OFI_PECA_SOLICITADA PS
                         inner join OFI_SOLICITACAO SL
                            on (SL.EMPRESA = PS.EMPRESA and
                                SL.REVENDA = PS.REVENDA and
                                SL.CONTATO = PS.CONTATO and
                                SL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO)
                         where SL.EMPRESA = :empresa
                           and SL.REVENDA = :revenda
                           and SL.CONTATO = :contato
                           and SL.NRO_ORCAMENTO IS NOT NULL";

			DbContext.Execute(query, new { empresa, revenda, contato}, transaction);
		}

        /// <summary>
        /// Reports whether any quote row exists for the solicitation line in any quote; when no row
        /// matches, the scalar is null and the method returns false.
        /// </summary>
        public bool ValidaOfiPecaOrcamento(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, System.Data.IDbTransaction dbTransaction = null)
        {
            string query = @" SELECT EMPRESA 
								FROM OFI_PECA_ORCAMENTO 
								WHERE EMPRESA = :empresa 
								  AND REVENDA = :revenda 
								  AND CONTATO = :contato 
								  AND NRO_SOLICITACAO = :nroSolicitacao
								  AND NRO_LANCAMENTO = :nroLancamento ";

            return DbContext.ObterScalar<int?>(query, new { empresa, revenda, contato, nroSolicitacao, nroLancamento }, dbTransaction) != null;
        }

        /// <summary>
        /// Inserts a fully caller-built row, including DESCRICAO and APROVACAO, and reports the
        /// outcome as a message rather than throwing when the affected-row count is zero.
        /// </summary>
        public string CriaRegistroOfiPecaOrcamento(OfiPecaOrcamentoModel registro, System.Data.IDbTransaction transaction = null)
        {
            const string query = @"INSERT INTO ofi_peca_orcamento (
					EMPRESA,
					REVENDA,
					CONTATO,
					NRO_ORCAMENTO,
					NRO_SOLICITACAO,
					NRO_LANCAMENTO,
					MOTIVO_CANCELAMENTO,
					REVENDA_ESTOQUE,
					ROMANEIO,
					SITUACAO,
					KIT,
					ITEM_ESTOQUE,
					QUANTIDADE,
					QTD_ALOCADA,
					VAL_UNITARIO,
					VAL_DESCONTO,
					PER_DESCONTO,
					VAL_AJUSTADO,
					TIPO_DESCONTO,
					DTA_SOLICITACAO,
					DESCRICAO,
					APROVACAO)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:NroOrcamento,
					:NroSolicitacao,
					:NroLancamento,
					:MotivoCancelamento,
					:RevendaEstoque,
					:Romaneio,
					:Situacao,
					:Kit,
					:ItemEstoque,
					:Quantidade,
					:QtdAlocada,
					:ValUnitario,
					:ValDesconto,
					:PerDesconto,
					:ValAjustado,
					:TipoDesconto,
					:DtaSolicitacao,
					:Descricao,
					:Aprovacao)";

            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }
    }
}
