/*
 * Reads and updates the per-user notification rows in GER_NOTIFICA_MAIS_USUARIO, joined to
 * GER_NOTIFICA_MAIS on code plus system. Every public method passes the system through
 * NormalizaSistema. Callers may therefore send either a front-end address or a system code, and
 * both end up as AUTOSHOP or MELVELINPRINCIPAL. Rows only move from PENDENTE to LIDA. Counting,
 * listing and paging all read that stored status, and paging is done in memory by Paginar.
 */
using System;
using System.Collections.Generic;
using System.Net;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// The users' side of Notifica+ (GER_NOTIFICA_MAIS_USUARIO): which notifications each user of
    /// a system still has pending, marking them read, and the paged list of a user's
    /// notifications.
    /// </summary>
    public class GerNotificaMaisUsuarioModulo : BaseModulo
    {
        /// <summary>
        /// Values of the STATUS column. GerNotificaMaisModulo inserts rows with StatusPendente, and
        /// MarcarComoLida changes them to StatusLida.
        /// </summary>
        public const string StatusPendente = "PENDENTE";
        public const string StatusLida = "LIDA";

        /// <summary>
        /// Column list shared by both list queries. The CASE expressions turn the 'S' flag and the
        /// TIPO value 'I' into 1 or 0 for the Obrigatoria and Imagem fields.
        /// </summary>
        private const string CamposNotificacao = @"N.CODIGO Codigo,
                                                   N.TIPO Tipo,
                                                   CASE WHEN N.OBRIGATORIA = 'S' THEN 1 ELSE 0 END Obrigatoria,
                                                   N.CONTEUDO Conteudo,
                                                   N.DTA_INCLUSAO DtaInclusao,
                                                   N.RESUMO Resumo,
                                                   U.STATUS Status,
                                                   CASE WHEN N.TIPO = 'I' THEN 1 ELSE 0 END Imagem";

        public GerNotificaMaisUsuarioModulo() : this(null)
        {
        }

        public GerNotificaMaisUsuarioModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// How many notifications the user still has pending in the system.
        /// </summary>
        public int NotificacoesPendentes(int usuario, string sistema)
        {
            const string sql = @"SELECT COUNT(*)
                                   FROM GER_NOTIFICA_MAIS_USUARIO
                                  WHERE USUARIO = :usuario
                                    AND SISTEMA = :sistema
                                    AND STATUS = :status";

            // Counts only PENDENTE rows of this user in the normalised system.
            return DbContext.ObterScalar<int>(sql, new { usuario, sistema = NormalizaSistema(sistema), status = StatusPendente });
        }

        public List<NotificaMaisNotificacoes> ObterPendentes(int usuario, string sistema)
        {
            // Joins on the same code plus system pair that GerNotificaMaisModulo writes, and lists
            // newest inclusions first.
            string sql = $@"SELECT {CamposNotificacao}
                              FROM GER_NOTIFICA_MAIS_USUARIO U
                             INNER JOIN GER_NOTIFICA_MAIS N ON (N.CODIGO = U.CODIGO AND N.SISTEMA = U.SISTEMA)
                             WHERE U.USUARIO = :usuario
                               AND U.SISTEMA = :sistema
                               AND U.STATUS = :status
                             ORDER BY N.DTA_INCLUSAO DESC";

            return DbContext.ObterLista<NotificaMaisNotificacoes>(sql, new { usuario, sistema = NormalizaSistema(sistema), status = StatusPendente });
        }

        /// <summary>
        /// Marks the notification read for the users of the system that still have it pending.
        /// </summary>
        public string MarcarComoLida(string codigo, string codigoSistema)
        {
            // A blank code is rejected with HTTP 412 before any update runs.
            if (string.IsNullOrWhiteSpace(codigo))
                throw new BeltaroException("Informe o código da notificação.", null, (int)HttpStatusCode.PreconditionFailed);

            // There is no user filter, so every user of the system who still has this code pending
            // is marked. The STATUS = pending condition means a row already LIDA keeps its first
            // reading date.
            const string sql = @"UPDATE GER_NOTIFICA_MAIS_USUARIO
                                    SET STATUS = :lida,
                                        DTA_LEITURA = :dtaLeitura
                                  WHERE CODIGO = :codigo
                                    AND SISTEMA = :sistema
                                    AND STATUS = :pendente";

            int alterados = DbContext.Execute(sql, new
            {
                lida = StatusLida,
                dtaLeitura = DateTime.Now,
                codigo,
                sistema = NormalizaSistema(codigoSistema),
                pendente = StatusPendente
            });

            // The count of changed rows picks the message. Zero means no pending row matched; it
            // does not raise an error.
            return alterados > 0 ? "Notificação marcada como lida." : "Nenhuma notificação pendente com este código.";
        }

        /// <summary>
        /// The user's notifications with the given status (all when status is blank), newest
        /// first, one page at a time; page 0 or size 0 return everything on one page.
        /// </summary>
        public PaginacaoNotificaMais ObterListaNotifica(int usuario, string status, string codigoSistema, int numeroPagina = 0, int registrosPorPagina = 0)
        {
            // The status condition is added only when status is non-blank, so a blank status lists
            // every status. The value stays a bound parameter and is upper-cased, so 'lida'
            // matches LIDA.
            string filtroStatus = string.IsNullOrWhiteSpace(status) ? string.Empty : " AND U.STATUS = :status";
            var parametros = new { usuario, sistema = NormalizaSistema(codigoSistema), status = status?.ToUpper() };

            string sql = $@"SELECT {CamposNotificacao}
                              FROM GER_NOTIFICA_MAIS_USUARIO U
                             INNER JOIN GER_NOTIFICA_MAIS N ON (N.CODIGO = U.CODIGO AND N.SISTEMA = U.SISTEMA)
                             WHERE U.USUARIO = :usuario
                               AND U.SISTEMA = :sistema{filtroStatus}
                             ORDER BY N.DTA_INCLUSAO DESC";

            // Every matching row is loaded, and the page is cut out in memory.
            List<NotificaMaisNotificacoes> todas = DbContext.ObterLista<NotificaMaisNotificacoes>(sql, parametros);
            return Paginar(todas, numeroPagina, registrosPorPagina);
        }

        /// <summary>
        /// Cuts one page (1-based) out of the list; page numbers past the end give an empty page.
        /// </summary>
        public static PaginacaoNotificaMais Paginar(List<NotificaMaisNotificacoes> todas, int numeroPagina, int registrosPorPagina)
        {
            // A zero or negative page number or page size returns the whole list as page 1 of 1.
            if (numeroPagina <= 0 || registrosPorPagina <= 0)
            {
                return new PaginacaoNotificaMais
                {
                    PaginaAtual = 1,
                    TotalPaginas = 1,
                    BrirazoPagina = 1,
                    Mensagens = todas
                };
            }

            // Ceiling division with a floor of one. Seven rows at three per page give (7+2)/3 = 3
            // pages, and an empty list still reports 1 page.
            int totalPaginas = Math.Max(1, (todas.Count + registrosPorPagina - 1) / registrosPorPagina);
            // With 7 rows and size 3, page 3 starts at min(6,7)=6 and takes max(0,min(3,1))=1 row.
            // Page 5 starts at min(12,7)=7 and takes 0 rows, an empty page. BrirazoPagina is the
            // current page plus one, capped at the total.
            return new PaginacaoNotificaMais
            {
                PaginaAtual = numeroPagina,
                TotalPaginas = totalPaginas,
                BrirazoPagina = Math.Min(numeroPagina + 1, totalPaginas),
                Mensagens = todas.GetRange(Math.Min((numeroPagina - 1) * registrosPorPagina, todas.Count),
                                           Math.Max(0, Math.Min(registrosPorPagina, todas.Count - (numeroPagina - 1) * registrosPorPagina)))
            };
        }

        /// <summary>
        /// "AUTOSHOP" lower-cases to text containing "autoshop", so it stays AutoShop. Any other
        /// code or address, including null or MELVELINPRINCIPAL itself, becomes MELVELINPRINCIPAL.
        /// </summary>
        private static string NormalizaSistema(string sistema)
            => GerNotificaMaisModulo.ObterSistema(sistema);
    }
}
