/*
 * Reads and maintains financial index records in FIN_INDICE_FINANCEIRO, keyed by company and index
 * number. Each public operation first collects input errors in the shared _validacoes list and
 * then calls VerificaValidacoes, which throws them all at once, so SQL runs only after the input
 * passes. Create, update and delete reuse ObterRegistroFinIndiceFinanceiro for existence checks
 * and for the before-image given to the change log. Deletion also checks eight referencing tables
 * and removes the index's rows in FIN_VALOR_INDICE inside one transaction. Two helpers return a
 * hard-coded indexer list chosen by the Marca of a GerRevendaModulo, and a configured selection
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Utils;
using MelveLin.DTO.Models.Financeiro;
using System.Data;
using System.Data.Common;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Instances hold state in _validacoes. Because VerificaValidacoes clears the list whenever it
    /// throws, an instance can still be reused after a rejected call.
    /// </summary>
    public class FinIndiceFinanceiroModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null; every query below goes through DbContext as
        /// the base class exposes it.
        /// </summary>
        public FinIndiceFinanceiroModulo() : this(null)
        {
        }

        /// <summary>
        /// Errors pile up in this list across a call and are thrown together by VerificaValidacoes,
        /// which clears the list before throwing.
        /// </summary>
        private readonly List<string> _validacoes = new List<string>();
        /// <summary>
        /// Writes the change-log entry after an insert, update or delete, and is called only when
        /// the SQL reports affected rows.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public FinIndiceFinanceiroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Messages queued in _validacoes. INDICE_EM_USO has a {0} slot for the comma-separated
        /// table names found by VerificaSeIndiceEstaEmUso, and PERIODO_INVALIDO lists the only two
        /// period codes the checks accept.
        /// </summary>
        private const string NENHUM_PARAMETRO_INFORMADO = "Nenhum parâmetro informado.";
        private const string EMPRESA_NAO_INFORMADA = "Empresa não informada.";
        private const string INDICE_NAO_INFORMADO = "Índice não informado.";
        private const string INDICE_JA_INFORMADO = "Índice já existente.";
        private const string INDICE_DIVERGENTE = "Não é possível modificar outro índice.";
        private const string DESC_INDICE_NAO_INFORMADO = "Descrição do índice não informada.";
        private const string PERIODO_NAO_INFORMADO = "Período não informado.";
        private const string PERIODO_INVALIDO = "Período inválido. Valores possíveis: [ D=Diário, M=Mensal]";
        private const string INDICE_EM_USO = "O índice selecionado não pode ser excluído, pois já está sendo utilizado por: {0}.";
        private const string ALTERAR_INDICE_PARA_MENSAL = "Não é possível modificar índice para período mensal. Há valores gravados.";

        /// <summary>
        /// Joins all pending messages with newlines into one exception; for example, a record with
        /// Empresa 0 and a blank DesIndice yields two lines. Clearing before the throw keeps those
        /// messages from leaking into the next call on the same instance. With no messages it
        /// returns and the caller goes on to its SQL.
        /// </summary>
        private void VerificaValidacoes()
        {
            if (_validacoes.Any())
            {
                var mensagem = string.Join(Environment.NewLine, _validacoes);
                _validacoes.Clear();
                throw new BeltaroParametrosRequestInvalidos(mensagem);
            }
        }

        #region Listagem

        /// <summary>
        /// Returns only index and description for one company, ordered by index, with aliases
        /// matching the response properties. An Empresa of zero or less throws before any query
        /// runs.
        /// </summary>
        public List<ObterListaIndiceFinanceiroRS> ObterListaResumidaIndiceFinanceiro(int empresa, IDbTransaction transaction = null)
        {
            if (empresa <= 0)
            {
                _validacoes.Add(EMPRESA_NAO_INFORMADA);
            }

            VerificaValidacoes();

            var query = @"SELECT 
						INDICE indice,
						DES_INDICE desIndice
					FROM FIN_INDICE_FINANCEIRO
						 WHERE EMPRESA = :empresa 
                    ORDER BY INDICE";

            return DbContext.ObterLista<ObterListaIndiceFinanceiroRS>(query, new
            {
                empresa = empresa
            }, transaction);
        }

        /// <summary>
        /// Same filter and order as the summary list but with every column, each aliased to a
        /// FinIndiceFinanceiroModel property name.
        /// </summary>
        public List<FinIndiceFinanceiroModel> ObterListaFinIndiceFinanceiro(int empresa, IDbTransaction transaction = null)
        {
            if (empresa <= 0)
            {
                _validacoes.Add(EMPRESA_NAO_INFORMADA);
            }

            VerificaValidacoes();

            var query = @"SELECT 
						EMPRESA Empresa,
						INDICE Indice,
						DES_INDICE DesIndice,
						PERIODO Periodo,
						INDEXADOR_FORD IndexadorFord,
						SIMULACAO_PECAS SimulacaoPecas
					FROM FIN_INDICE_FINANCEIRO
						 WHERE EMPRESA = :empresa 
                    ORDER BY INDICE";

            return DbContext.ObterLista<FinIndiceFinanceiroModel>(query, new
            {
                empresa = empresa
            }, transaction);
        }

        #endregion

        #region Obter

        /// <summary>
        /// Loads one record by company and index. Empresa must be positive but Indice only
        /// non-negative, so index 0 is a valid key. A null result means no such record, and the
        /// create and update paths rely on that.
        /// </summary>
        public FinIndiceFinanceiroModel ObterRegistroFinIndiceFinanceiro(FinIndiceFinanceiroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            if (identificadorRegistro == null)
            {
                _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
            }
            else
            {
                if (identificadorRegistro.Empresa <= 0)
                {
                    _validacoes.Add(EMPRESA_NAO_INFORMADA);
                }
                if (identificadorRegistro.Indice < 0)
                {
                    _validacoes.Add(INDICE_NAO_INFORMADO);
                }
            }

            VerificaValidacoes();

            var query = @"SELECT 
						EMPRESA Empresa,
						INDICE Indice,
						DES_INDICE DesIndice,
						PERIODO Periodo,
						INDEXADOR_FORD IndexadorFord,
						SIMULACAO_PECAS SimulacaoPecas
					FROM FIN_INDICE_FINANCEIRO 
					WHERE 
						EMPRESA = :Empresa
					AND INDICE = :Indice";

            // The key object itself is the parameter source, so its Empresa and Indice properties
            // bind :Empresa and :Indice.
            return DbContext.Obter<FinIndiceFinanceiroModel>(query, identificadorRegistro, transaction);
        }

        #endregion

        #region Insere

        /// <summary>
        /// Validates a new record, rejects a key that already exists, inserts it and logs it. When
        /// the insert affects no rows it returns a status text instead of throwing.
        /// </summary>
        public string CriaRegistroFinIndiceFinanceiro(FinIndiceFinanceiroModel registro, IDbTransaction transaction = null)
        {
            if (registro == null)
            {
                _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
            }
            else
            {
                if (registro.Empresa <= 0)
                {
                    _validacoes.Add(EMPRESA_NAO_INFORMADA);
                }
                if (registro.Indice < 0)
                {
                    _validacoes.Add(INDICE_NAO_INFORMADO);
                }
                if (string.IsNullOrWhiteSpace(registro.DesIndice))
                {
                    _validacoes.Add(DESC_INDICE_NAO_INFORMADO);
                }
                // Zero is the unset char value, so a missing period gets its own message rather
                // than the invalid-period one. Only 'D' and 'M' pass, compared case-sensitively.
                if (registro.Periodo == 0)
                {
                    _validacoes.Add(PERIODO_NAO_INFORMADO);
                }
                else if (registro.Periodo != 'D' && registro.Periodo != 'M')
                {
                    _validacoes.Add(PERIODO_INVALIDO);
                }
                // The duplicate lookup runs only when every earlier check passed, so no query is
                // issued with an invalid key. It uses the caller's transaction.
                if (!_validacoes.Any() && ObterRegistroFinIndiceFinanceiro(new FinIndiceFinanceiroBaseModel() { Empresa = registro.Empresa, Indice = registro.Indice }, transaction) != null)
                {
                    _validacoes.Add(INDICE_JA_INFORMADO);
                }
            }

            VerificaValidacoes();

            var queryInsert = @"INSERT INTO FIN_INDICE_FINANCEIRO (
					EMPRESA,
					INDICE,
					DES_INDICE,
					PERIODO,
					INDEXADOR_FORD,
					SIMULACAO_PECAS)
				VALUES (
					:Empresa,
					:Indice,
					:DesIndice,
					:Periodo,
					:IndexadorFord,
					:SimulacaoPecas)";
            // Properties of registro bind the insert parameters by name. The log receives the new
            // record as both the before and after image, since no earlier row exists.
            if (registro != null && DbContext.Execute(queryInsert, registro, transaction) > 0) {
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "FIN_INDICE_FINANCEIRO", $"{registro.Empresa}-{registro.Indice}", registro, registro);
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        #endregion

        #region Altera

        /// <summary>
        /// Updates the row named by identificadorRegistro with the values in registro. Both objects
        /// are checked separately, so a bad key in each can put repeated messages into one
        /// exception.
        /// </summary>
        public string AlteraRegistroFinIndiceFinanceiro(FinIndiceFinanceiroModel registro, FinIndiceFinanceiroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            FinIndiceFinanceiroModel registroAnterior = null;

            if (identificadorRegistro == null || registro == null)
            {
                _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
            }
            else
            {
                if (identificadorRegistro.Empresa <= 0)
                {
                    _validacoes.Add(EMPRESA_NAO_INFORMADA);
                }
                if (identificadorRegistro.Indice < 0)
                {
                    _validacoes.Add(INDICE_NAO_INFORMADO);
                }
                if (registro.Empresa <= 0)
                {
                    _validacoes.Add(EMPRESA_NAO_INFORMADA);
                }
                if (registro.Indice < 0)
                {
                    _validacoes.Add(INDICE_NAO_INFORMADO);
                }
                if (string.IsNullOrWhiteSpace(registro.DesIndice))
                {
                    _validacoes.Add(DESC_INDICE_NAO_INFORMADO);
                }
                if (registro.Periodo == 0)
                {
                    _validacoes.Add(PERIODO_NAO_INFORMADO);
                }
                else if (registro.Periodo != 'D' && registro.Periodo != 'M')
                {
                    _validacoes.Add(PERIODO_INVALIDO);
                }
                // The index number cannot change through an update: key Indice 5 with
                // registro.Indice 6 is rejected. This check and the database lookups below run
                // only when no earlier error was found.
                if (!_validacoes.Any() && identificadorRegistro.Indice != registro.Indice)
                {
                    _validacoes.Add(INDICE_DIVERGENTE);
                }
                if (!_validacoes.Any())
                {
                    // The current row serves both the period rule below and the before-image in
                    // the change log. It stays null when validation failed or the row does not
                    // exist.
                    registroAnterior = this.ObterRegistroFinIndiceFinanceiro(identificadorRegistro, transaction);

                    // Only a switch to 'M' from a different period is guarded. A record stored as
                    // 'D' with any row in FIN_VALOR_INDICE cannot become 'M', while 'M' to 'D', or
                    // 'D' to 'M' with no stored values, is allowed. If the record is missing, the
                    // check is skipped and the update then matches no row.
                    if (registroAnterior != null && registroAnterior.Periodo != registro.Periodo && registro.Periodo == 'M')
                    {
                        var queryConsultVals = @"SELECT COUNT(*) FROM FIN_VALOR_INDICE WHERE EMPRESA = :Empresa AND INDICE = :Indice";
                        // COUNT(*) is read as a long; the model instance here only carries
                        // :Empresa and :Indice.
                        if (this.DbContext.ObterScalar<long>(queryConsultVals, new FinIndiceFinanceiroModel { Empresa = identificadorRegistro.Empresa, Indice = identificadorRegistro.Indice}, transaction) > 0)
                        {
                            _validacoes.Add(ALTERAR_INDICE_PARA_MENSAL);
                        }
                    }
                }
            }

            VerificaValidacoes();

            // SET takes the new values, while WHERE uses the Original parameters, which are fed
            // from the update model built out of registro and identificadorRegistro.
            string queryUpdate = @"UPDATE FIN_INDICE_FINANCEIRO SET 
						EMPRESA = :Empresa,
						INDICE = :Indice,
						DES_INDICE = :DesIndice,
						PERIODO = :Periodo,
						INDEXADOR_FORD = :IndexadorFord,
						SIMULACAO_PECAS = :SimulacaoPecas
					WHERE
						EMPRESA = :OriginalEmpresa
					AND INDICE = :OriginalIndice";
            // Zero affected rows, for example a key that no longer exists, returns the 'nothing
            // updated' text without logging.
            if (registro != null && DbContext.Execute(queryUpdate, new FinIndiceFinanceiroUpdateModel(registro, identificadorRegistro), transaction) > 0) {
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "FIN_INDICE_FINANCEIRO", $"{registro.Empresa}-{registro.Indice}", registroAnterior, registro);
                return "Registro atualizado com sucesso";
            }
            return "Nenhum registro foi atualizado";
        }

        #endregion

        #region Exclui

        /// <summary>
        /// Deletes an index and its stored values in one transaction after confirming nothing
        /// references it. Key errors and in-use errors are gathered before VerificaValidacoes, so
        /// one exception can report both.
        /// </summary>
        public string ExcluiRegistroFinIndiceFinanceiro(int Empresa, int Indice, IDbTransaction transaction = null)
        {
            if (Empresa <= 0)
            {
                _validacoes.Add(EMPRESA_NAO_INFORMADA);
            }
            if (Indice < 0)
            {
                _validacoes.Add(INDICE_NAO_INFORMADO);
            }

            // Runs before the throw so its message joins the others; it queries even when the key
            // checks above have already failed.
            this.VerificaSeIndiceEstaEmUso(Empresa, Indice, transaction);

            VerificaValidacoes();

            // Read before deleting so the log still has the row's contents; it is null if the row
            // is absent.
            var registro = ObterRegistroFinIndiceFinanceiro(new FinIndiceFinanceiroBaseModel() { Empresa = Empresa, Indice = Indice }, transaction);
            // FIN_VALOR_INDICE rows go first so the index row is not removed while values still
            // refer to it.
            string queryDelete = @"DELETE FROM FIN_VALOR_INDICE WHERE EMPRESA = :Empresa AND INDICE = :Indice";
            string queryDelete2 = @"DELETE FROM FIN_INDICE_FINANCEIRO WHERE EMPRESA = :Empresa AND INDICE = :Indice";

            // Reuses the caller's transaction when one is given. The out flag records whether this
            // call opened one and is handed to commit and rollback.
            transaction = BeginTransaction(out bool transacaoLocal, transaction);
            try
            {
                DbContext.Execute(queryDelete, new FinIndiceFinanceiroModel() { Empresa = Empresa, Indice = Indice }, transaction);
                var result = DbContext.Execute(queryDelete2, new FinIndiceFinanceiroModel() { Empresa = Empresa, Indice = Indice }, transaction);
                // Success is judged only by the index-row delete. When it removes nothing, a
                // rollback is requested that also covers the values delete above.
                if (result > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "FIN_INDICE_FINANCEIRO", $"{Empresa}-{Indice}", registro, registro);
                    CommitTransaction(transacaoLocal, transaction);
                    // The message carries the affected-row count, so deleting one row reports 1.
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                }
                RollbackTransaction(transacaoLocal, transaction);
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // When the transaction was opened here, any failure in either delete or in the
                // logging rolls back both deletes, and the cause is appended to the new exception's message.
                RollbackTransaction(transacaoLocal, transaction);
                throw new BeltaroException("Erro ao excluir registro na tabela 'FIN_INDICE_FINANCEIRO'." + ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Adds an in-use message instead of throwing and leaves the throw to the caller's
        /// VerificaValidacoes. UNION ALL stacks one row per referencing row across eight tables,
        /// and DISTINCT reduces them to table names. An index used by three titles and one
        /// PEC_GRUPO row therefore yields a message listing FIN_TITULO and PEC_GRUPO once each.
        /// </summary>
        private void VerificaSeIndiceEstaEmUso(int Empresa, int Indice, IDbTransaction transaction = null)
        {
            var query = @"  SELECT DISTINCT tmp.tabela
                            FROM (
	                            SELECT 'FIN_TITULO' 		 	tabela FROM fin_titulo			  WHERE empresa = :Empresa AND indice = :Indice UNION ALL
	                            SELECT 'FIN_BANCO' 			 	tabela FROM fin_banco			  WHERE empresa = :Empresa AND indice = :Indice UNION ALL
	                            SELECT 'FIN_PARAMETRO'  	 	tabela FROM fin_parametro		  WHERE empresa = :Empresa AND indice = :Indice UNION ALL
	                            SELECT 'FIN_TITULO_ORIGEM' 	 	tabela FROM fin_titulo_origem	  WHERE empresa = :Empresa AND indice = :Indice UNION ALL
	                            SELECT 'PEC_GRUPO' 			 	tabela FROM pec_grupo			  WHERE empresa = :Empresa AND indice = :Indice UNION ALL
	                            SELECT 'VEI_DESPESA_VEICULO' 	tabela FROM vei_despesa_veiculo	  WHERE empresa = :Empresa AND indice = :Indice UNION ALL
	                            SELECT 'VEI_FORMULA_LINHA'	 	tabela FROM vei_formula_linha 	  WHERE empresa = :Empresa AND indice = :Indice UNION ALL
	                            SELECT 'VEI_TIPO_COMERCIALIZACAO' tabela FROM vei_tipo_comercializacao WHERE empresa = :Empresa AND indice = :Indice
	                        ) tmp";
            var usadoEm = DbContext.ObterLista<string>(query, new FinIndiceFinanceiroModel() { Empresa = Empresa, Indice = Indice }, transaction);
            if (usadoEm != null && usadoEm.Any())
            {
                _validacoes.Add(string.Format(INDICE_EM_USO, string.Join(", ", usadoEm))); 
            }
        }

        /// <summary>
        /// Returns indexer codes, not records from this table. It reads Marca from a
        /// GerRevendaModulo built for the given company and Revenda and picks one of two fixed
        /// lists. A blank Marca, or any value other than the two checked, returns null rather than
        /// an empty list.
        /// </summary>
        public List<ObterIndexadorMarcaRS> ObterListaRevendas(int Empresa, int Revenda)
        {
            List<ObterIndexadorMarcaRS> listaRetorno = null;

            // Ajuste para retornar apenas os indexadores das marcas FORD / VW
            var gerRevendaModulo = new GerRevendaModulo(Empresa, Revenda);
            var marca = gerRevendaModulo.Marca;
            if (!string.IsNullOrWhiteSpace(marca))
            {
                // The comparison is exact and case-sensitive. The first list has 19 codes. The
                // second has 30: it keeps all of the first list's codes, words 78 and 96
                // differently, and adds 92 and 101 to 119.
                if (marca == "FORD")
                {
                    listaRetorno = new List<ObterIndexadorMarcaRS>()
                    {
                        new ObterIndexadorMarcaRS() { Codigo = "01", Descricao = "01 - Dólar Referencial Diário - Venda" },
                        new ObterIndexadorMarcaRS() { Codigo = "02", Descricao = "02 - Tx.F.Plan. p/Caminhões" },
                        new ObterIndexadorMarcaRS() { Codigo = "03", Descricao = "03 - Taxa Plano de Capitalização - Ford" },
                        new ObterIndexadorMarcaRS() { Codigo = "04", Descricao = "04 - Taxa Plano de Capitalização - VW" },
                        new ObterIndexadorMarcaRS() { Codigo = "05", Descricao = "05 - UFIR - Unidade Fiscal de Referência" },
                        new ObterIndexadorMarcaRS() { Codigo = "14", Descricao = "14 - IGPM - Índice Geral de Preços do Mercado" },
                        new ObterIndexadorMarcaRS() { Codigo = "20", Descricao = "20 - Tx.F.Plan. p/Autom.,C.Leves e Outros Déb." },
                        new ObterIndexadorMarcaRS() { Codigo = "30", Descricao = "30 - Taxa Referencial Diária - TRD" },
                        new ObterIndexadorMarcaRS() { Codigo = "59", Descricao = "59 - Tx.F.Plan Usados - Land Rover" },
                        new ObterIndexadorMarcaRS() { Codigo = "67", Descricao = "67 - Tx.F.Plan - Volvo" },
                        new ObterIndexadorMarcaRS() { Codigo = "69", Descricao = "69 - Tx.F.Plan - Subaru" },
                        new ObterIndexadorMarcaRS() { Codigo = "71", Descricao = "71 - Tx. Crédito Rotativo" },
                        new ObterIndexadorMarcaRS() { Codigo = "75", Descricao = "75 - Tx.Crédito Rotativo - VW" },
                        new ObterIndexadorMarcaRS() { Codigo = "76", Descricao = "76 - Tx.F.Plan. Importados Dólar - QCID" },
                        new ObterIndexadorMarcaRS() { Codigo = "77", Descricao = "77 - Tx.F.Plan. V.Imp.Ford - Taurus/Ranger/Mondeo" },
                        new ObterIndexadorMarcaRS() { Codigo = "78", Descricao = "78 - Tx.F.Plan. Veíc.Importados VW - Golf/Passat" },
                        new ObterIndexadorMarcaRS() { Codigo = "79", Descricao = "79 - Tx.F.Plan. Explorer a Partir 4 Emb." },
                        new ObterIndexadorMarcaRS() { Codigo = "82", Descricao = "82 - Variação Futura da TR" },
                        new ObterIndexadorMarcaRS() { Codigo = "96", Descricao = "96 - Tx.F.Plan. p/Veículos Usados" },
                    };
                }
                else if (marca == "VW")
                {
                    listaRetorno = new List<ObterIndexadorMarcaRS>()
                    {
                        new ObterIndexadorMarcaRS() { Codigo = "01", Descricao = "01 - Dólar Referencial Diário - Venda" },
                        new ObterIndexadorMarcaRS() { Codigo = "02", Descricao = "02 - Tx.F.Plan. p/Caminhões" },
                        new ObterIndexadorMarcaRS() { Codigo = "03", Descricao = "03 - Taxa Plano de Capitalização - Ford" },
                        new ObterIndexadorMarcaRS() { Codigo = "04", Descricao = "04 - Taxa Plano de Capitalização - VW" },
                        new ObterIndexadorMarcaRS() { Codigo = "05", Descricao = "05 - UFIR - Unidade Fiscal de Referência" },
                        new ObterIndexadorMarcaRS() { Codigo = "14", Descricao = "14 - IGPM - Índice Geral de Preços do Mercado" },
                        new ObterIndexadorMarcaRS() { Codigo = "20", Descricao = "20 - Tx.F.Plan. p/Autom.,C.Leves e Outros Déb." },
                        new ObterIndexadorMarcaRS() { Codigo = "30", Descricao = "30 - Taxa Referencial Diária - TRD" },
                        new ObterIndexadorMarcaRS() { Codigo = "59", Descricao = "59 - Tx.F.Plan Usados - Land Rover" },
                        new ObterIndexadorMarcaRS() { Codigo = "67", Descricao = "67 - Tx.F.Plan - Volvo" },
                        new ObterIndexadorMarcaRS() { Codigo = "69", Descricao = "69 - Tx.F.Plan - Subaru" },
                        new ObterIndexadorMarcaRS() { Codigo = "71", Descricao = "71 - Tx. Crédito Rotativo" },
                        new ObterIndexadorMarcaRS() { Codigo = "75", Descricao = "75 - Tx.Crédito Rotativo - VW" },
                        new ObterIndexadorMarcaRS() { Codigo = "76", Descricao = "76 - Tx.F.Plan. Importados Dólar - QCID" },
                        new ObterIndexadorMarcaRS() { Codigo = "77", Descricao = "77 - Tx.F.Plan. V.Imp.Ford - Taurus/Ranger/Mondeo" },
                        new ObterIndexadorMarcaRS() { Codigo = "78", Descricao = "78 - QCIS Crédito Rotativo - Importados VW" },
                        new ObterIndexadorMarcaRS() { Codigo = "79", Descricao = "79 - Tx.F.Plan. Explorer a Partir 4 Emb." },
                        new ObterIndexadorMarcaRS() { Codigo = "82", Descricao = "82 - Variação Futura da TR" },
                        new ObterIndexadorMarcaRS() { Codigo = "92", Descricao = "92 - QCIS Crédito Rotativo - Importados Seat" },
                        new ObterIndexadorMarcaRS() { Codigo = "96", Descricao = "96 - QCIS Crédito Rotativo - Importados VW/96" },
                        new ObterIndexadorMarcaRS() { Codigo = "101", Descricao = "101 - QCIS Crédito Rotativo - Veículos Usados" },
                        new ObterIndexadorMarcaRS() { Codigo = "105", Descricao = "105 - QCIS Crédito Rotativo - Veículos Valvivia" },
                        new ObterIndexadorMarcaRS() { Codigo = "106", Descricao = "106 - QCIS Crédito Rotativo - Peças" },
                        new ObterIndexadorMarcaRS() { Codigo = "109", Descricao = "109 - QCIS Crédito Rotativo - Caminhões Usados" },
                        new ObterIndexadorMarcaRS() { Codigo = "110", Descricao = "110 - QCIS Crédito Rotativo - Valvivia Usados" },
                        new ObterIndexadorMarcaRS() { Codigo = "111", Descricao = "111 - QCIS Crédito Rotativo - Seat Usados" },
                        new ObterIndexadorMarcaRS() { Codigo = "115", Descricao = "115 - QCIS Crédito Rotativo - QC com bonus" },
                        new ObterIndexadorMarcaRS() { Codigo = "116", Descricao = "116 - QCIS Crédito Rotativo - QC do bonus rotativo" },
                        new ObterIndexadorMarcaRS() { Codigo = "117", Descricao = "117 - QCIS Crédito Rotativo - QC financiamento ICMS" },
                        new ObterIndexadorMarcaRS() { Codigo = "119", Descricao = "119 - QCIS Crédito Rotativo - Multa de confissão DIV" },
                    };
                }
            }

            // Null whenever no list applies, so callers must handle a null result.
            return listaRetorno;
        }

        #region SelRegistro
        /// <summary>
        /// Builds and executes a SelRegistro lookup over the company's indices. It uses a
        /// non-string key and single choice, with fields separated by '.' and records by ','.
        /// </summary>
        public SelRegistro SelRegistroIndice(SelRegistroIndiceRequestModel request)
        {
            SelRegistro sel = new SelRegistro();
            sel.fChaveTipoString = false;
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            sel.fCampoChave = "Índice";
            sel.fCampoDescricao = "Descrição";
            sel.Colunas = new string[] { "Índice", "Descrição" };
            // The display column joins index and description, so index 7 with description X shows
            // as '7 - X'. Rows are ordered by description, unlike the lists above, which order by
            // index.
            sel.fCommandText = @"  SELECT  INDICE Indice,
                                            CONCAT(CONCAT(INDICE, ' - '), DES_INDICE) DesIndice
                                    FROM    FIN_INDICE_FINANCEIRO
                                    WHERE   EMPRESA = :Empresa
                                    ORDER   BY DES_INDICE";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = false;
            sel.fSelecionados = request.Selecionados;
            // The request object is the parameter source, so it must supply the value bound to
            // :Empresa. Prior selections come from request.Selecionados, and execute is called
            // before returning, so the caller receives an already-executed selector.
            sel.Parameters = request;
            sel.execute();
            return sel;
        }
        #endregion
    }
}
