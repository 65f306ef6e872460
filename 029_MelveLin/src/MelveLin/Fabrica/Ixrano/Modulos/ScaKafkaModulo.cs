/*
 * Reads and writes SCA_KAFKA, a table of Kafka message rows. Each row carries a STATUS, an attempt
 * counter TENTATIVA and a next-attempt time. The module also answers lookups on the SCA_OFI_*
 * workshop tables. Each method builds an SQL string with colon-prefixed parameters and runs it
 * through the inherited DbContext, passing on the optional transaction so several calls can share
 * one unit of work. The queue rows move through a cycle: the pending query selects unprocessed
 * rows with a non-negative counter and error rows whose retry is due, the success and error
 * updates record the outcome, the reset clears the counter, and the increment moves negative
 * counters up toward zero. Date values are written into the SQL as literals by
 * CNPUtils.DataHoraPSql for the configured database dialect.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using System.Data;
using MelveLin.Utils;
using Dominios = MelveLin.DTO.Dominios;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	/// <summary>
	/// Status codes used here follow the labels in ObterListaScaKafkaFiltroForm: 0 not processed, 1
	/// processed, 2 integration error.
	/// </summary>
	public class ScaKafkaModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the context constructor with null, so the context handed to BaseModulo is
		/// null.
		/// </summary>
		public ScaKafkaModulo() : this(null) { }

		/// <summary>
		/// Returned by every update method here that reports success by message.
		/// </summary>
		private readonly string msgSucesso = "Registro atualizado com sucesso";

		public ScaKafkaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// The :IdKafka parameter is bound from the passed identifier object, so only its key value
		/// matters here.
		/// </summary>
		public ScaKafkaModel ObterRegistroScaKafka(ScaKafkaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string comando = (@"SELECT ID_KAFKA IdKafka,
                               DTA_LOG DtaLog,
                               EMPRESA Empresa,
                               REVENDA Revenda,
                               TENTATIVA Tentativa,
                               DTA_BRIRAZO_TENTATIVA DtaBrirazoTentativa,
                               STATUS Status,
                               ID_EVENTO IdEvento,
                               MENSAGEM_KAFKA MensagemKafka,
                               KEY_KAFKA KeyKafka,
                               HEADER_KAFKA HeaderKafka,
                               MENSAGEM_INTEGRACAO MensagemIntegracao
                          FROM SCA_KAFKA
                         WHERE ID_KAFKA = :IdKafka");

			return DbContext.Obter<ScaKafkaModel>(comando, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Unfiltered read of the whole table; the result size grows with the queue.
		/// </summary>
		public List<ScaKafkaModel> ObterListaScaKafka(IDbTransaction transaction = null)
		{
			string comando = (@"SELECT ID_KAFKA IdKafka,
                               DTA_LOG DtaLog,
                               EMPRESA Empresa,
                               REVENDA Revenda,
                               TENTATIVA Tentativa,
                               DTA_BRIRAZO_TENTATIVA DtaBrirazoTentativa,
                               STATUS Status,
                               ID_EVENTO IdEvento,
                               MENSAGEM_KAFKA MensagemKafka,
                               KEY_KAFKA KeyKafka,
                               HEADER_KAFKA HeaderKafka,
                               MENSAGEM_INTEGRACAO MensagemIntegracao
                          FROM SCA_KAFKA");

			return DbContext.ObterLista<ScaKafkaModel>(comando, null, transaction, true);
		}

		/// <summary>
		/// Picks the rows that are due for processing for one organisation, matched on
		/// HEADER_KAFKA. A status 0 row needs TENTATIVA &gt;= 0, so a row with a negative counter
		/// is held back until IncrementaScaKafkaTentativa raises it to zero. A status 2 row is
		/// retried while TENTATIVA &lt;= tentativas: with tentativas 3, a row at 3 is still picked
		/// and a row at 4 is not. The inner join drops rows whose ID_EVENTO has no
		/// SCA_EVENTOS_KAFKA entry. Ordering puts status 0 before status 2, then groups by key and
		/// follows each event's ORD_PROC.
		/// </summary>
		public List<ScaKafkaModel> ObterListaScaKafka(string OrganizacaoIdDd, int tentativas, IDbTransaction transaction = null)
		{
			// The cut-off time is the application server's DateTime.Now, formatted for the
			// configured database dialect. An error row whose DTA_BRIRAZO_TENTATIVA is null never
			// passes the <= comparison, so it is never retried from here.
			string comando = (@$"SELECT sk.ID_KAFKA IdKafka,
                                sk.DTA_LOG DtaLog,
                                sk.EMPRESA Empresa,
                                sk.REVENDA Revenda,
                                sk.TENTATIVA Tentativa,
                                sk.DTA_BRIRAZO_TENTATIVA DtaBrirazoTentativa,
                                sk.STATUS Status,
                                sek.ID_EVENTO IdEvento,
                                sk.MENSAGEM_KAFKA MensagemKafka,
                                sk.KEY_KAFKA KeyKafka,
                                sk.HEADER_KAFKA HeaderKafka,
                                sk.MENSAGEM_INTEGRACAO MensagemIntegracao
                           FROM SCA_KAFKA sk
                           INNER JOIN SCA_EVENTOS_KAFKA sek on
                                ( sek.ID_EVENTO = sk.ID_EVENTO )
                          WHERE HEADER_KAFKA = :OrganizacaoIdDd
                            AND (( STATUS = 0 
                            AND TENTATIVA >= 0 ) 
                             OR ( STATUS = 2 
                            AND TENTATIVA <= {tentativas} 
                            AND  DTA_BRIRAZO_TENTATIVA <= {CNPUtils.DataHoraPSql(DateTime.Now, ConexaoDat.BancoDados)}))
                          ORDER BY sk.STATUS, sk.KEY_KAFKA ASC, sek.ORD_PROC");

			// Only OrganizacaoIdDd is bound. The attempt limit is an int written directly into the
			// text.
			return DbContext.ObterLista<ScaKafkaModel>(comando, new { OrganizacaoIdDd }, transaction);
		}

		/// <summary>
		/// Inserts all twelve columns from the model's properties. A zero row count is reported in
		/// the returned text, not by an exception.
		/// </summary>
		public string CriaRegistroScaKafka(ScaKafkaModel registro, IDbTransaction transaction = null)
		{
			string comando = (@"INSERT INTO SCA_KAFKA (ID_KAFKA,
                                               DTA_LOG,
                                               EMPRESA,
                                               REVENDA,
                                               TENTATIVA,
                                               DTA_BRIRAZO_TENTATIVA,
                                               STATUS,
                                               ID_EVENTO,
                                               MENSAGEM_KAFKA,
                                               KEY_KAFKA,
                                               HEADER_KAFKA,
                                               MENSAGEM_INTEGRACAO)
                                       VALUES (:IdKafka,
                                               :DtaLog,
                                               :Empresa,
                                               :Revenda,
                                               :Tentativa,
                                               :DtaBrirazoTentativa,
                                               :Status,
                                               :IdEvento,
                                               :MensagemKafka,
                                               :KeyKafka,
                                               :HeaderKafka,
                                               :MensagemIntegracao)");

			if (DbContext.Execute(comando, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Lists queue rows logged between the start and end bounds, inclusive through BETWEEN. The
		/// bounds come from PrimeiraHora and UltimaHora applied to the request's dates. The left
		/// join keeps rows with no matching attendance, giving them a null NroOs. Each extra
		/// attendance row that matches the same key, empresa and revenda repeats the queue row.
		/// </summary>
		public List<ScaKafkaNroOsResult> ObterListaScaKafkaPorData(ScaFilaProcFiltroDataRequest filtroData, IDbTransaction transaction = null)
		{
			string comando = (@$"SELECT sk.ID_KAFKA IdKafka,
						sk.DTA_LOG DtaLog,
						sk.EMPRESA Empresa,
						sk.REVENDA Revenda,
						sk.TENTATIVA Tentativa,
						sk.STATUS Status,
						sk.ID_EVENTO IdEvento,
						sk.MENSAGEM_KAFKA MensagemKafka,
						sk.KEY_KAFKA KeyKafka,
						sk.HEADER_KAFKA HeaderKafka,
						sk.MENSAGEM_INTEGRACAO MensagemIntegracao,
						soa.NRO_OS NroOs
						FROM SCA_KAFKA sk
						left join SCA_OFI_ATENDIMENTO soa on (sk.KEY_KAFKA = soa.WORKORDER_ID
						and sk.EMPRESA = soa.EMPRESA
						and sk.REVENDA = soa.REVENDA)
						WHERE sk.DTA_LOG
						BETWEEN 
							   {CNPUtils.DataHoraPSql(filtroData.DataInicio.PrimeiraHora(), ConexaoDat.BancoDados)} AND
							   {CNPUtils.DataHoraPSql(filtroData.DataFinal.UltimaHora(), ConexaoDat.BancoDados)}");

			return DbContext.ObterLista<ScaKafkaNroOsResult>(comando, filtroData, transaction);
		}

		/// <summary>
		/// Same date window as ObterListaScaKafkaPorData, but STATUS comes back as a text label
		/// (null for a code other than 0, 1 or 2). The event name comes from the inner join, so
		/// rows without an event entry are dropped. Optional filters are appended before the
		/// ordering.
		/// </summary>
		public List<ScaKafkaNroOsResult> ObterListaScaKafkaFiltroForm(ScaFilaProcFiltroFormularioRequest filtroFormulario, IDbTransaction transaction = null)
		{
			string comando = (@$"SELECT sk.ID_KAFKA IdKafka,
						sk.DTA_LOG DtaLog,
						sk.EMPRESA Empresa,
						sk.REVENDA Revenda,
						sk.TENTATIVA Tentativa,
						case sk.STATUS
                            when 0 then 'Não processado'
                            when 1 then 'Processado'
                            when 2 then 'Erro Integração'
                        end Status,
						sek.EVENTO_KAFKA EventoKafka,
						sk.MENSAGEM_KAFKA MensagemKafka,
						sk.KEY_KAFKA KeyKafka,
						sk.HEADER_KAFKA HeaderKafka,
						sk.MENSAGEM_INTEGRACAO MensagemIntegracao,
						soa.NRO_OS NroOs
						FROM SCA_KAFKA sk
						INNER JOIN SCA_EVENTOS_KAFKA sek on
                                (sek.ID_EVENTO = sk.ID_EVENTO)
						left join SCA_OFI_ATENDIMENTO soa on 
                                (sk.KEY_KAFKA = soa.WORKORDER_ID
						and sk.EMPRESA = soa.EMPRESA
						and sk.REVENDA = soa.REVENDA)
						WHERE sk.DTA_LOG
							BETWEEN 
							   {CNPUtils.DataHoraPSql(filtroFormulario.DataInicio.PrimeiraHora(), ConexaoDat.BancoDados)} AND
							   {CNPUtils.DataHoraPSql(filtroFormulario.DataFinal.UltimaHora(), ConexaoDat.BancoDados)}");

			// A null Status means no status filter. When set, :Status is bound from the request
			// and compared with the numeric column, not the label.
			if (filtroFormulario.Status != null)
			{
				comando += " AND sk.STATUS = :Status";
			}

			// A null EventoKafka means every event is returned.
			if (filtroFormulario.EventoKafka != null)
			{
				comando += " AND sek.EVENTO_KAFKA = :EventoKafka";
			}

			// Must be appended after every AND condition, because the filters above are plain
			// string concatenation.
			comando += " ORDER BY sk.DTA_LOG DESC, sk.KEY_KAFKA ASC, sek.EVENTO_KAFKA ASC";

			return DbContext.ObterLista<ScaKafkaNroOsResult>(comando, filtroFormulario, transaction);
		}

		/// <summary>
		/// Searches the system log for descriptions that contain the work order id anywhere, newest
		/// sequence first. Being a substring match, id 12 also finds entries mentioning 123. A null
		/// WorkOrderId inside the request interpolates as empty, giving the pattern %% and so every
		/// non-null description. The inner joins require a process and operation entry; exception
		/// detail is optional through the left join.
		/// </summary>
		public List<LogFilaProcResult> ObtemLogFilaProc(ScaFilaProcBuscarLog WorkOrderId, IDbTransaction transaction = null)
		{
			string comando = (@$"select sl.SEQUENCIA Sequencia,
                        sl.DTA_LOG Dtalog,
                        sl.DESCRICAO Acao,
                        case sl.SEVERIDADE
                        when 0 then 'Emergência'
                        when 1 then 'Alerta'
                        when 2 then 'Crítico'
                        when 3 then 'Erro'
                        when 4 then 'Aviso'
                        when 5 then 'Notificação'
                        when 6 then 'Informação'
                        when 7 then 'Debug'
                        end DesSeveridade,
                        spl.DESCRICAO DesProcesso,
                        sol.DESCRICAO DesSequencia,
                        sle.MESSAGE_EXCEPTION Detalhamento
                        from SIS_LOG sl
                        inner join SIS_PROCESSO_LOG spl
                        on spl.PROCESSO = sl.PROCESSO
                        inner join SIS_OPERACAO_LOG sol
                        on sol.PROCESSO = sl.PROCESSO
                        and sol.OPERACAO = sl.OPERACAO
                        left join SIS_LOG_EXCECAO sle
                        on sle.SEQUENCIA = sl.SEQUENCIA
                        where sl.DESCRICAO like :Filtro
                        order by sl.SEQUENCIA desc");

			return DbContext.ObterLista<LogFilaProcResult>(comando, new { Filtro = $"%{WorkOrderId.WorkOrderId}%" }, transaction: transaction);
		}

		/// <summary>
		/// Rewrites every column, ID_KAFKA included, on the row found by :OriginalIdKafka, so the
		/// key itself can be changed. The combined update model supplies both the new values and
		/// the original key. Zero rows affected returns a message. A database error is rethrown as
		/// a BeltaroException with status 412 and the inner exception text.
		/// </summary>
		public string AlteraRegistroScaKafka(ScaKafkaModel registro, ScaKafkaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Assigns the truncated text back onto the caller's model, so the caller sees the
			// 500-character value after the call.
			registro.MensagemIntegracao = registro.MensagemIntegracao.Truncate(500);

			string comando = (@"UPDATE SCA_KAFKA SET ID_KAFKA = :IdKafka,
                                             DTA_LOG = :DtaLog,
                                             EMPRESA = :Empresa,
                                             REVENDA = :Revenda,
                                             TENTATIVA = :Tentativa,
                                             DTA_BRIRAZO_TENTATIVA = :DtaBrirazoTentativa,
                                             STATUS = :Status,
                                             ID_EVENTO = :IdEvento,
                                             MENSAGEM_KAFKA = :MensagemKafka,
                                             KEY_KAFKA = :KeyKafka,
                                             HEADER_KAFKA = :HeaderKafka,
                                             MENSAGEM_INTEGRACAO = :MensagemIntegracao
                         WHERE ID_KAFKA = :OriginalIdKafka");
			try
			{
				// The combined update model supplies both the new values and the original key.
				if (DbContext.Execute(comando, new ScaKafkaUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return msgSucesso;

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_KAFKA'." +
					"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
					statusCode: 412);
			}

		}

		/// <summary>
		/// Records a handled message: sets STATUS (default 1, processed), the company fields and
		/// the message, leaving TENTATIVA and the retry time unchanged. Unlike
		/// AlteraRegistroScaKafka, a missing row throws with status 412 instead of returning a
		/// message.
		/// </summary>
		public string AlteraRegistroScaKafkaSucesso(long idKafka, int empresa, int revenda, string mensagemIntegracao, int status = 1, IDbTransaction transaction = null)
		{
			mensagemIntegracao = mensagemIntegracao.Truncate(500);

			string comando = (@"UPDATE SCA_KAFKA SET EMPRESA = :Empresa,
                                             REVENDA = :Revenda,
                                             STATUS = :Status,
                                             MENSAGEM_INTEGRACAO = :MensagemIntegracao
                         WHERE ID_KAFKA = :IdKafka");

			if (DbContext.Execute(comando, new { IdKafka = idKafka, Empresa = empresa, Revenda = revenda, Status = status, MensagemIntegracao = mensagemIntegracao }, transaction) > 0)
				return msgSucesso;

			throw new BeltaroException($"Não encontrou registro na 'SCA_KAFKA' - ID {idKafka}", statusCode: 412);
		}

		/// <summary>
		/// Records a failure: status 2, TENTATIVA raised by one inside the UPDATE so no prior read
		/// is needed, and the next retry time stored. Example: a row at TENTATIVA 2 becomes 3 and
		/// is still eligible with a limit of 3; one more failure makes it 4 and it drops out.
		/// Passing a null retry time also keeps the row out of the pending query. A missing row
		/// throws with status 412.
		/// </summary>
		public string AlteraRegistroScaKafkaErro(long idKafka, int empresa, int revenda, string mensagemIntegracao, DateTime? dtaBrirazoTentativa, IDbTransaction transaction = null)
		{
			mensagemIntegracao = mensagemIntegracao.Truncate(500);
			// Code 2 is the value the pending query retries and the filter form labels as an
			// integration error.
			int status = 2;

			string comando = (@"UPDATE SCA_KAFKA SET EMPRESA = :Empresa,
                                    REVENDA = :Revenda,
                                    TENTATIVA = TENTATIVA + 1,
                                    STATUS = :Status,
                                    MENSAGEM_INTEGRACAO = :MensagemIntegracao,
                                    DTA_BRIRAZO_TENTATIVA = :DtaBrirazoTentativa
                WHERE ID_KAFKA = :IdKafka");

			if (DbContext.Execute(comando, new { IdKafka = idKafka, Empresa = empresa, Revenda = revenda, Status = status, MensagemIntegracao = mensagemIntegracao, DtaBrirazoTentativa = dtaBrirazoTentativa }, transaction) > 0)
				return msgSucesso;

			throw new BeltaroException($"Não encontrou registro na 'SCA_KAFKA' - ID {idKafka}", statusCode: 412);
		}

		/// <summary>
		/// Deletes by key, using a model instance only to bind :IdKafka. Zero rows returns a
		/// message, and a database error is wrapped with status 412.
		/// </summary>
		public string ExcluiRegistroScaKafka(long IdKafka, IDbTransaction transaction = null)
		{
			string comando = (@"DELETE FROM SCA_KAFKA WHERE ID_KAFKA = :IdKafka");
			try
			{
				int totalRegistrosAlterados = DbContext.Execute(comando, new ScaKafkaModel { IdKafka = IdKafka }, transaction);

				if (totalRegistrosAlterados > 0)
					return totalRegistrosAlterados.ToString() + "registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_KAFKA'." + ex.ToString(),
					statusCode: 412);
			}
		}

		/// <summary>
		/// Puts each listed id back to TENTATIVA 0 and the NaoProcessado status, which is written
		/// into the SQL text. TENTATIVA 0 passes the non-negative check the pending query applies
		/// to status 0 rows. An empty Sequencia runs no update and still returns the success text.
		/// </summary>
		public string AlteraTentativaStatusScaKafka(ScaListaReprocessar idKafka, IDbTransaction transaction = null)
		{
			bool erro = false;
			string comando = (@$"UPDATE SCA_KAFKA SET TENTATIVA = 0,
                                             STATUS = {Dominios.IntegracaoKafkaStatus.NaoProcessado}
                                       WHERE ID_KAFKA = :IdKafka");

			try
			{
				foreach (long kafka in idKafka.Sequencia)
				{
					// Stops at the first id that matched no row. Updates already made for earlier
					// ids stay applied unless the caller's transaction is rolled back.
					if (DbContext.Execute(comando, new { IdKafka = kafka }, transaction) <= 0)
					{
						erro = true;
						break;
					}
				}

				if (!erro)
					return "Tentativa e Status atualizado com sucesso";

				return "Nenhuma tentativa ou status foram atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar tentativa ou status na tabela 'SCA_KAFKA'." +
					"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
					statusCode: 412);
			}
		}

		/// <summary>
		/// True when the scalar query yields a non-empty LABOUR_ID, which means a service row with
		/// this id exists.
		/// </summary>
		public bool PossuiLabourId(string labourID, IDbTransaction transaction = null)
		{
			string comando = (@$"SELECT LABOUR_ID
                           FROM SCA_OFI_SERVICO_OS
                          WHERE LABOUR_ID = :LabourId");

			return !string.IsNullOrEmpty(DbContext.ObterScalar<string>(comando, new { LabourId = labourID }, transaction));
		}

		/// <summary>
		/// Fetches a single SCA_OFI_PECA_OS row, by PART_ID when partID is given and by LABOUR_ID
		/// otherwise. Both values are bound, but only one appears in the WHERE clause. Quantities
		/// are compared as text against Quantidade.ToString(), so the strings must be identical. In
		/// the labour branch, the extra quantity and stock checks apply only when both quantidade
		/// and itemEstoquePub are non-null. With both ids null the WHERE compares against null,
		/// finds no row and returns false.
		/// </summary>
		public bool PossuiPecaQuantidade(string partID, string itemEstoquePub, string quantidade, string labourID, IDbTransaction transaction = null)
		{
			bool retorno = false;
			string comando = ($@"SELECT PART_ID PartId,
                                ITEM_ESTOQUE_PUB ItemEstoquePub,
                                QUANTIDADE Quantidade,
                                LABOUR_ID LabourId
                           FROM SCA_OFI_PECA_OS
                          WHERE " + (partID != null ? "PART_ID = :partID" : "LABOUR_ID = :labourID") + "  ");

			ScaOfiPecaOsModel CheckCriarPeca = DbContext.Obter<ScaOfiPecaOsModel>(comando, new { partID, labourID }, transaction);

			if (CheckCriarPeca != null)
			{
				if (partID != null)
				{

					retorno = CheckCriarPeca.PartId == partID;
					if (quantidade != null)
					{
						retorno = CheckCriarPeca.PartId == partID && CheckCriarPeca.Quantidade.ToString() == quantidade;
					}
				}
				else
				{
					retorno = CheckCriarPeca.LabourId == labourID;
					if (quantidade != null && itemEstoquePub != null)
					{
						retorno = CheckCriarPeca.LabourId == labourID && CheckCriarPeca.Quantidade.ToString() == quantidade && CheckCriarPeca.ItemEstoquePub == itemEstoquePub;
					}
				}


			}
			return retorno;
		}

		/// <summary>
		/// Same test as PossuiLabourId, applied to JOB_ID in SCA_OFI_SOLICITACAO.
		/// </summary>
		public bool PossuiJobId(string jobID, IDbTransaction transaction = null)
		{
			string comando = (@$"SELECT JOB_ID
                           FROM SCA_OFI_SOLICITACAO
                          WHERE JOB_ID = :JobId");

			return !string.IsNullOrEmpty(DbContext.ObterScalar<string>(comando, new { JobId = jobID }, transaction));
		}

		/// <summary>
		/// Counts status 0 rows in SCA_OS_ENVIAR that belong to the work order's attendance,
		/// matched on empresa, revenda and contato.
		/// </summary>
		public bool VerificaRegistrosPendentesEnviar(string workorderId, IDbTransaction transaction = null)
		{
			string comando = (@$"SELECT COUNT(STATUS) Status
                                FROM SCA_OS_ENVIAR soe
                                INNER JOIN SCA_OFI_ATENDIMENTO soa ON
                                    soa.EMPRESA = soe.EMPRESA AND
                                    soa.REVENDA = soe.REVENDA AND
                                    soa.CONTATO = soe.CONTATO
                                WHERE soe.STATUS = 0 AND
                                    soa.WORKORDER_ID = :WorkorderId");

			// A null count compares as not greater than zero, so it yields false.
			return DbContext.ObterScalar<int?>(comando, new { WorkorderId = workorderId }, transaction) > 0;
		}

		/// <summary>
		/// Returns the service order number as text for the work order within the given company and
		/// branch. The join links attendance to OFI_ORDEM_SERVICO through empresa, revenda and
		/// contato.
		/// </summary>
		public string PossuiOs(int empresa, int revenda, string workOrderId, IDbTransaction transaction = null)
		{
			string comando = $@"select oo.NRO_OS as NroOs
                          from SCA_OFI_ATENDIMENTO soa
						 inner join OFI_ORDEM_SERVICO oo on (oo.EMPRESA  = soa.EMPRESA
                                                         and oo.REVENDA = soa.REVENDA
                                                         and oo.CONTATO = soa.CONTATO)
                        where oo.EMPRESA = :Empresa
                          and oo.REVENDA = :Revenda
                          and soa.WORKORDER_ID = :WorkOrderId";

			return DbContext.Obter<string>(comando, new { Empresa = empresa, Revenda = revenda, WorkOrderId = workOrderId }, transaction);
		}

		/// <summary>
		/// Raises every negative TENTATIVA of the organisation by one. A row at -2 needs two calls
		/// to reach 0, after which the pending query's status 0 clause accepts it.
		/// </summary>
		public string IncrementaScaKafkaTentativa(string organizacaoIdDd, IDbTransaction transaction = null)
		{
			string comando = (@$"UPDATE SCA_KAFKA SET TENTATIVA = TENTATIVA + 1
                         WHERE HEADER_KAFKA = :OrganizacaoIdDd AND 
						 TENTATIVA < 0 ");

			try
			{
				// A single UPDATE skips every key that has an event 5 row in error. When no key is
				// in error the subquery is empty and every held-back row of the organisation is
				// covered. Having no qualifying row is reported as no update.
				comando += (@$" AND KEY_KAFKA NOT IN (SELECT KEY_KAFKA
                         FROM SCA_KAFKA
						 WHERE ID_EVENTO = 5 AND
						          STATUS = {Dominios.IntegracaoKafkaStatus.ErroIntegracao} AND
                            HEADER_KAFKA = :OrganizacaoIdDd) ");

				// Zero rows updated is reported as a message, not an exception.
				if (DbContext.Execute(comando, new { OrganizacaoIdDd = organizacaoIdDd }, transaction) <= 0)
					return "Nenhum registro foi atualizado";

				return msgSucesso;
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_KAFKA.TENTATIVA'." +
					"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
					statusCode: 412);
			}
		}

		/// <summary>
		/// Finds the workshop record behind a labour id, first in the service table and then in the
		/// parts table. It returns true when that record is missing from the Oficina tables. When
		/// neither lookup finds a row, it returns false. These queries take no transaction, and the
		/// helper modules are built with no arguments, so they do not receive this module's context
		/// or a transaction.
		/// </summary>
		public bool VerificaLoopLabour(int empresa, int revenda, string workorderId, string labourId)
		{
			string comando = (@$"SELECT SOA.EMPRESA Empresa,
                                SOA.REVENDA Revenda,
                                SOA.CONTATO Contato,
                                SOS.NRO_SOLICITACAO NroSolicitacao,
                                SOSO.NRO_LANCAMENTO NroLancamento
                           FROM SCA_OFI_ATENDIMENTO SOA
                          INNER JOIN SCA_OFI_SOLICITACAO SOS ON (SOA.SEQ_ATENDIMENTO = SOS.SEQ_ATENDIMENTO)
                          INNER JOIN SCA_OFI_SERVICO_OS SOSO ON (SOS.SEQ_SOLICITACAO = SOSO.SEQ_SOLICITACAO)
                          WHERE SOA.EMPRESA = :Empresa
                            AND SOA.REVENDA = :Revenda
                            AND SOA.WORKORDER_ID = :WorkorderId
                            AND SOSO.LABOUR_ID = :LabourId");

			ScaLoopResult scaLoopResult = DbContext.Obter<ScaLoopResult>(comando, new { Empresa = empresa, Revenda = revenda, WorkorderId = workorderId, LabourId = labourId });

			// A hit in the service table decides the result, and the parts table is not consulted.
			if (scaLoopResult != null)
			{
				OfiServicoSolicitadoModulo oficinaServModulo = new OfiServicoSolicitadoModulo();
				// Contato is cast to int for this call only; the parts lookup below passes it
				// unchanged.
				var servico = oficinaServModulo.ObterOfiServicoSolicitadoPorId(scaLoopResult.Empresa, scaLoopResult.Revenda, (int)scaLoopResult.Contato, scaLoopResult.NroSolicitacao, scaLoopResult.NroLancamento);
				return servico == null;
			}

			comando = (@$"SELECT SOA.EMPRESA Empresa,
                                SOA.REVENDA Revenda,
                                SOA.CONTATO Contato,
                                SOS.NRO_SOLICITACAO NroSolicitacao,
                                SOPO.NRO_LANCAMENTO NroLancamento
                           FROM SCA_OFI_ATENDIMENTO SOA
                          INNER JOIN SCA_OFI_SOLICITACAO SOS ON (SOA.SEQ_ATENDIMENTO = SOS.SEQ_ATENDIMENTO)
                          INNER JOIN SCA_OFI_PECA_OS SOPO ON (SOS.SEQ_SOLICITACAO = SOPO.SEQ_SOLICITACAO)
                          WHERE SOA.EMPRESA = :Empresa
                            AND SOA.REVENDA = :Revenda
                            AND SOA.WORKORDER_ID = :WorkorderId
                            AND SOPO.LABOUR_ID = :LabourId");

			// Reached only when no service row carries this labour id; the parts table is then
			// searched by its LABOUR_ID.
			ScaLoopResult scaLoopResult2 = DbContext.Obter<ScaLoopResult>(comando, new { Empresa = empresa, Revenda = revenda, WorkorderId = workorderId, LabourId = labourId });

			if (scaLoopResult2 != null)
			{
				OfiPecaSolicitadaModulo oficinaPecaModulo = new OfiPecaSolicitadaModulo();
				var peca = oficinaPecaModulo.ObterOfiPecaSolicitada(scaLoopResult2.Empresa, scaLoopResult2.Revenda, scaLoopResult2.Contato, scaLoopResult2.NroSolicitacao, scaLoopResult2.NroLancamento);
				return peca == null;
			}

			return false;

		}

		/// <summary>
		/// Same check as VerificaLoopLabour, but only against the parts table and matched on
		/// PART_ID. It returns true only when the located part request no longer exists.
		/// </summary>
		public bool VerificaLoopPart(int empresa, int revenda, string workorderId, string partId)
		{

			string comando = (@$"SELECT SOA.EMPRESA Empresa,
                                   SOA.REVENDA Revenda,
                                   SOA.CONTATO Contato,
                                   SOS.NRO_SOLICITACAO NroSolicitacao,
                                   SOPO.NRO_LANCAMENTO NroLancamento
                              FROM SCA_OFI_ATENDIMENTO SOA
                             INNER JOIN SCA_OFI_SOLICITACAO SOS ON (SOA.SEQ_ATENDIMENTO = SOS.SEQ_ATENDIMENTO)
                             INNER JOIN SCA_OFI_PECA_OS SOPO ON (SOS.SEQ_SOLICITACAO = SOPO.SEQ_SOLICITACAO)
                             WHERE SOA.EMPRESA = :Empresa
                               AND SOA.REVENDA = :Revenda
                               AND SOA.WORKORDER_ID = :WorkorderId
                               AND SOPO.PART_ID = :PartId");

			ScaLoopResult scaLoopResult = DbContext.Obter<ScaLoopResult>(comando, new { Empresa = empresa, Revenda = revenda, WorkorderId = workorderId, PartId = partId });
			if (scaLoopResult != null)
			{
				OfiPecaSolicitadaModulo oficinaPecaModulo = new OfiPecaSolicitadaModulo();
				var peca = oficinaPecaModulo.ObterOfiPecaSolicitada(scaLoopResult.Empresa, scaLoopResult.Revenda, scaLoopResult.Contato, scaLoopResult.NroSolicitacao, scaLoopResult.NroLancamento);
				return peca == null;
			}
			return false;
		}

		/// <summary>
		/// Locates the request behind a job id and returns true when its Oficina request is missing
		/// or has Situacao 8. It returns false when the job is not found or the request exists in
		/// any other state.
		/// </summary>
		public bool VerificaLoopJob(int empresa, int revenda, string workorderId, string jobId)
		{
			string comando = (@$"SELECT SOA.EMPRESA Empresa,
                                   SOA.REVENDA Revenda,
                                   SOA.CONTATO Contato,
                                   SOS.NRO_SOLICITACAO NroSolicitacao
                              FROM SCA_OFI_ATENDIMENTO SOA
                             INNER JOIN SCA_OFI_SOLICITACAO SOS ON (SOA.SEQ_ATENDIMENTO = SOS.SEQ_ATENDIMENTO)
                             WHERE SOA.EMPRESA = :Empresa
                               AND SOA.REVENDA = :Revenda
                               AND SOA.WORKORDER_ID = :WorkorderId
                               AND SOS.JOB_ID = :JobId");
			ScaLoopResult ScaLoopResult = DbContext.Obter<ScaLoopResult>(comando, new { Empresa = empresa, Revenda = revenda, WorkorderId = workorderId, JobId = jobId });
			if (ScaLoopResult != null)
			{
				OfiSolicitacaoModulo oficinaSolModulo = new OfiSolicitacaoModulo();
				// Uses the method's empresa and revenda, which equal the row's values because the
				// WHERE clause fixes them.
				OfiSolicitacaoResultModel solicitacao = oficinaSolModulo.ObterOfiSolicitacao(empresa, revenda, ScaLoopResult.Contato, ScaLoopResult.NroSolicitacao);
				if (solicitacao == null)
				{
					return true;
				}
				// Situacao 8 is treated the same as a missing request.
				if (solicitacao.Situacao == 8)
				{
					return true;
				}
				return false;
			}
			return false;
		}
	}

}
