/*
 * Records the retreading integration's log in table JUN_LOG and reads it back for the log screen.
 * Callers pass the same list by ref: AdicionaListaLog appends entries stamped with the module's
 * company, branch and canonical, and GravaLog inserts them one row at a time and empties the list.
 * On the screen side, ObterParametrosInicializacao checks the permission, ObterParametrosDefault
 * builds the default filters and option lists, and ObterConsultaLog builds its SQL from those
 * filters. The four static description functions label both the option lists and the query rows,
 * so both always show the same text.
 */
using MelveLin.DTO.Models.Recapagem;
using MelveLin.DTO.Requests.Recapagem;
using MelveLin.DTO.Results.Recapagem;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Recapagem.Modulos
{
    /// <summary>
    /// Log of the retreading integration (JUN_LOG). The integration modules add entries to a list
    /// while they process one record and write them with GravaLog after the record's commit, so a
    /// rollback does not take the log with it. The log screen reads it back through
    /// ObterConsultaLog.
    /// </summary>
    public class JunLogModulo : BaseModulo
    {
        /// <summary>
        /// Function whose permission the log screen checks at start.
        /// </summary>
        private const int FuncaoPermissaoLog = 284;

        /// <summary>
        /// Value of the int filters (canonical, direction, status, type) that means "all".
        /// </summary>
        public const int Todos = -1;

        /// <summary>
        /// Company and branch stamped on every entry this instance adds. ObterParametrosDefault
        /// offers them as defaults, but ObterConsultaLog filters by the company and branch in the
        /// request instead.
        /// </summary>
        private readonly int Empresa;
        private readonly int Revenda;
        /// <summary>
        /// Canonical stored as an integer on every entry of this instance. The two-argument
        /// constructor leaves it at the enum default, so its entries carry 0.
        /// </summary>
        private readonly Canonico Canonico;

        public JunLogModulo(int empresa, int revenda) : this(empresa, revenda, default(Canonico)) { }

        public JunLogModulo(int empresa, int revenda, Canonico canonico) : this(empresa, revenda, canonico, null) { }

        /// <summary>
        /// The shorter constructors pass a null context here, so what the module gets then depends
        /// on the base class.
        /// </summary>
        public JunLogModulo(int empresa, int revenda, Canonico canonico, IMelveLinDbContext dbContext) : base(dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
            Canonico = canonico;
        }

        /// <summary>
        /// Adds one entry to the list. The object, when given, is stored as JSON: as the request
        /// for outgoing and requesting directions, as the response for incoming ones. With
        /// gravaLog the whole list is written at once (the failure path, where no commit follows).
        /// </summary>
        public void AdicionaListaLog(string sucesso, string logDescricao, MensagemDirecao mensagemDirecao, MensagemStatus mensagemStatus,
                                     MensagemTipo mensagemTipo, string stacktrace, string innerException, string messageException,
                                     object objeto, ref List<JunRegistroLog> listaLog, bool gravaLog = false)
        {
            // Because the list is passed by ref, a caller that passes null gets the new list back
            // in its own variable.
            listaLog ??= new List<JunRegistroLog>();

            // Serialized once per entry with Newtonsoft's default settings. A null object leaves
            // both JSON columns null.
            var json = objeto == null ? null : JsonConvert.SerializeObject(objeto);
            // Only Entrada puts the JSON into the response column. Controle, Saida and Solicitacao
            // all put it into the request column, and the other column stays null.
            var entrada = mensagemDirecao == MensagemDirecao.Entrada;

            // The timestamp is taken when the entry is added, not when GravaLog writes it, so
            // entries flushed later keep the moment they were made. The sequence is not set here;
            // the INSERT computes it.
            listaLog.Add(new JunRegistroLog
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Sucesso = sucesso,
                DtaLog = DateTime.Now,
                LogDescricao = logDescricao,
                Canonico = (int)Canonico,
                MensagemDirecao = (int)mensagemDirecao,
                MensagemStatus = (int)mensagemStatus,
                MensagemTipo = (int)mensagemTipo,
                Stacktrace = stacktrace,
                InnerException = innerException,
                MessageException = messageException,
                JsonRequest = entrada ? null : json,
                JsonResponse = entrada ? json : null
            });

            // Writing here flushes and clears the whole list, including entries the caller added
            // earlier.
            if (gravaLog)
                GravaLog(ref listaLog);
        }

        /// <summary>
        /// Writes the entries of the list, each with the next sequence of its company and branch,
        /// outside any transaction, then empties the list.
        /// </summary>
        public void GravaLog(ref List<JunRegistroLog> listaLog)
        {
            // Nothing is written for an empty or null list, and a null list stays null.
            if (listaLog == null || listaLog.Count == 0)
                return;

            // The sequence is the highest existing one for the same company and branch plus one.
            // The aggregate without GROUP BY always returns exactly one row, so on an empty table
            // MAX gives NULL, COALESCE turns it into 0, and the first entry gets 1. With rows 1 to
            // 7 for company 1 and branch 2, the next entry gets 8. Parameters bind by name from
            // the entry's properties, and :Empresa and :Revenda are each used twice.
            const string sql = @"INSERT INTO JUN_LOG (SEQUENCIA_JUN_LOG,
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
                                 SELECT COALESCE(MAX(SEQUENCIA_JUN_LOG), 0) + 1,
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
                                   FROM JUN_LOG
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda";

            // Rows are inserted in list order, so sequence numbers rise in the order the entries
            // were added. If one insert throws, Clear is not reached and the list still holds
            // every entry.
            foreach (var registro in listaLog)
                DbContext.Execute(sql, registro);

            // Clear keeps the same list object the caller holds by ref, so the list can be reused
            // for the next record.
            listaLog.Clear();
        }

        /// <summary>
        /// What the log screen needs at start: whether the signed-in user holds the permission of
        /// function 284.
        /// </summary>
        public JunLogDadosInicializacaoResult ObterParametrosInicializacao()
        {
            // The signed-in user's id comes from the request context and is converted to an int
            // before the permission check.
            var usuario = Convert.ToInt32(ContextRequest.ContextUser());
            return new JunLogDadosInicializacaoResult
            {
                PossuiPermissaoFuncao284 = new FuncoesGerais().PermissaoFuncao(usuario, FuncaoPermissaoLog)
            };
        }

        /// <summary>
        /// Default search of the log screen: today's entries of every kind, with the option lists
        /// of the filters.
        /// </summary>
        public JunLogParametrosDefaultResult ObterParametrosDefault()
        {
            var resultado = new JunLogParametrosDefaultResult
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
                ListaSucesso = new List<JunLogSucesso> { new("T", "Todos"), new("S", "Sim"), new("N", "Não") },
                ListaCanonico = new List<JunLogCanonico> { new(Todos, "Todos") },
                ListaMensagemDirecao = new List<JunLogMensagemDirecao> { new(Todos, "Todos") },
                ListaMensagemStatus = new List<JunLogMensagemStatus> { new(Todos, "Todos") },
                ListaMensagemTipo = new List<JunLogMensagemTipo> { new(Todos, "Todos") }
            };

            // The option lists use the same enum values and description functions as the query
            // rows. A new enum value needs adding both here and to its switch to appear with a
            // label.
            foreach (var canonico in new[] { Canonico.CadastroCliente, Canonico.LimiteCredito, Canonico.CadastroGrupoItem, Canonico.CadastroItem, Canonico.MovimentoEstoque, Canonico.Pedido })
                resultado.ListaCanonico.Add(new((int)canonico, DescricaoCanonico((int)canonico)));
            foreach (var direcao in new[] { MensagemDirecao.Controle, MensagemDirecao.Entrada, MensagemDirecao.Saida, MensagemDirecao.Solicitacao })
                resultado.ListaMensagemDirecao.Add(new((int)direcao, DescricaoMensagemDirecao((int)direcao)));
            foreach (var status in new[] { MensagemStatus.Criado, MensagemStatus.Entregando, MensagemStatus.Entregue, MensagemStatus.Erro, MensagemStatus.TentativaEntrega })
                resultado.ListaMensagemStatus.Add(new((int)status, DescricaoMensagemStatus((int)status)));
            foreach (var tipo in new[] { MensagemTipo.Gravacao, MensagemTipo.Mensagem, MensagemTipo.Retorno, MensagemTipo.Excecao })
                resultado.ListaMensagemTipo.Add(new((int)tipo, DescricaoMensagemTipo((int)tipo)));

            return resultado;
        }

        /// <summary>
        /// Log entries of the company and branch between the two dates (whole days), filtered by
        /// success ("T" for all) and by canonical, direction, status and type (Todos for all),
        /// newest first, each coded field with its description.
        /// </summary>
        public List<JunLogResult> ObterConsultaLog(JunLogRequest filtros)
        {
            // Columns are aliased to the result's property names for mapping. The date range is
            // half-open, so DataFim must already be the day after the last wanted day.
            var sql = @"SELECT SEQUENCIA_JUN_LOG SequenciaJunLog,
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
                          FROM JUN_LOG
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND DTA_LOG >= :DataInicio
                           AND DTA_LOG < :DataFim";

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
            // Within one company and branch the sequence rises with each insert, so it breaks ties
            // between equal timestamps in favour of the later-written entry.
            sql += " ORDER BY DTA_LOG DESC, SEQUENCIA_JUN_LOG DESC";

            // Times of day are dropped from both dates. For example, a start of the 10th at 15:00
            // becomes the 10th at 00:00, and an end of the 12th at 09:30 becomes the 13th at
            // 00:00, so the 10th, 11th and 12th are covered in full. An end date before the start
            // date returns no rows.
            var lista = DbContext.ObterLista<JunLogResult>(sql, new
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

            // The table stores only codes, so the text labels are filled in after the read.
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
        /// The int-to-enum cast does not check the value, so a code without a case, such as 99,
        /// falls back to its number as text ("99"). The other three functions work the same way.
        /// </summary>
        public static string DescricaoCanonico(int canonico) => (Canonico)canonico switch
        {
            Canonico.CadastroCliente => "Cadastro de Cliente",
            Canonico.LimiteCredito => "Limite de Crédito",
            Canonico.CadastroGrupoItem => "Cadastro de Grupo de Itens",
            Canonico.CadastroItem => "Cadastro de Item",
            Canonico.MovimentoEstoque => "Movimento de Estoque",
            Canonico.Pedido => "Pedido",
            _ => canonico.ToString()
        };

        public static string DescricaoMensagemDirecao(int mensagemDirecao) => (MensagemDirecao)mensagemDirecao switch
        {
            MensagemDirecao.Controle => "Controle",
            MensagemDirecao.Entrada => "Entrada",
            MensagemDirecao.Saida => "Saída",
            MensagemDirecao.Solicitacao => "Solicitação",
            _ => mensagemDirecao.ToString()
        };

        public static string DescricaoMensagemStatus(int mensagemStatus) => (MensagemStatus)mensagemStatus switch
        {
            MensagemStatus.Criado => "Criado",
            MensagemStatus.Entregando => "Entregando",
            MensagemStatus.Entregue => "Entregue",
            MensagemStatus.Erro => "Erro",
            MensagemStatus.TentativaEntrega => "Tentativa de Entrega",
            _ => mensagemStatus.ToString()
        };

        public static string DescricaoMensagemTipo(int mensagemTipo) => (MensagemTipo)mensagemTipo switch
        {
            MensagemTipo.Gravacao => "Gravação",
            MensagemTipo.Mensagem => "Mensagem",
            MensagemTipo.Retorno => "Retorno",
            MensagemTipo.Excecao => "Exceção",
            _ => mensagemTipo.ToString()
        };
    }
}
