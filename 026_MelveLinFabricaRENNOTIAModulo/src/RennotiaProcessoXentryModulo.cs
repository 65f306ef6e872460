/*
 * Reads and writes rows of RENNOTIA_PROCESSO_XENTRY, a step log kept per process, where tipoJob 0,
 * 1 and 2 map to TIPO_JOB 'P', 'O' and 'S'. Those job types are keyed by CONTATO, NRO_ORCAMENTO
 * and NRO_OS respectively. New ID_INTERNO values come from max(ID_INTERNO)+1, so the row with the
 * highest id is treated as the latest state of a process. AtualizaGradeXentry turns that latest
 * state into send, resend and disable flags, and AlteraControleXentry flips the workshop table's
 * SITUACAO_XENTRY and logs the switch. EnviarArquviosXentry queues finish rows, and a
 * per-empresa/revenda row whose ORDERID is 'CONFIG' holds the default classification in
 * ADICIONAL1.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
	public class RennotiaProcessoXentryModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the context constructor with null, so whatever DbContext ends up being here is
		/// left to BaseModulo.
		/// </summary>
		public RennotiaProcessoXentryModulo() : this(null)
		{
		}

		/// <summary>
		/// Column list aliased to the model's property names, with no WHERE clause and a trailing
		/// space, so callers append their own filter.
		/// </summary>
		private readonly string SQLMBB = @"SELECT EMPRESA Empresa,
                                                   REVENDA Revenda,
                                                   ID_INTERNO IdInterno,
                                                   TIPO_JOB TipoJob,
                                                   OPERACAO Operacao,
                                                   SITUACAO Situacao,
                                                   NRO_OS NroOs,
                                                   NRO_ORCAMENTO NroOrcamento,
                                                   CONTATO Contato,
                                                   DATA_ULT_ATUALIZACAO DataUltAtualizacao,
                                                   ORDERID OrderId,
                                                   TAREFAID TarefaId,
                                                   MENSAGEM Mensagem,
                                                   ADICIONAL1 Adicional1,
                                                   ADICIONAL2 Adicional2
                                              from RENNOTIA_PROCESSO_XENTRY ";

		public RennotiaProcessoXentryModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Returns the next free id. Because of coalesce, an empty table yields 1, and a table
		/// whose max is 41 yields 42.
		/// </summary>
		public long ProximoId(IDbTransaction transaction = null)
		{
			var sql = @"select coalesce(max(ID_INTERNO),0) + 1 NRO_MAX from RENNOTIA_PROCESSO_XENTRY";
			return DbContext.ObterScalar<long>(sqlCommand: sql, parameters: new { }, transaction: transaction);
		}

		public void CriaRegistroRennotiaProcessoXentry(RennotiaProcessoXentryModel registro, IDbTransaction transaction = null)
		{
			// Any IdInterno the caller already set is replaced here, so the ProximoId values
			// assigned before calling this method are overwritten by a fresh lookup.
			registro.IdInterno = ProximoId();

			// Every column is bound by name from the model's properties, so the model must expose
			// each named parameter.
			var sql = @"INSERT INTO RENNOTIA_PROCESSO_XENTRY (
					EMPRESA,
					REVENDA,
					ID_INTERNO,
					TIPO_JOB,
					OPERACAO,
					SITUACAO,
					NRO_OS,
					NRO_ORCAMENTO,
					CONTATO,
					DATA_ULT_ATUALIZACAO,
					ORDERID,
					TAREFAID,
					MENSAGEM,
					ADICIONAL1,
					ADICIONAL2)
					VALUES (
					:Empresa,
					:Revenda,
					:IdInterno,
					:TipoJob,
					:Operacao,
					:Situacao,
					:NroOs,
					:NroOrcamento,
					:Contato,
					:DataUltAtualizacao,
					:Orderid,
					:Tarefaid,
					:Mensagem,
					:Adicional1,
					:Adicional2)";
			DbContext.Execute(sqlCommand: sql, parameters: registro, transaction: transaction);
		}

		/// <summary>
		/// Returns the log rows of one process, with the operation codes 1-5 and the situation
		/// letters turned into readable labels. The raw codes are kept in OperacaoXEntry and
		/// SituacaoXEntry, because AtualizaGradeXentry needs them.
		/// </summary>
		public List<AtualizaXEntry> RetornaDadosXentry(int empresa, int revenda, int tipoJob, long? contato, int? nroOrcamento, int? nroOs, IDbTransaction transaction = null)
		{
			var lista = new List<AtualizaXEntry>();
			string operacao = "";
			var sqlDadosRENNOTIAXentry = @"SELECT DATA_ULT_ATUALIZACAO DataUltAtualizacao,
                            case OPERACAO
                            when '1' then 'INIT_JOB'
                            when '2' then 'GET_PRICES'
                            when '3' then 'TRANSFER_JOBTODMS'
                            when '4' then 'TRANSFER_JOBTOASM'
                            when '5' then 'FINISH_ORDER'
                            end Operacao,
                            case SITUACAO
                            when 'D' then 'PENDENTE DMS'
                            when 'I' then 'PENDENTE INTEGRADOR'
                            when 'S' then 'PROCESSADO SUCESSO'
                            when 'E' then 'PROCESSADO ERRO'
                            end Situacao,
                    ORDERID OrderId,
                    MENSAGEM Mensagem,
                    SITUACAO SituacaoXEntry,
                    OPERACAO OperacaoXEntry
                from RENNOTIA_PROCESSO_XENTRY
                where EMPRESA = :empresa
                and REVENDA = :revenda
                and TIPO_JOB = :tipoJobAux ";

			// tipoJob 0 filters by contact, 1 by contact and budget, and 2 by service order. Any
			// other value leaves tipoJobAux empty and adds no key filter.
			if (tipoJob == 0)
			{
				operacao = "P";
				sqlDadosRENNOTIAXentry += " and CONTATO = :contato";
			}

			if (tipoJob == 1)
			{
				operacao = "O";
				sqlDadosRENNOTIAXentry += @" and CONTATO = :contato
                           and NRO_ORCAMENTO = :nroOrcamento ";
			}

			if (tipoJob == 2)
			{
				operacao = "S";
				sqlDadosRENNOTIAXentry += " and NRO_OS = :nroOs";
			}

			// Sorts by the first selected column, DATA_ULT_ATUALIZACAO, ascending, so the last
			// element of the list is the most recently updated row.
			sqlDadosRENNOTIAXentry += " order by 1";
			// All key parameters are passed regardless of branch, and the SQL only references the
			// ones its filter added.
			lista = DbContext.ObterLista<AtualizaXEntry>(sqlCommand: sqlDadosRENNOTIAXentry, parameters: new { tipoJobAux = operacao, empresa, revenda, contato, nroOrcamento, nroOs }, transaction: transaction);
			return lista;
		}

		/// <summary>
		/// Returns the highest ADICIONAL2 for a process, which PortalXEntry appends to the portal
		/// URL. Unlike RetornaDadosXentry, tipoJob 1 filters by budget only, and any other value
		/// adds no TIPO_JOB filter at all.
		/// </summary>
		public string RetornaMaximoAdicional2(int empresa, int revenda, int tipoJob, long? contato, int? nroOrcamento, int? nroOs, IDbTransaction transaction = null)
		{
			var sqlPortalXentry = @"SELECT max (ADICIONAL2)
                                                   from RENNOTIA_PROCESSO_XENTRY
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda";

			if (tipoJob == 0)
			{
				sqlPortalXentry += @" and TIPO_JOB = 'P'
                           and CONTATO = :contato";
			}
			else
			if (tipoJob == 1)
			{
				sqlPortalXentry += @" and TIPO_JOB = 'O'
                           and NRO_ORCAMENTO = :nroOrcamento";
			}
			else
			if (tipoJob == 2)
			{
				sqlPortalXentry += @" and TIPO_JOB = 'S'
                           and NRO_OS = :nroOs";
			}

			var resp = DbContext.Obter<string>(sqlCommand: sqlPortalXentry,
				parameters: new { empresa, revenda, contato, nroOrcamento, nroOs },
				transaction: transaction);

			return resp;
		}

		/// <summary>
		/// Inserts with an ID_INTERNO the caller supplies. The branch on the string TipoJob
		/// finishes both the column list and the value list, so each column must stay in the same
		/// position as its parameter.
		/// </summary>
		public void InsereRENNOTIAProcessoXentry(InsereRennotiaXentry request, IDbTransaction transaction = null)
		{
			string sqlInsere = @"INSERT INTO RENNOTIA_PROCESSO_XENTRY
                                            (EMPRESA, REVENDA, ID_INTERNO, TIPO_JOB, OPERACAO, SITUACAO, DATA_ULT_ATUALIZACAO, ";
			if (request.TipoJob == "P")
			{
				sqlInsere += @" CONTATO)
                            values
                            (:empresa, :revenda, :idInterno, :tipoJob, :operacao, :situacao, :dataUltAtualizacao, :contato)";
			}
			else
			if (request.TipoJob == "O")
			{
				sqlInsere += @" CONTATO, NRO_ORCAMENTO)
                            values
                            (:empresa, :revenda, :idInterno, :tipoJob, :operacao, :situacao, :dataUltAtualizacao, :contato, :nroOrcamento)";
			}
			else
			if (request.TipoJob == "S")
			{
				sqlInsere += @" CONTATO, NRO_OS)
                           values
                           (:empresa, :revenda, :idInterno, :tipoJob, :operacao, :situacao, :dataUltAtualizacao, :contato, :nroOs)";
			}

			DbContext.Execute(sqlCommand: sqlInsere,
				parameters: new
				{
					request.Empresa,
					request.Revenda,
					request.IdInterno,
					request.TipoJob,
					request.Operacao,
					request.Situacao,
					request.Contato,
					request.NroOrcamento,
					request.NroOs,
					request.DataUltAtualizacao
				},
				transaction: transaction);
		}

		/// <summary>
		/// Computes ID_INTERNO inside the INSERT through a max+1 subquery. It fixes TIPO_JOB per
		/// branch and SITUACAO to 'I', and binds request.Operacao under the name opXentry.
		/// </summary>
		public void InsereRennotiaProcessoXentryAlternativo(RequestInsereProcessoXentryAlternativo request, IDbTransaction transaction = null)
		{
			var sqlInserePortalXentry = "";
			if (request.TipoJob == 0)
			{
				sqlInserePortalXentry = @"INSERT INTO RENNOTIA_PROCESSO_XENTRY
                                             (EMPRESA, REVENDA, ID_INTERNO, TIPO_JOB, OPERACAO, SITUACAO, CONTATO, DATA_ULT_ATUALIZACAO)
                                       values
                                             (:empresa, :revenda, (select coalesce(max(ID_INTERNO),0) + 1 NRO_MAX from RENNOTIA_PROCESSO_XENTRY),
                                             'P', :opXentry, 'I', :contato, :dataHora)";
			}
			else
			if (request.TipoJob == 1)
			{
				sqlInserePortalXentry = @"INSERT INTO RENNOTIA_PROCESSO_XENTRY
                                             (EMPRESA, REVENDA, ID_INTERNO, TIPO_JOB, OPERACAO, SITUACAO, NRO_ORCAMENTO, CONTATO, DATA_ULT_ATUALIZACAO)
                                       values
                                             (:empresa, :revenda, (select coalesce(max(ID_INTERNO),0) + 1 NRO_MAX from RENNOTIA_PROCESSO_XENTRY),
                                             'O', :opXentry, 'I', :nroOrcamento, :contato, :dataHora)";
			}
			else
			if (request.TipoJob == 2)
			{
				sqlInserePortalXentry = @"INSERT INTO RENNOTIA_PROCESSO_XENTRY
                                             (EMPRESA, REVENDA, ID_INTERNO, TIPO_JOB, OPERACAO, SITUACAO, NRO_OS, CONTATO, DATA_ULT_ATUALIZACAO)
                                       values
                                             (:empresa, :revenda, (select coalesce(max(ID_INTERNO),0) + 1 NRO_MAX from RENNOTIA_PROCESSO_XENTRY),
                                             'S', :opXentry, 'I', :nroOs, :contato, :dataHora)";
			}

			DbContext.Execute(sqlCommand: sqlInserePortalXentry, parameters: new { request.Empresa, request.Revenda, opXentry = request.Operacao, request.NroOrcamento, request.Contato, request.NroOs, request.DataHora }, transaction: transaction);
		}

		/// <summary>
		/// Produces the flags for the XENTRY tab. When UtilizaXentry is false, every flag stays
		/// false and DadosXEntry stays null. When it is true but there are no rows, only
		/// EnviaXEntry is true. Otherwise only the latest row, the last in the date-ordered list,
		/// decides the flags. For example, a last row with SituacaoXEntry 'S' and OperacaoXEntry
		/// '3' sets EnviaXEntry.
		/// </summary>
		public RetornoXEntry AtualizaGradeXentry(int empresa, int revenda, int tipoJob, long? contato, int? nroOrcamento = null, int? nroOs = null, IDbTransaction transaction = null)
		{
			var paramRennotia = new RENNOTIAParametroModulo();
			var aux = new RetornoXEntry();
			var resp = paramRennotia.UtilizaXentry(empresa, revenda);
			aux.HabilitaAbaXEntry = false;
			aux.DadosXEntry = null;
			aux.DesabilitouXEntry = false;
			aux.EnviaXEntry = false;
			aux.ReenviaXEntry = false;

			if (resp == true)
			{
				aux.HabilitaAbaXEntry = true;
				aux.DadosXEntry = RetornaDadosXentry(empresa, revenda, tipoJob, contato, nroOrcamento, nroOs, transaction);
				aux.ReenviaXEntry = false;
				aux.EnviaXEntry = true;
				// With rows present, Envia and Reenvia are reset first. If none of the checks
				// below match, for example when the last situation is 'I' or 'D', or 'S' with
				// operation 2 or 5, all three flags remain false.
				if (aux.DadosXEntry.Count > 0)
				{
					aux.ReenviaXEntry = false;
					aux.EnviaXEntry = false;
					int ultimaPosicao = aux.DadosXEntry.Count;
					// Success on operation 4 (transfer to ASM) or 1 (init job) disables further
					// sending. The three conditions are mutually exclusive, so their order does
					// not change the outcome.
					if (aux.DadosXEntry[ultimaPosicao - 1].SituacaoXEntry == 'S' && (aux.DadosXEntry[ultimaPosicao - 1].OperacaoXEntry == '4' || aux.DadosXEntry[ultimaPosicao - 1].OperacaoXEntry == '1'))
					{
						aux.DesabilitouXEntry = true;
						aux.ReenviaXEntry = false;
						aux.EnviaXEntry = false;
					}
					// Any error as the latest situation allows a resend, whatever the operation
					// was.
					if (aux.DadosXEntry[ultimaPosicao - 1].SituacaoXEntry == 'E')
					{
						aux.DesabilitouXEntry = false;
						aux.ReenviaXEntry = true;
						aux.EnviaXEntry = false;
					}
					// Success on operation 3 (transfer to DMS) allows a new send.
					if (aux.DadosXEntry[ultimaPosicao - 1].SituacaoXEntry == 'S' && aux.DadosXEntry[ultimaPosicao - 1].OperacaoXEntry == '3')
					{
						aux.DesabilitouXEntry = false;
						aux.ReenviaXEntry = false;
						aux.EnviaXEntry = true;
					}
				}
			}

			return aux;
		}

		/// <summary>
		/// Builds the portal link by concatenating the configured base URL and the latest
		/// ADICIONAL2 with no separator. It throws when either part is null or empty.
		/// </summary>
		public string PortalXEntry(int empresa, int revenda, int tipoJob, long? contato, int? nroOrcamento = null, int? nroOs = null)
		{
			var paramRennotia = new RENNOTIAParametroModulo();
			var urlPortalXentry = paramRennotia.RetornaURLXentry(empresa, revenda);

			if (string.IsNullOrEmpty(urlPortalXentry))
			{
				throw new ExceptionManager.BeltaroException("A URL para o Portal XENTRY não está cadastrada.");
			}

			string portalXentry = RetornaMaximoAdicional2(empresa, revenda, tipoJob, contato, nroOrcamento, nroOs);

			if (string.IsNullOrEmpty(portalXentry))
			{
				throw new ExceptionManager.BeltaroException("Não foi encontrado um Job associado a este atendimento.");
			}

			string portalXentryCompleto = urlPortalXentry + portalXentry;

			return portalXentryCompleto;
		}

		/// <summary>
		/// Loads the newest row with SITUACAO 'S' for a contact, across all job types, by appending
		/// a max-id subquery to SQLMBB.
		/// </summary>
		public RennotiaProcessoXentryModel RetornaRennotiaProcessoXentry(int empresa, int revenda, long contato, IDbTransaction transaction = null)
		{
			var sqlRennotiaProcessoXentry = SQLMBB + @" where ID_INTERNO = (select MAX(ID_INTERNO) from RENNOTIA_PROCESSO_XENTRY
                                                   where EMPRESA = :empresa
                                                     and REVENDA = :revenda
                                                     and CONTATO = :contato
                                                     and SITUACAO = 'S')";

			var result = DbContext.Obter<RennotiaProcessoXentryModel>(sqlCommand: sqlRennotiaProcessoXentry, parameters: new { empresa, revenda, contato }, transaction: transaction);

			return result;
		}

		/// <summary>
		/// Returns the current highest id, not the next one. It uses neither +1 nor coalesce,
		/// unlike ProximoId.
		/// </summary>
		public int RetornaNroMaxIdInterno(IDbTransaction transaction = null)
		{
			var sqlNroMax = "SELECT max (ID_INTERNO) NRO_MAX from RENNOTIA_PROCESSO_XENTRY";
			var result = DbContext.ObterScalar<int>(sqlCommand: sqlNroMax, parameters: new { }, transaction: transaction);

			return result;
		}

		/// <summary>
		/// Reads the OPERACAO of the process's latest row as an int. The subquery filters by the
		/// key for tipoJob but not by TIPO_JOB, and an unknown tipoJob scopes it to the whole
		/// empresa/revenda.
		/// </summary>
		public int RetornaOperacaoFiltrada(int empresa, int revenda, int tipoJob, long? contato, int? nroOrcamento, int? nroOs, IDbTransaction transaction = null)
		{
			string sqlOperacao = @"SELECT OPERACAO
							   from RENNOTIA_PROCESSO_XENTRY
							  where ID_INTERNO = (select max(ID_INTERNO) from RENNOTIA_PROCESSO_XENTRY
												   where EMPRESA = :empresa
													 and REVENDA = :revenda ";
			if (tipoJob == 0)
			{
				sqlOperacao += " and CONTATO = :contato ";
			}
			else
			if (tipoJob == 1)
			{
				sqlOperacao += " and NRO_ORCAMENTO = :nroOrcamento ";
			}
			else
			if (tipoJob == 2)
			{
				sqlOperacao += " and NRO_OS = :nroOs ";
			}
			// Closes the subquery opened in the base string, so it must follow whichever key
			// filter was appended.
			sqlOperacao += ")";
			var resp = DbContext.ObterScalar<int>(sqlCommand: sqlOperacao, parameters: new { empresa, revenda, contato, nroOrcamento, nroOs }, transaction: transaction);

			return resp;
		}

		/// <summary>
		/// Inserts a completed manual step with SITUACAO always 'S' and DataHora taken from the
		/// clock. NRO_OS or NRO_ORCAMENTO is added to both lists at the same position. For TipoJob
		/// 2 with Situacao "D", the 11 columns receive :empresa, :revenda, :idInterno, 'S', '3',
		/// 'S', :nroOs, :contato, :dataHora, :orderId and :mensagem.
		/// </summary>
		public void InsereXEntryPainel(InserePainelXEntry request, IDbTransaction transaction = null)
		{
			var sqlInserePortalXentry = "INSERT INTO RENNOTIA_PROCESSO_XENTRY (EMPRESA, REVENDA, ID_INTERNO, TIPO_JOB, OPERACAO, SITUACAO,";
			if (request.TipoJob == 2)
			{
				sqlInserePortalXentry += " NRO_OS,";
			}
			if (request.TipoJob == 1)
			{
				sqlInserePortalXentry += " NRO_ORCAMENTO,";
			}
			sqlInserePortalXentry += @" CONTATO, DATA_ULT_ATUALIZACAO, ORDERID, MENSAGEM)
						values (:empresa, :revenda, :idInterno";
			if (request.TipoJob == 0)
			{
				sqlInserePortalXentry += ", 'P'";
			}
			else
			if (request.TipoJob == 1)
			{
				sqlInserePortalXentry += ", 'O'";
			}
			else
			if (request.TipoJob == 2)
			{
				sqlInserePortalXentry += ", 'S'";
			}

			// Situacao "D" writes operation 3 (transfer to DMS), and "P" writes operation 4
			// (transfer to ASM).
			if (request.Situacao == "D")
			{
				sqlInserePortalXentry += ", '3'";
			}
			else
			if (request.Situacao == "P")
			{
				sqlInserePortalXentry += ", '4'";
			}

			sqlInserePortalXentry += ", 'S'";

			if (request.TipoJob == 2)
			{
				sqlInserePortalXentry += ", :nroOs";
			}
			if (request.TipoJob == 1)
			{
				sqlInserePortalXentry += ", :nroOrcamento";
			}

			sqlInserePortalXentry += ", :contato, :dataHora, :orderId, :mensagem)";

			DbContext.Execute(sqlCommand: sqlInserePortalXentry, parameters: new { request.Empresa, request.Revenda, request.IdInterno, request.NroOs, request.NroOrcamento, request.Contato, DataHora = System.DateTime.Now, request.OrderId, request.Mensagem }, transaction: transaction);
		}

		/// <summary>
		/// Inserts an init-job row (operation '1', situation 'I') for a service order, using the
		/// caller's idTarefa as ID_INTERNO.
		/// </summary>
		public void InsereProcessoXentry(int empresa, int revenda, double idTarefa, int nroOs, long contato, IDbTransaction transaction = null)
		{
			var sqlInserePortalXentry = @"INSERT INTO RENNOTIA_PROCESSO_XENTRY 
                                                     (EMPRESA, REVENDA, ID_INTERNO, TIPO_JOB, OPERACAO, SITUACAO, NRO_OS, CONTATO, DATA_ULT_ATUALIZACAO)
                                                     values (:empresa, :revenda, :idTarefa, 'S', '1', 'I', :nroOs, :contato, :dataHora)";

			DbContext.Execute(sqlCommand: sqlInserePortalXentry, parameters: new { empresa, revenda, idTarefa, nroOs, contato, DataHora = System.DateTime.Now }, transaction: transaction);
		}

		/// <summary>
		/// Returns the next id as a double, matching the type of InsereProcessoXentry's idTarefa.
		/// </summary>
		public double ObtemMaximoIdInterno()
		{
			return DbContext.ObterScalar<double>("select coalesce(max(id_interno), 0) + 1 NRO_MAX from RENNOTIA_PROCESSO_XENTRY");
		}

		/// <summary>
		/// Reads ADICIONAL1 from the lowest-id CONFIG row for the empresa/revenda. A missing row or
		/// an empty value falls back to "COMPLAINT".
		/// </summary>
		public string RetornaClassificationRennotia(int empresa, int revenda)
		{
			var res = DbContext.ObterScalar<string>(@" select ADICIONAL1 from RENNOTIA_PROCESSO_XENTRY 
                                               where ID_INTERNO = (select min(ID_INTERNO) from RENNOTIA_PROCESSO_XENTRY 
                                                                                                                  where EMPRESA = :empresa
                                                                                                                    and REVENDA = :revenda
                                                                                                                    and ORDERID = 'CONFIG' )", new { empresa, revenda });

			if (!string.IsNullOrEmpty(res))
			{
				return res;
			}

			return "COMPLAINT";
		}

		/// <summary>
		/// Fixed choices with ids 0-2. Entry 0 is the same value RetornaClassificationRennotia
		/// falls back to.
		/// </summary>
		public static List<RetornaClassificacaoFixa> RetornaListaFixaClassificacaoRennotiaXentry()
		{
			return new List<RetornaClassificacaoFixa>
			{
				new RetornaClassificacaoFixa { Id = 0, Descricao = "COMPLAINT" },
				new RetornaClassificacaoFixa { Id = 1, Descricao = "CUSTOMER_REQUEST" },
				new RetornaClassificacaoFixa { Id = 2, Descricao = "MAINTENANCE" },
			};
		}

		/// <summary>
		/// Upserts the CONFIG row. It looks up the same lowest-id CONFIG row that
		/// RetornaClassificationRennotia reads, so the update and the read target one row.
		/// </summary>
		public void CarregaDadosAdicionaisXentryRennotia(CarregaDadosIniciaisXentryRennotiaRequest request)
		{
			var existeRegistro = DbContext.Obter<RennotiaProcessoXentryModel>(" select ID_INTERNO IdInterno from RENNOTIA_PROCESSO_XENTRY\n                 where ID_INTERNO = (select min (ID_INTERNO) from RENNOTIA_PROCESSO_XENTRY\n                                      where EMPRESA = :Empresa\n                                        and REVENDA = :Revenda\n                                        and ORDERID = 'CONFIG' )", new { request.Empresa, request.Revenda });
			if (existeRegistro != null)
			{
				// An existing row gets the given classification, or "COMPLAINT" when it is empty.
				// Both updates also set SITUACAO to null.
				if (!string.IsNullOrEmpty(request.ClassificacaoPadrão))
				{
					DbContext.Execute(" update RENNOTIA_PROCESSO_XENTRY\n                       set ADICIONAL1 = :ClassificacaoPadrão\n                       , SITUACAO = null\n                     where ID_INTERNO = :IdInterno", new { request.ClassificacaoPadrão, existeRegistro.IdInterno });
				}
				else
				{
					DbContext.Execute(" update RENNOTIA_PROCESSO_XENTRY\n                       set ADICIONAL1 = 'COMPLAINT'\n                       , SITUACAO = null\n                     where ID_INTERNO = :IdInterno", new { request.ClassificacaoPadrão, existeRegistro.IdInterno });
				}
			}
			else
			{
				// A config row created here stores the classification as given, even if empty.
				// RetornaClassificationRennotia then still reports COMPLAINT.
				var registro = new RennotiaProcessoXentryModel()
				{
					Empresa = request.Empresa,
					Revenda = request.Revenda,
					IdInterno = ProximoId(),
					Orderid = "CONFIG",
					Adicional1 = request.ClassificacaoPadrão,
				};
				CriaRegistroRennotiaProcessoXentry(registro);
			}
		}

		/// <summary>
		/// Two-call flow. Without perguntaContinuarEnvio, a non-empty result throws a
		/// BeltaroException with code 208 and a yes/no dialog, and the caller is expected to call
		/// again with true after confirmation. No rows at all throws before any question is asked.
		/// </summary>
		public string EnviarArquviosXentry(int empresa, int revenda, bool perguntaContinuarEnvio = false)
		{
			var registros = RetornaInformacoesParaEnvioXentry(empresa, revenda);
			if (!registros.Any())
			{
				throw new ExceptionManager.BeltaroException("Nenhuma O.S. encontrada");
			}
			else
			{
				var textoMensagemPergunta = $"Foram encontradas [{registros.Count}] Ordens de Serviço. Esta operação irá aguardar 5 segundos antes de enviar cada processo, podendo demorar de acordo com a quantidade de ordens de serviço. Deseja confirmar?";
				if (!perguntaContinuarEnvio)
				{
					var dialogoParaEnviarXml = ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao(textoMensagemPergunta);
					throw new ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogoParaEnviarXml);
				}
			}

			foreach (var registro in registros)
			{
				// Waits 5 seconds before each insert, so 4 orders take at least 20 seconds.
				System.Threading.Thread.Sleep(5000);
				var idInterno = ProximoId();
				// Queues a FINISH_ORDER (operation '5') row pending the integrator ('I') for each
				// selected order. That row also excludes the order from later runs of the
				// selection query.
				var rennotiaXentryBaixadaOs = new RennotiaProcessoXentryModel
				{
					Empresa = empresa,
					Revenda = revenda,
					IdInterno = idInterno,
					TipoJob = 'S',
					Operacao = '5',
					Situacao = 'I',
					NroOs = registro.NroOs,
					Contato = registro.Contato,
					DataUltAtualizacao = System.DateTime.Now,
				};

				CriaRegistroRennotiaProcessoXentry(rennotiaXentryBaixadaOs);
			}

			return "O.S. atualizadas com sucesso!";
		}

		/// <summary>
		/// Selects orders where SERVICO_EXTERNO, SERVICO_GARANTIA or SERVICO_REVISAO equals 9 and
		/// ORDERID is set. The order must have no operation-5 row yet, its latest row must be
		/// operation 3, the contact must have requested parts or services, and FAT_MOVIMENTO_CAPA
		/// must have STATUS 'F' for the contact. GROUP BY collapses repeated log rows of the same
		/// order.
		/// </summary>
		private List<RennotiaProcessoXentryModel> RetornaInformacoesParaEnvioXentry(int empresa, int revenda)
		{
			var sql = @" select MPX.EMPRESA Empresa,
                       MPX.REVENDA Revenda,
                       MPX.NRO_OS NroOs,
                       MPX.CONTATO Contato
                  from RENNOTIA_PROCESSO_XENTRY MPX
                 inner join OFI_ORDEM_SERVICO OOS on (MPX.EMPRESA = OOS.EMPRESA and
                                                     MPX.REVENDA = OOS.REVENDA and
                                                     MPX.NRO_OS = OOS.NRO_OS)
                 where ((OOS.SERVICO_EXTERNO = 9) or (OOS.SERVICO_GARANTIA = 9) or
                       (OOS.SERVICO_REVISAO = 9))
                   and MPX.ORDERID is not null
                   and not exists
                 (select 1 EXISTE
                          from RENNOTIA_PROCESSO_XENTRY MPX2
                         where MPX2.EMPRESA = MPX.EMPRESA
                           and MPX2.REVENDA = MPX.REVENDA
                           and MPX2.NRO_OS = MPX.NRO_OS
                           and MPX2.OPERACAO = 5) 
				 and (select MPX3.OPERACAO 
				       from RENNOTIA_PROCESSO_XENTRY MPX3 
				      where MPX3.ID_INTERNO = 
				            (select max(MPX4.ID_INTERNO) 
				               from RENNOTIA_PROCESSO_XENTRY MPX4 
				              where MPX4.EMPRESA = MPX.EMPRESA 
				                and MPX4.REVENDA = MPX.REVENDA 
				                and MPX4.NRO_OS = MPX.NRO_OS)) = 3
                   and (exists (select 'S' EXISTE
                                  from OFI_PECA_SOLICITADA OPS
                                 where OPS.EMPRESA = MPX.EMPRESA
                                   and OPS.REVENDA = MPX.REVENDA
                                   and OPS.CONTATO = MPX.CONTATO) or exists
                        (select 'S' EXISTE
                           from OFI_SERVICO_SOLICITADO OSS
                          where OSS.EMPRESA = MPX.EMPRESA
                            and OSS.REVENDA = MPX.REVENDA
                            and OSS.CONTATO = MPX.CONTATO))
                 and exists (select 'S' EXISTE
                       from FAT_MOVIMENTO_CAPA FMC
                      where FMC.EMPRESA = MPX.EMPRESA
                        and FMC.REVENDA = MPX.REVENDA
                        and FMC.CONTATO = MPX.CONTATO
                        and FMC.STATUS = 'F')
                   and MPX.EMPRESA = :empresa
                   and MPX.REVENDA = :revenda
                 group by MPX.ORDERID, MPX.EMPRESA, MPX.REVENDA, MPX.NRO_OS, MPX.CONTATO
                 order by MPX.NRO_OS";

			var registros = DbContext.ObterLista<RennotiaProcessoXentryModel>(sqlCommand: sql, parameters: new { empresa, revenda });
			return registros;
		}

		/// <summary>
		/// Steps run in order: read the current SITUACAO_XENTRY, reject a missing process, reject a
		/// finished one, compute the flipped value, update the workshop table, then log a row. All
		/// checks happen before the UPDATE, so a rejected request changes nothing. For example, an
		/// order whose value is 'D' becomes 'P' and is logged with operation '4' and the PORTAL
		/// XENTRY message.
		/// </summary>
		public string AlteraControleXentry(AlteraControleProcessoXentryModel request)
		{
			var mensagem = string.Empty;
			var (tabela, colunaChave, situacao) = ObterInformacoesIniciaisAlteracaoControleXentry(request);
			VerificarSituacaoXentry(situacao);
			RecuperarEVerificarOperacao(request);
			var novaSituacao = DeterminarNovaSituacao(situacao);

			AtualizarSituacaoXentry(tabela, colunaChave, novaSituacao, request);

			var idInterno = ProximoId();
			var contato = ObterContatoParaAlteracaoXentry(request);
			var orderId = GerarOrderIdXentry(request, contato);

			if (novaSituacao == 'D')
			{
				mensagem = "CONTROLE ALTERADO MANUALMENTE -> DMS";
			}
			else if (novaSituacao == 'P')
			{
				mensagem = "CONTROLE ALTERADO MANUALMENTE -> PORTAL XENTRY";
			}

			var registroAdicional = new RennotiaProcessoXentryModel
			{
				Empresa = request.Empresa,
				Revenda = request.Revenda,
				IdInterno = idInterno,
				Situacao = 'S',
				Contato = contato,
				DataUltAtualizacao = System.DateTime.Now,
				Orderid = orderId,
				Mensagem = mensagem,
			};

			// tipoJob 0 maps to 'P' and 1 to 'O'. Any other value is logged as a service order
			// ('S'), matching the table chosen in ObterInformacoesIniciaisAlteracaoControleXentry.
			if (request.TipoJob == 0)
			{
				registroAdicional.TipoJob = 'P';
			}
			else if (request.TipoJob == 1)
			{
				registroAdicional.TipoJob = 'O';
			}
			else
			{
				registroAdicional.TipoJob = 'S';
			}

			if (novaSituacao == 'D')
			{
				registroAdicional.Operacao = '3';
			}
			else if (novaSituacao == 'P')
			{
				registroAdicional.Operacao = '4';
			}

			// NumeroProcesso is cast to int for budget and order numbers. For tipoJob 0 it is only
			// used as the contact.
			if (request.TipoJob == 2)
			{
				registroAdicional.NroOs = (int)request.NumeroProcesso;
			}
			else if (request.TipoJob == 1)
			{
				registroAdicional.NroOrcamento = (int)request.NumeroProcesso;
			}

			CriaRegistroRennotiaProcessoXentry(registroAdicional);

			return "Processo alterado com Sucesso!";
		}

		/// <summary>
		/// Chooses the workshop table and key column from fixed literals, so only those names are
		/// ever interpolated. The request itself is passed as the parameter object to bind Empresa,
		/// Revenda and NumeroProcesso.
		/// </summary>
		private (string tabela, string colunaChave, char? situacaoXentry) ObterInformacoesIniciaisAlteracaoControleXentry(AlteraControleProcessoXentryModel request)
		{
			var (tabela, colunaChave) = request.TipoJob switch
			{
				0 => ("OFI_ATENDIMENTO", "CONTATO"),
				1 => ("OFI_ORCAMENTO", "NRO_ORCAMENTO"),
				_ => ("OFI_ORDEM_SERVICO", "NRO_OS"),
			};

			var sql = $@"SELECT SITUACAO_XENTRY SituacaoXentry FROM {tabela}
                    WHERE EMPRESA = :Empresa
                      AND REVENDA = :Revenda
                      AND {colunaChave} = :NumeroProcesso";

			var situacaoXentry = DbContext.ObterScalar<char?>(sql, request);

			return (tabela, colunaChave, situacaoXentry);
		}

		/// <summary>
		/// A null situation means the lookup returned nothing, and it is reported as process not
		/// found.
		/// </summary>
		private static void VerificarSituacaoXentry(char? situacaoXentry)
		{
			if (situacaoXentry == null)
			{
				throw new ExceptionManager.BeltaroException("Processo não encontrado!");
			}

			if (string.IsNullOrEmpty(situacaoXentry.ToString()))
			{
				throw new ExceptionManager.BeltaroException("Processo não integrado com o portal XENTRY!");
			}
		}

		/// <summary>
		/// Swaps 'D' and 'P'. Any other current value yields null, which is then written to
		/// SITUACAO_XENTRY and leaves the logged operation and message unset.
		/// </summary>
		private static char? DeterminarNovaSituacao(char? situacaoXentry)
		{
			char? novaSituacao = null;

			if (situacaoXentry == 'D')
			{
				novaSituacao = 'P';
			}
			else if (situacaoXentry == 'P')
			{
				novaSituacao = 'D';
			}

			return novaSituacao;
		}

		/// <summary>
		/// Blocks the change when the latest log row of the process has operation '5'
		/// (FINISH_ORDER). An unknown TipoJob appends no key filter, so the latest row of the whole
		/// empresa/revenda is checked.
		/// </summary>
		private void RecuperarEVerificarOperacao(AlteraControleProcessoXentryModel request)
		{
			var sql = @"SELECT OPERACAO FROM RENNOTIA_PROCESSO_XENTRY 
                   WHERE ID_INTERNO = (SELECT MAX(ID_INTERNO) FROM RENNOTIA_PROCESSO_XENTRY
                                       WHERE EMPRESA = :Empresa
                                         AND REVENDA = :Revenda";

			sql += request.TipoJob switch
			{
				0 => " AND CONTATO = :NumeroProcesso",
				1 => " AND NRO_ORCAMENTO = :NumeroProcesso",
				2 => " AND NRO_OS = :NumeroProcesso",
				_ => "",
			};

			sql += ")";
			var result = DbContext.ObterScalar<char?>(sql, request);

			if (result == '5')
			{
				throw new ExceptionManager.BeltaroException("Processo já finalizado!");
			}
		}

		/// <summary>
		/// For tipoJob 0 the process number is itself the contact. Otherwise the contact is read
		/// from the budget table (tipoJob 1) or from the service-order table.
		/// </summary>
		private long ObterContatoParaAlteracaoXentry(AlteraControleProcessoXentryModel request)
		{
			if (request.TipoJob == 0)
			{
				return request.NumeroProcesso;
			}

			var sql = request.TipoJob == 1
				? @"SELECT CONTATO
                FROM OFI_ORCAMENTO
                WHERE EMPRESA = :Empresa
                AND REVENDA = :Revenda
                AND NRO_ORCAMENTO = :NumeroProcesso"
				: @"SELECT CONTATO
                FROM OFI_ORDEM_SERVICO
                WHERE EMPRESA = :Empresa
                AND REVENDA = :Revenda
                AND NRO_OS = :NumeroProcesso";

			return DbContext.ObterScalar<long>(sql, request);
		}

		/// <summary>
		/// Builds an order id from a prefix (PRE, ORC or OSV), the revenda formatted by
		/// CNPUtils.VerificaTamanho with 'N' and 3, a hyphen and the contact.
		/// </summary>
		private static string GerarOrderIdXentry(AlteraControleProcessoXentryModel request, long contato)
		{
			var tipoProcesso = request.TipoJob switch
			{
				0 => "PRE",
				1 => "ORC",
				_ => "OSV",
			};

			return $"{tipoProcesso}{MelveLin.Utils.CNPComponentes.CNPUtils.VerificaTamanho(request.Revenda.ToString(), 'N', 3)}-{contato}";
		}

		/// <summary>
		/// Writes the new situation, which may be null, to the table and key column chosen earlier
		/// for the same request.
		/// </summary>
		private void AtualizarSituacaoXentry(string tabela, string colunaChave, char? situacao, AlteraControleProcessoXentryModel request)
		{
			var sql = $@"UPDATE {tabela}
                    SET SITUACAO_XENTRY = :Situacao
                    WHERE EMPRESA = :Empresa
                      AND REVENDA = :Revenda
                      AND {colunaChave} = :NumeroProcesso";

			DbContext.Execute(sql, new
			{
				Situacao = situacao,
				request.Empresa,
				request.Revenda,
				request.NumeroProcesso,
			});
		}
	}
}
