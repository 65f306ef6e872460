using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Contabilidade;

namespace MelveLin.Financeiro.Modulos
{
    public class FinValorIndiceModulo : BaseModulo
    {
        private const string NENHUM_PARAMETRO_INFORMADO = "Nenhum parâmetro informado.";
        private const string EMPRESA_NAO_INFORMADA = "Empresa não informada.";
        private const string INDICE_NAO_INFORMADO = "Índice não informado.";

        private const string DATA_NAO_INFORMADA = "Data não informada.";
        private const string DATA_JA_INFORMADA = "Data já existente.";
        private const string DATA_DIVERGENTE = "Não é possível modificar o valor de outra data.";
        private const string DATA_INICIAL_NAO_INFORMADA = "Data inicial não informada.";
        private const string DATA_FINAL_NAO_INFORMADA = "Data final não informada.";
        private const string DATA_FINAL_INVALIDA = "Data final deve ser maior ou igual que a data inicial.";

        private const string VALOR_NAO_INFORMADO = "Valor não informado.";
        private const string VALOR_INICIAL_NAO_INFORMADO = "Valor inicial do índice não informado.";
        private const string PERC_JUROS_NAO_INFORMADO = "Percentual de juros ao mês não informado.";

        private const string PERIODO_MENSAL_DATA_INVALIDA = "Para índice de período mensal, o dia deve ser sempre 01.";

        readonly FinIndiceFinanceiroModulo? _moduloIndice;
        /// <summary>
        /// Chaining to the other constructor with null runs the base setup and builds the index
        /// module with no context, as new FinIndiceFinanceiroModulo() does.
        /// </summary>
        public FinValorIndiceModulo() : this(null)
        {
        }

        private readonly List<string> _validacoes = new List<string>();
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        public FinValorIndiceModulo(IMelveLinDbContext? dbContext) : base(dbContext)
        {
            _moduloIndice = new FinIndiceFinanceiroModulo(dbContext);
        }

        /// <summary>
        /// Verifica se alguma das validações de objetos executadas por este modulo está populada. Caso esteja joga uma exception.
        /// </summary>
        private void VerificaValidacoes()
        {
            // Validation messages accumulate across the checks of a call. All of them are reported
            // together in one exception, separated by line breaks.
            if (_validacoes.Any())
            {
                var mensagem = string.Join(Environment.NewLine, _validacoes);
                _validacoes.Clear();
                throw new BeltaroParametrosRequestInvalidos(mensagem);
            }
        }

        #region Obtem Registros
        /// <summary>
        /// Retorna a lista de registros da tabela Fin Valor Índice.
        /// </summary>
        /// <param name="empresa">Código da empresa, referente a chave primária da tabela Fin Valor Índice, campo empresa.</param>
        /// <param name="indice">Código do índice financeiro, referente a chave primária da tabela Fin Valor Índice, campo ìndice.</param>
        /// <param name="transaction">Esta propriedade é opcional. Propriedade usada quando se deseja obter registros a mais, apenas para confrontar informações.</param>
        /// <returns></returns>
        public List<FinValorIndiceModel> ObterListaFinValorIndice(int empresa, int indice, IDbTransaction? transaction = null)
        {
            // The company must be positive, while the index code only has to be non-negative, so
            // index 0 is accepted.
            if (empresa <= 0)
                _validacoes.Add(EMPRESA_NAO_INFORMADA);

            // Zero is a valid index code; only negative values are rejected.
            if (indice < 0)
                _validacoes.Add(INDICE_NAO_INFORMADO);


            VerificaValidacoes();


            var stmt = @"SELECT 
						EMPRESA Empresa,
						INDICE Indice,
						DTA_INDICE DtaIndice,
						VAL_INDICE ValIndice
					FROM FIN_VALOR_INDICE
					WHERE EMPRESA = :empresa 
                        AND INDICE = :indice
                    ORDER BY DTA_INDICE";


            // Results are ordered by date, so callers receive the series chronologically.
            return DbContext.ObterLista<FinValorIndiceModel>(stmt, new { empresa, indice }, transaction);
        }

        /// <summary>
        /// Retorna a lista de registros da tabela Fin Valor Índice, dentro de um intervalo de datas informado.
        /// </summary>
        /// <param name="empresa">Código da empresa, referente a chave primária da tabela Fin Valor Índice, campo empresa.</param>
        /// <param name="indice">Código do índice financeiro, referente a chave primária da tabela Fin Valor Índice, campo ìndice.</param>
        /// <param name="transaction">Esta propriedade é opcional. Propriedade usada quando se deseja obter registros a mais, apenas para confrontar informações.</param>
        /// <returns></returns>
        private List<FinValorIndiceModel> ObterIntervaloFinValorIndice(int empresa, int indice, DateTime DtaPeriodoInicial, DateTime DtaPeriodoFinal, IDbTransaction? transaction = null)
        {
            if (empresa <= 0)
                _validacoes.Add(EMPRESA_NAO_INFORMADA);

            if (indice < 0)
                _validacoes.Add(INDICE_NAO_INFORMADO);

            if (DtaPeriodoInicial == DateTime.MinValue)
                _validacoes.Add(DATA_INICIAL_NAO_INFORMADA);

            if (DtaPeriodoFinal == DateTime.MinValue)
                _validacoes.Add(DATA_FINAL_NAO_INFORMADA);

            if (DtaPeriodoInicial != DateTime.MinValue && DtaPeriodoFinal != DateTime.MinValue && DtaPeriodoFinal < DtaPeriodoInicial)
                _validacoes.Add(DATA_FINAL_INVALIDA);

            VerificaValidacoes();

            var stmt = @"SELECT 
						EMPRESA Empresa,
						INDICE Indice,
						DTA_INDICE DtaIndice,
						VAL_INDICE ValIndice
					FROM FIN_VALOR_INDICE
					WHERE EMPRESA = :empresa 
                        AND INDICE = :indice
                        AND DTA_INDICE BETWEEN :DtaPeriodoInicial AND :DtaPeriodoFinal";
            // BETWEEN includes both boundary dates.
            return DbContext.ObterLista<FinValorIndiceModel>(stmt, new { empresa, indice, DtaPeriodoInicial, DtaPeriodoFinal }, transaction);
        }

        /// <summary>
        /// Obtem registro de um Fin Valor Índice a partir de seus parâmetros.
        /// </summary>
        /// <param name="identificadorRegistro">Identificador para procurar o Fin Valor Índice.</param>
        /// <param name="transaction">Esta propriedade é opcional. Propriedade usada quando se deseja obter um registro que ainda não foi ao banco.</param>
        public FinValorIndiceModel ObterRegistroFinValorIndice(FinValorIndiceBaseModel identificadorRegistro, IDbTransaction? transaction = null)
        {
            if (identificadorRegistro == null)
                _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
            else
            {
                if (identificadorRegistro.Empresa <= 0)
                    _validacoes.Add(EMPRESA_NAO_INFORMADA);

                if (identificadorRegistro.Indice < 0)
                    _validacoes.Add(INDICE_NAO_INFORMADO);

                if (identificadorRegistro.DtaIndice == DateTime.MinValue)
                    _validacoes.Add(DATA_NAO_INFORMADA);
            }

            VerificaValidacoes();

            var stmt = @"SELECT 
						EMPRESA Empresa,
						INDICE Indice,
						DTA_INDICE DtaIndice,
						VAL_INDICE ValIndice
					FROM FIN_VALOR_INDICE 
					WHERE 
						EMPRESA = :Empresa
					    AND INDICE = :Indice
					AND DTA_INDICE = :DtaIndice";

            // When no row matches, the result is treated by callers as "not found", as in the
            // duplicate check on insert.
            return DbContext.Obter<FinValorIndiceModel>(stmt, identificadorRegistro, transaction);
        }
        #endregion

        #region Métodos para IUD de registros

         /// <summary>
        /// Valida se o período do índice informado bate com a data informada
        /// </summary>
        private void ValidaPeriodo(FinIndiceFinanceiroBaseModel idIndice, FinIndiceFinanceiroModel? indiceAtual, DateTime DtaIndice, IDbTransaction transaction)
        {
            // The index is read from the database only when the caller did not supply it. Passing
            // one in saves a query per record.
            if (indiceAtual == null)
                indiceAtual = _moduloIndice.ObterRegistroFinIndiceFinanceiro(idIndice, transaction);
            if (indiceAtual != null)
            {
                // For an index with period 'M', only the first day of a month is accepted. Dates
                // on any other day are rejected for both inserts and updates.
                if (indiceAtual.Periodo == 'M' && DtaIndice.Day != 1)
                {
                    _validacoes.Add(PERIODO_MENSAL_DATA_INVALIDA);
                    return;
                }
            }
            else _validacoes.Add(INDICE_NAO_INFORMADO);
        }

        /// <summary>
        /// Cria um registro na tabela Fin Valor Índice.
        /// </summary>
        /// <param name="registro">Registro para ser inserido no banco.</param>
        /// <param name="indiceAtual">Registro de índice, caso seja nulo será procurado no banco. Caso já tenha consultado anteriormente, pode ser útil para evitar uma query desnecessária.</param>
        /// <param name="transaction">Esta propriedade é opcional. Propriedade usada quando se deseja validar a insersão com registros ainda não inseridos no banco.</param>
        public string CriaRegistroFinValorIndice(FinValorIndiceModel registro, FinIndiceFinanceiroModel? indiceAtual = null, IDbTransaction? transaction = null)
        {
            registro = registro != null ? registro : new FinValorIndiceModel();

            if (registro == new FinValorIndiceModel())
                _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
            else
            {
                if (registro.Empresa <= 0)
                    _validacoes.Add(EMPRESA_NAO_INFORMADA);

                if (registro.Indice < 0)
                    _validacoes.Add(INDICE_NAO_INFORMADO);

                if (registro.DtaIndice == DateTime.MinValue)
                    _validacoes.Add(DATA_NAO_INFORMADA);
                else
                    registro.DtaIndice = registro.DtaIndice.Date;

                if (registro.ValIndice <= 0)
                    _validacoes.Add(VALOR_NAO_INFORMADO);


                // The duplicate lookup runs only when the basic fields passed. This avoids
                // querying with an incomplete key.
                if (!_validacoes.Any())
                {
                    // A record already present for the same company, index and day blocks the
                    // insert instead of letting the database reject it.
                    if (ObterRegistroFinValorIndice(new FinValorIndiceBaseModel { Empresa = registro.Empresa, Indice = registro.Indice, DtaIndice = registro.DtaIndice}, transaction) != null)
                        _validacoes.Add(DATA_JA_INFORMADA);
                }

                // The period check runs last so the index is read only when every other check has
                // passed.
                if (!_validacoes.Any())
                {
                    ValidaPeriodo(new FinIndiceFinanceiroBaseModel { Empresa = registro.Empresa, Indice = registro.Indice}, indiceAtual, registro.DtaIndice, transaction);
                }
            }
            VerificaValidacoes();


            var stmt = @"INSERT INTO FIN_VALOR_INDICE (
					    EMPRESA,
					    INDICE,
					    DTA_INDICE,
					    VAL_INDICE)
					VALUES (
					    :Empresa,
					    :Indice,
					    :DtaIndice,
					    :ValIndice)";
            if (DbContext.Execute(stmt, registro, transaction) > 0)
            {
                // The insert is logged with operation "I", using the key "empresa-indice-date" and
                // the new record as both the old and the new value.
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "FIN_VALOR_INDICE", 
                    $"{registro.Empresa}-{registro.Indice}-{registro.DtaIndice}", registro, registro);
                return "Registro gravado com sucesso";
            }
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Cria um intervalo de registros na tabela Fin Valor Índice.
        /// </summary>
        /// <param name="config">Configurações para a criação dos registros.</param>
        /// <param name="transaction">Esta propriedade é opcional. Propriedade usada quando se deseja validar a insersão com registros ainda não inseridos no banco.</param>
        public string CriaIntervaloRegistrosFinValorIndice(CriaIntervaloRegistrosFinValorIndice? config, IDbTransaction? transaction = null)
        {
            config = config != null ? config : new CriaIntervaloRegistrosFinValorIndice();
            FinIndiceFinanceiroModel? indiceAtual = null;
            if (config == null)
                _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
            else
            {
                if (config.Empresa <= 0)
                    _validacoes.Add(EMPRESA_NAO_INFORMADA);

                if (config.Indice < 0)
                    _validacoes.Add(INDICE_NAO_INFORMADO);

                if (config.DtaPeriodoInicial == DateTime.MinValue)
                    _validacoes.Add(DATA_INICIAL_NAO_INFORMADA);

                if (config.DtaPeriodoFinal == DateTime.MinValue)
                    _validacoes.Add(DATA_FINAL_NAO_INFORMADA);

                if (config.DtaPeriodoInicial != DateTime.MinValue && config.DtaPeriodoFinal != DateTime.MinValue && config.DtaPeriodoFinal < config.DtaPeriodoInicial)
                    _validacoes.Add(DATA_FINAL_INVALIDA);

                if (config.ValIndiceInicial <= 0)
                    _validacoes.Add(VALOR_INICIAL_NAO_INFORMADO);

                if (config.PercJurosAoMes <= 0)
                    _validacoes.Add(PERC_JUROS_NAO_INFORMADO);

                if (!_validacoes.Any())
                {
                    // The index is fetched once here so that every generated day reuses it in the
                    // monthly-period check.
                    indiceAtual = _moduloIndice.ObterRegistroFinIndiceFinanceiro(new FinIndiceFinanceiroBaseModel { Empresa = config.Empresa, Indice = config.Indice}, transaction);
                }
            }
            VerificaValidacoes();

            // Only records within the requested range are considered for update; records outside
            // it are left untouched.
            var registrosAtuais = ObterIntervaloFinValorIndice(config.Empresa, config.Indice, config.DtaPeriodoInicial, config.DtaPeriodoFinal) ?? new List<FinValorIndiceModel>();
            // A transaction is opened here only when the caller did not supply one.
            transaction = BeginTransaction(out bool transacaoPropria, transaction);
            // Each day multiplies the value by the 30th root of the monthly factor, so 30
            // consecutive days compound to exactly one month's rate. For example, PercJurosAoMes =
            // 1 gives 1.01^(1/30) ≈ 1.0003317. Starting at 100, the value is about 100.0332 after
            // one day and 101 after thirty days.
            var baseJurosAnual = Math.Pow(((double)config.PercJurosAoMes + 100) / 100, (1.000 / 30));
            // The running value is kept as a full-precision double. Only the stored copy is
            // rounded, so rounding does not compound across days.
            double IndiceAcumulado = (double)config.ValIndiceInicial;
            try
            {
                // Both ends of the range are inclusive and compared as dates without time. A range
                // whose start and end are the same day produces exactly one record.
                for (DateTime dtaIndice = config.DtaPeriodoInicial.Date; dtaIndice <= config.DtaPeriodoFinal.Date; dtaIndice = dtaIndice.AddDays(1))
                {
                    FinValorIndiceModel? regIndice = null;
                    // The stored value is rounded to 8 decimal places. This is taken before the
                    // multiplication at the end of the loop, so the first date receives
                    // ValIndiceInicial unchanged.
                    decimal valIndice = (decimal)Math.Round(IndiceAcumulado, 8);

                    // Existing records are read once before the loop. A date found among them is
                    // overwritten with the computed value, and any other date is inserted, so
                    // re-running over the same range recalculates the series instead of failing on
                    // duplicates.
                    regIndice = registrosAtuais.Find(x => x.DtaIndice.Date == dtaIndice);
                    if (regIndice != null)
                    {
                        regIndice.ValIndice = valIndice;
                        // The identifier uses the loop date, which equals the record's date. This
                        // keeps the check in AlteraRegistroFinValorIndice that refuses a change of
                        // date from rejecting it.
                        AlteraRegistroFinValorIndice(regIndice, new FinValorIndiceBaseModel
                        {
                            Empresa = config.Empresa,
                            Indice = config.Indice,
                            DtaIndice = dtaIndice
                        }, indiceAtual, transaction);
                    }
                    else
                    {
                        // indiceAtual, read once above, is passed on so that each day's period
                        // check does not query the index again.
                        CriaRegistroFinValorIndice(new FinValorIndiceModel
                        {
                            Empresa = config.Empresa,
                            Indice = config.Indice,
                            DtaIndice = dtaIndice,
                            ValIndice = valIndice,
                        }, indiceAtual, transaction);
                    }
                    // The value advances after the current date is written, so date N holds
                    // ValIndiceInicial × base^N.
                    IndiceAcumulado *= baseJurosAnual;
                }
                // When the transaction was opened here, all days are committed together. A single
                // day failing validation or the database call rolls back the whole range.
                CommitTransaction(transacaoPropria, transaction);
            }
            catch (BeltaroParametrosRequestInvalidos ex)
            {
                // Validation errors raised by the inner create or alter calls land here. The whole
                // series is undone before the message is rethrown, unless the caller owns the transaction.
                RollbackTransaction(transacaoPropria, transaction);
                throw new BeltaroException(ex.Message, new StackTrace(ex), null, "", null);
            }

            catch (Exception ex)
            {
                // Any other failure also rolls back everything written so far in the loop.
                RollbackTransaction(transacaoPropria, transaction);
                throw new BeltaroException("Erro ao incluir registro na tabela 'FIN_INDICE_FINANCEIRO'."+ex.ToString(),
                        null, 412, "", null);
            }
            return "Registro(s) gravado(s) com sucesso";
        }
        
        /// <summary>
        /// Atualiza a tabela Fin Valor Índice.
        /// </summary>
        /// <param name="registro">Registro para ser atualizado no banco.</param>
        /// <param name="identificadorRegistro">Identificador do registro a ser atualizado.</param>
        /// <param name="indiceAtual">Registro de índice, caso seja nulo será procurado no banco. Caso já tenha consultado anteriormente, pode ser útil para evitar uma query desnecessária.</param>
        /// <param name="transaction">Esta propriedade é opcional. Propriedade usada quando se deseja atualizar algum registro que ainda não esteja gravado no banco.</param>
        public string AlteraRegistroFinValorIndice(FinValorIndiceModel registro, FinValorIndiceBaseModel? identificadorRegistro, FinIndiceFinanceiroModel? indiceAtual = null, IDbTransaction? transaction = null)
        {
            registro = registro != null ? registro : new FinValorIndiceModel();
            if (identificadorRegistro == null)
                _validacoes.Add(NENHUM_PARAMETRO_INFORMADO);
            else
            {
                if (identificadorRegistro.Empresa <= 0)
                    _validacoes.Add(EMPRESA_NAO_INFORMADA);

                if (identificadorRegistro.Indice < 0)
                    _validacoes.Add(INDICE_NAO_INFORMADO);

                if (identificadorRegistro.DtaIndice == DateTime.MinValue)
                    _validacoes.Add(DATA_NAO_INFORMADA);
                else
                    identificadorRegistro.DtaIndice = identificadorRegistro.DtaIndice.Date;

                if (registro.Empresa <= 0)
                    _validacoes.Add(EMPRESA_NAO_INFORMADA);

                if (registro.Indice < 0)
                    _validacoes.Add(INDICE_NAO_INFORMADO);

                if (registro.DtaIndice == DateTime.MinValue)
                    _validacoes.Add(DATA_NAO_INFORMADA);
                else
                    registro.DtaIndice = registro.DtaIndice.Date;

                if (registro.ValIndice <= 0)
                    _validacoes.Add(VALOR_NAO_INFORMADO);

                // An update may change the value but never move a record to another date. Moving a
                // date requires deleting it and creating it again.
                if (!_validacoes.Any())
                    if (identificadorRegistro.DtaIndice != registro.DtaIndice)
                        _validacoes.Add(DATA_DIVERGENTE);

                if (!_validacoes.Any())
                {
                    // The period rule is checked against the identifier's company and index with
                    // the new date.
                    ValidaPeriodo(new FinIndiceFinanceiroBaseModel {Empresa = identificadorRegistro.Empresa, Indice = identificadorRegistro.Indice }, indiceAtual, registro.DtaIndice, transaction);
                }
            }
            VerificaValidacoes();


            // The current row is read before the update so the audit log can record the previous
            // value next to the new one.
            var valAtual = ObterRegistroFinValorIndice(identificadorRegistro, transaction);

            var stmt = @"UPDATE FIN_VALOR_INDICE SET 
						EMPRESA = :Empresa,
						INDICE = :Indice,
						DTA_INDICE = :DtaIndice,
						VAL_INDICE = :ValIndice
					WHERE
						EMPRESA = :OriginalEmpresa
					AND INDICE = :OriginalIndice
					AND DTA_INDICE = :OriginalDtaIndice";
            try
            {
                // The update model carries both the new fields and the original key. The WHERE
                // clause matches the original key while SET writes the new values.
                if (DbContext.Execute(stmt, new FinValorIndiceUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    // The update is logged with operation "A", with the old and new record.
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "FIN_VALOR_INDICE", 
                            $"{registro.Empresa}-{registro.Indice}-{registro.DtaIndice}", valAtual, registro);
                    return "Registro atualizado com sucesso";
                }
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (BeltaroParametrosRequestInvalidos ex)
            {
                // Validation errors keep their type so callers can still tell them apart from
                // database errors.
                throw new BeltaroParametrosRequestInvalidos(ex.Message);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'FIN_VALOR_INDICE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada."+ex.ToString(),
                        "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Exclui um registro da tabela Fin Valor Índice.
        /// </summary>
        /// <param name="Empresa">Código da empresa, referente a chave primária da tabela Fin Valor Índice, campo empresa.</param>
        /// <param name="Indice">Código do índice financeiro, referente a chave primária da tabela Fin Valor Índice, campo ìndice.</param>
        /// <param name="DtaIndice">Data do índaice financeiro, referente a chave primária da tabela Fin Valor Índice, campo data do índice.</param>
        /// <param name="transaction">Esta propriedade é opcional. Propriedade usada quando se deseja excluir algum registro que ainda não esteja gravado no banco.</param>
        public string ExcluiRegistroFinValorIndice(int Empresa, int Indice, DateTime DtaIndice, IDbTransaction? transaction = null)
        {
            if (Empresa <= 0)
                _validacoes.Add(EMPRESA_NAO_INFORMADA);

            if (Indice < 0)
                _validacoes.Add(INDICE_NAO_INFORMADO);

            if (DtaIndice == DateTime.MinValue)
                _validacoes.Add(DATA_NAO_INFORMADA);


            VerificaValidacoes();


            // The row is read before deletion so its contents can be written to the audit log.
            var valAtual = ObterRegistroFinValorIndice(new FinValorIndiceBaseModel { Empresa = Empresa, Indice = Indice, DtaIndice = DtaIndice}, transaction);

            var stmt = @"DELETE FROM FIN_VALOR_INDICE WHERE EMPRESA = :Empresa
					AND INDICE = :Indice
					AND DTA_INDICE = :DtaIndice";
            try
            {
                int result = DbContext.Execute(stmt, new FinValorIndiceModel { Empresa = Empresa, Indice = Indice, DtaIndice = DtaIndice}, transaction);
                if(result > 0)
                {
                    // The deletion is logged with operation "E", with the removed record as both
                    // the old and the new value.
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "FIN_VALOR_INDICE",
                        $"{Empresa}-{Indice}-{DtaIndice}", valAtual, valAtual);
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                }
                    
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (BeltaroParametrosRequestInvalidos ex)
            {
                throw new BeltaroParametrosRequestInvalidos(ex.Message);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'FIN_VALOR_INDICE'."+ex.ToString(),
                        null, 412, "", null);
            }
        }
    
        /// <summary>
        /// Exclui um registro da tabela Fin Valor Índice.
        /// </summary>
        /// <param name="Empresa">Código da empresa, referente a chave primária da tabela Fin Valor Índice, campo empresa.</param>
        /// <param name="Indice">Código do índice financeiro, referente a chave primária da tabela Fin Valor Índice, campo ìndice.</param>
        /// <param name="transaction">Esta propriedade é opcional. Propriedade usada quando se deseja excluir algum registro que ainda não esteja gravado no banco.</param>
        public string ExcluiTodosRegistrosFinValorIndice(int Empresa, int Indice, IDbTransaction? transaction = null)
        {
            if (Empresa <= 0)
                _validacoes.Add(EMPRESA_NAO_INFORMADA);

            if (Indice < 0)
                _validacoes.Add(INDICE_NAO_INFORMADO);

            VerificaValidacoes();


            // Every date of this company and index is removed in one statement, with no per-record
            // audit log.
            var stmt = @"DELETE FROM FIN_VALOR_INDICE WHERE EMPRESA = :Empresa AND INDICE = :Indice";
            try
            {
                int result = DbContext.Execute(stmt, new FinValorIndiceModel { Empresa = Empresa, Indice = Indice}, transaction);
                if (result > 0)
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (BeltaroParametrosRequestInvalidos ex)
            {
                throw new BeltaroParametrosRequestInvalidos(ex.Message);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'FIN_VALOR_INDICE'."+ex.ToString(),
                        null, 412, "", null);
            }
        }
    
        /// <summary>
        /// Exclui um registro da tabela Fin Valor Índice.
        /// </summary>
        /// <param name="Empresa">Código da empresa, referente a chave primária da tabela Fin Valor Índice, campo empresa.</param>
        /// <param name="Indice">Código do índice financeiro, referente a chave primária da tabela Fin Valor Índice, campo ìndice.</param>
        /// <param name="DtaIndiceInicial">Data inicial o índaice financeiro, referente a chave primária da tabela Fin Valor Índice, campo data do índice.</param>
        /// <param name="DtaIndiceFinal">Data final o índaice financeiro, referente a chave primária da tabela Fin Valor Índice, campo data do índice.</param>
        /// <param name="transaction">Esta propriedade é opcional. Propriedade usada quando se deseja excluir algum registro que ainda não esteja gravado no banco.</param>
        public string ExcluiIntervaloRegistrosFinValorIndice(int Empresa, int Indice, DateTime DtaIndiceInicial, DateTime DtaIndiceFinal, IDbTransaction? transaction = null)
        {
            if (Empresa <= 0)
                _validacoes.Add(EMPRESA_NAO_INFORMADA);

            if (Indice < 0)
                _validacoes.Add(INDICE_NAO_INFORMADO);

            if (DtaIndiceInicial == DateTime.MinValue)
                _validacoes.Add(DATA_INICIAL_NAO_INFORMADA);

            if (DtaIndiceFinal == DateTime.MinValue)
                _validacoes.Add(DATA_FINAL_NAO_INFORMADA);

            if (DtaIndiceInicial != DateTime.MinValue && DtaIndiceFinal != DateTime.MinValue && DtaIndiceFinal < DtaIndiceInicial)
                _validacoes.Add(DATA_FINAL_INVALIDA);


            VerificaValidacoes();

            
            // Both boundary dates are included in the deletion, and no audit log is written for
            // the removed rows.
            var stmt = @"DELETE FROM FIN_VALOR_INDICE WHERE EMPRESA = :Empresa AND INDICE = :Indice AND DTA_INDICE BETWEEN :DtaIndiceInicial AND :DtaIndiceFinal";
            try
            {
                int result = DbContext.Execute(stmt, new {Empresa, Indice, DtaIndiceInicial, DtaIndiceFinal}, transaction);
                if (result > 0)
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (BeltaroParametrosRequestInvalidos ex)
            {
                // Validation errors are rethrown here as BeltaroException, unlike the
                // single-record delete, which keeps the original type.
                throw new BeltaroException(ex.Message, new StackTrace(ex), null, "", null);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'FIN_VALOR_INDICE'."+ex.ToString(),
                        null, 412, "", null);
            }
        }
        #endregion
    }
}
