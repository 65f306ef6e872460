using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Log of the Portal de Clientes integration (RENNOTIA_PORTAL_CLIENTES_LOG), written like the
    /// retreading log: entries are added to a list while an OS is sent and written with GravaLog;
    /// the log screen reads them back through ObterConsultaLog. Every entry has the one canonical
    /// of this integration, the service order.
    /// </summary>
    public class RennotiaPortalClientesLogModulo : BaseModulo
    {
        /// <summary>
        /// Value of the int filters (canonical, direction, status, type) that means "all".
        /// </summary>
        public const int Todos = -1;

        /// <summary>
        /// The canonical of every entry: the service order sent to the portal.
        /// </summary>
        public const int CanonicoOrdemServico = 1;

        /// <summary>
        /// Stamped on every entry that is added, and they scope the sequence numbering in GravaLog;
        /// both are fixed at construction.
        /// </summary>
        private readonly int Empresa;
        private readonly int Revenda;

        public RennotiaPortalClientesLogModulo(int empresa, int revenda) : this(empresa, revenda, null) { }

        public RennotiaPortalClientesLogModulo(int empresa, int revenda, IMelveLinDbContext dbContext) : base(dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
        }

        /// <summary>
        /// Adds one entry to the list. The object, when given, is stored as JSON: as the response
        /// for incoming directions (In, Entrada), as the request otherwise. With gravaLog the whole
        /// list is written at once (the failure path).
        /// </summary>
        public void AdicionaListaLog(string sucesso, string logDescricao, MensagemDirecao mensagemDirecao, MensagemStatus mensagemStatus,
                                     MensagemTipo mensagemTipo, string stacktrace, string innerException, string messageException,
                                     object objeto, ref List<RennotiaRegistroLog> listaLog, bool gravaLog = false)
        {
            // Because the list is passed by ref, a list created here goes back into the caller's
            // variable, so later calls and GravaLog work on that same list.
            listaLog ??= new List<RennotiaRegistroLog>();

            // The object is serialized once and goes into exactly one of the two JSON columns; a
            // null object leaves both columns null.
            var json = objeto == null ? null : JsonConvert.SerializeObject(objeto);
            // For example, In or Entrada put the JSON in JsonResponse, while Out, Saida, Controle
            // and Solicitacao put it in JsonRequest.
            var entrada = mensagemDirecao == MensagemDirecao.In || mensagemDirecao == MensagemDirecao.Entrada;

            // DtaLog is taken when the entry is added, not when it is written, so each entry
            // gathered during a send keeps its own moment. Canonico is always
            // CanonicoOrdemServico.
            listaLog.Add(new RennotiaRegistroLog
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Sucesso = sucesso,
                DtaLog = DateTime.Now,
                LogDescricao = logDescricao,
                Canonico = CanonicoOrdemServico,
                MensagemDirecao = (int)mensagemDirecao,
                MensagemStatus = (int)mensagemStatus,
                MensagemTipo = (int)mensagemTipo,
                Stacktrace = stacktrace,
                InnerException = innerException,
                MessageException = messageException,
                JsonRequest = entrada ? null : json,
                JsonResponse = entrada ? json : null
            });

            // Writing here also writes and empties every entry left in the list by earlier calls,
            // not just this one.
            if (gravaLog)
                GravaLog(ref listaLog);
        }

        /// <summary>
        /// Writes the entries of the list, each with the next sequence of its company and branch,
        /// then empties the list.
        /// </summary>
        public void GravaLog(ref List<RennotiaRegistroLog> listaLog)
        {
            // A null or empty list issues no SQL at all.
            if (listaLog == null || listaLog.Count == 0)
                return;

            // The sequence is worked out inside the insert from the highest one of the same
            // company and branch. An aggregate with no GROUP BY always yields one row, so with no
            // rows COALESCE gives 0 and the first entry gets 1; if the highest is 41, the next
            // gets 42. The named parameters match the property names of RennotiaRegistroLog.
            const string sql = @"INSERT INTO RENNOTIA_PORTAL_CLIENTES_LOG (SEQUENCIA_LOG,
                                                      EMPRESA,
                                                      REVENDA,
                                                      SUCESSO,
                                                      DTA_LOG,
                                                      LOG_DESCRICAO,
                                                      CANONICO,
                                                      MENSAGEM_DIRECAO,
                                                      MENSAGEM_STATUS,
                                                      MENSAGEM_TIPO,
                                                      STACKTRACE,
                                                      INNER_EXCEPTION,
                                                      MESSAGE_EXCEPTION,
                                                      JSON_REQUEST,
                                                      JSON_RESPONSE)
                                 SELECT COALESCE(MAX(SEQUENCIA_LOG), 0) + 1,
                                        :Empresa,
                                        :Revenda,
                                        :Sucesso,
                                        :DtaLog,
                                        :LogDescricao,
                                        :Canonico,
                                        :MensagemDirecao,
                                        :MensagemStatus,
                                        :MensagemTipo,
                                        :Stacktrace,
                                        :InnerException,
                                        :MessageException,
                                        :JsonRequest,
                                        :JsonResponse
                                   FROM RENNOTIA_PORTAL_CLIENTES_LOG
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda";

            // Entries are inserted one at a time in list order, so each one sees the row before it
            // and takes the next number; list order becomes sequence order.
            foreach (var registro in listaLog)
                DbContext.Execute(sql, registro);

            // Clear empties the caller's own list in place, so a later GravaLog won't write these
            // entries again. If an insert throws, this line is not reached and the list still
            // holds every entry, including those already inserted.
            listaLog.Clear();
        }

        /// <summary>
        /// Default search of the log screen: today's entries of every kind, with the option lists
        /// of the filters.
        /// </summary>
        public RennotiaPortalClientesLogParametrosDefaultResult ObterParametrosDefault()
        {
            var resultado = new RennotiaPortalClientesLogParametrosDefaultResult
            {
                Empresa = Empresa,
                Revenda = Revenda,
                DataInicio = DateTime.Today,
                DataFim = DateTime.Today,
                Sucesso = "T",
                Canonico = Todos,
                MensagemDirecao = Todos,
                MensagemStatus = Todos,
                MensagemTipo = Todos,
                ListaSucesso = new List<RennotiaPortalClientesLogSucesso> { new("T", "Todos"), new("S", "Sim"), new("N", "Não") },
                ListaCanonico = new List<RennotiaPortalClientesLogCanonico> { new(Todos, "Todos"), new(CanonicoOrdemServico, DescricaoCanonico(CanonicoOrdemServico)) },
                ListaMensagemDirecao = new List<RennotiaPortalClientesLogMensagemDirecao> { new(Todos, "Todos") },
                ListaMensagemStatus = new List<RennotiaPortalClientesLogMensagemStatus> { new(Todos, "Todos") },
                ListaMensagemTipo = new List<RennotiaPortalClientesLogMensagemTipo> { new(Todos, "Todos") }
            };

            // The option lists follow the enum declarations, so a new member shows up here on its
            // own, labelled by its Descricao method or by its number when that method has no case
            // for it.
            foreach (var direcao in Enum.GetValues(typeof(MensagemDirecao)).Cast<int>())
                resultado.ListaMensagemDirecao.Add(new(direcao, DescricaoMensagemDirecao(direcao)));
            foreach (var status in Enum.GetValues(typeof(MensagemStatus)).Cast<int>())
                resultado.ListaMensagemStatus.Add(new(status, DescricaoMensagemStatus(status)));
            foreach (var tipo in Enum.GetValues(typeof(MensagemTipo)).Cast<int>())
                resultado.ListaMensagemTipo.Add(new(tipo, DescricaoMensagemTipo(tipo)));

            return resultado;
        }

        /// <summary>
        /// Log entries of the company and branch between the two dates (whole days), filtered by
        /// success ("T" for all) and by canonical, direction, status and type (Todos for all),
        /// newest first, each coded field with its description.
        /// </summary>
        public List<RennotiaPortalClientesLogResult> ObterConsultaLog(RennotiaPortalClientesLogRequest filtros)
        {
            // Columns are aliased to the property names of RennotiaPortalClientesLogResult.
            var sql = @"SELECT SEQUENCIA_LOG SequenciaLog,
                               EMPRESA Empresa,
                               REVENDA Revenda,
                               SUCESSO Sucesso,
                               DTA_LOG DtaLog,
                               LOG_DESCRICAO LogDescricao,
                               CANONICO Canonico,
                               MENSAGEM_DIRECAO MensagemDirecao,
                               MENSAGEM_STATUS MensagemStatus,
                               MENSAGEM_TIPO MensagemTipo,
                               STACKTRACE Stacktrace,
                               INNER_EXCEPTION InnerException,
                               MESSAGE_EXCEPTION MessageException,
                               JSON_REQUEST JsonRequest,
                               JSON_RESPONSE JsonResponse
                          FROM RENNOTIA_PORTAL_CLIENTES_LOG
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND DTA_LOG >= :DataInicio
                           AND DTA_LOG < :DataFim";

            // Each condition is added only when its filter is not the "all" value. The parameter
            // object below always carries every filter value, but the SQL names only the ones
            // added here.
            if (filtros.Sucesso != "T")
                sql += " AND SUCESSO = :Sucesso";
            if (filtros.Canonico != Todos)
                sql += " AND CANONICO = :Canonico";
            if (filtros.MensagemDirecao != Todos)
                sql += " AND MENSAGEM_DIRECAO = :MensagemDirecao";
            if (filtros.MensagemStatus != Todos)
                sql += " AND MENSAGEM_STATUS = :MensagemStatus";
            if (filtros.MensagemTipo != Todos)
                sql += " AND MENSAGEM_TIPO = :MensagemTipo";
            // SEQUENCIA_LOG breaks ties between entries with the same timestamp, so the newest
            // write of the same moment comes first.
            sql += " ORDER BY DTA_LOG DESC, SEQUENCIA_LOG DESC";

            // Company and branch come from the filters, not from this instance's fields.
            // DataInicio at any hour of day D becomes D at 00:00. DataFim on day E becomes E+1 at
            // 00:00, compared with <, so all of day E is included; the same day for both covers
            // exactly one full day.
            var lista = DbContext.ObterLista<RennotiaPortalClientesLogResult>(sql, new
            {
                filtros.Empresa,
                filtros.Revenda,
                DataInicio = filtros.DataInicio.Date,
                DataFim = filtros.DataFim.Date.AddDays(1),
                filtros.Sucesso,
                filtros.Canonico,
                filtros.MensagemDirecao,
                filtros.MensagemStatus,
                filtros.MensagemTipo
            });

            // The table stores only codes, so the labels are filled in after the query, one row at
            // a time.
            foreach (var registro in lista)
            {
                registro.CanonicoDescricao = DescricaoCanonico(registro.Canonico);
                registro.MensagemDirecaoDescricao = DescricaoMensagemDirecao(registro.MensagemDirecao);
                registro.MensagemStatusDescricao = DescricaoMensagemStatus(registro.MensagemStatus);
                registro.MensagemTipoDescricao = DescricaoMensagemTipo(registro.MensagemTipo);
            }

            return lista;
        }

        /// <summary>
        /// Any code other than CanonicoOrdemServico is shown as its number, for example 2 becomes
        /// "2".
        /// </summary>
        public static string DescricaoCanonico(int canonico) => canonico switch
        {
            CanonicoOrdemServico => "Ordem de Serviço",
            _ => canonico.ToString()
        };

        /// <summary>
        /// Casting an int to the enum does no checking, so any stored number reaches the switch,
        /// and unmatched ones come back as their digits. Out/In and Saida/Entrada are separate
        /// values with separate labels.
        /// </summary>
        public static string DescricaoMensagemDirecao(int mensagemDirecao) => (MensagemDirecao)mensagemDirecao switch
        {
            MensagemDirecao.Controle => "Controle",
            MensagemDirecao.Entrada => "Entrada",
            MensagemDirecao.Saida => "Saída",
            MensagemDirecao.Solicitacao => "Solicitação",
            MensagemDirecao.Out => "Envio ao Portal",
            MensagemDirecao.In => "Retorno do Portal",
            _ => mensagemDirecao.ToString()
        };

        /// <summary>
        /// Same pattern: a stored number outside these cases is shown as its digits.
        /// </summary>
        public static string DescricaoMensagemStatus(int mensagemStatus) => (MensagemStatus)mensagemStatus switch
        {
            MensagemStatus.Criado => "Criado",
            MensagemStatus.Entregando => "Entregando",
            MensagemStatus.Entregue => "Entregue",
            MensagemStatus.Erro => "Erro",
            MensagemStatus.TentativaEntrega => "Tentativa de Entrega",
            MensagemStatus.Solicitacao => "Solicitação",
            MensagemStatus.Recebimento => "Recebimento",
            _ => mensagemStatus.ToString()
        };

        /// <summary>
        /// Same pattern as the other descriptions, used both for the filter list and for the query
        /// rows.
        /// </summary>
        public static string DescricaoMensagemTipo(int mensagemTipo) => (MensagemTipo)mensagemTipo switch
        {
            MensagemTipo.Gravacao => "Gravação",
            MensagemTipo.Mensagem => "Mensagem",
            MensagemTipo.Retorno => "Retorno",
            MensagemTipo.Envio => "Envio",
            MensagemTipo.Recebimento => "Recebimento",
            MensagemTipo.PossivelSolucao => "Possível Solução",
            _ => mensagemTipo.ToString()
        };
    }
}
