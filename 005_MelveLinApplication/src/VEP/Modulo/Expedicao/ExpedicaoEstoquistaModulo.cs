/*
 * Drives the stock keeper's side of shipping for counter-sale packing lists (romaneios): it lists
 * the contacts waiting to ship, opens a packing list for separation, marks and clears item
 * problems, hands a list to shipping or back to the seller, and reports invoice status. ObterTipo
 * classifies a packing list as 'I', 'E' or 'N' from its separator user and shipping-delivery date.
 * ObtemEstoquistaSeparacao uses that type to require a login, stamp the separator and choose which
 * pair of SQL texts BuscaEstoquistaSeparacao runs. EntregarParaExpedicao and DevolverParaVendedor
 * first reload the same data with the return-to-seller flag, which skips login and printing. SQL
 * is built as text with named parameters bound by DbContext, and dates are embedded as literals
 * formatted for SQL Server or Oracle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Arquivos;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.VEP;
using MelveLin.DTO.Results.Fabrica;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.DTO.Results.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.VEP.Modulo.Expedicao
{
    /// <summary>
    /// Declares no fields, so every method gets its state from the request it receives and from
    /// DbContext. The methods here are public entry points plus private SQL builders that only
    /// return query text. Several entry points call one another, so changing a return shape or a
    /// thrown message affects more than one flow.
    /// </summary>
    public class ExpedicaoEstoquistaModulo : BaseModulo
    {
        /// <summary>
        /// Returns one row per contact and packing list, limited to the company and branch in the
        /// request. The filters in the request are appended as extra AND clauses to a base query
        /// that already ends inside its WHERE. After the query runs, each row whose shipping has
        /// finished also gets its invoice status from ObterStatusNotaFiscal.
        /// </summary>
        public List<ExpedicaoEstoquistaContatosResult> ObtemListaEstoquistaContatos(
            ExpedicaoEstoquistaContatosRequest request
        )
        {
            // Holds the name of the database flavour as text. CNPUtils uses this name to format
            // the date literals that are concatenated into the SQL below.
            var IS_SQLSERVER = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            // The base query mixes comma joins with LEFT OUTER JOINs and ends with an EXISTS test,
            // so a contact appears only if it has a FAT_EXPEDICAO row in situation 'E' or 'P'.
            // Returns (pr.tipo 'D') are left out. T1, T2 and T3 are totals for each company,
            // branch and packing list that are computed in advance and repeated on every joined
            // row, which is why MAX rather than SUM reads them. For example, 3 lines of 2 units
            // give T1.VALOR = 6 on each of the 3 rows: MAX returns 6, while SUM would return 18.
            var SQL =
                @"SELECT
                           pr.contato AS Contato,
                           MIN (cc.dta_contato) AS DtaContato,
                           pr.romaneio AS Romaneio,
                           MIN (pr.dta_requisicao) AS DataRequisicao,
                           fcl.nome nome_cliente,
                           gd.nome_abrev AS NomeAbreviadoDepartamento,
                           (
                             CASE
                               WHEN pr.dta_entrega_expedicao IS NULL THEN 'N'
                               ELSE 'S'
                             END
                           ) LiberadoParaExpedicao,
                           pr.tipo AS Tipo,
                           pr.direcao as Direcao,
                           ft.nome AS NomeTransportadora,
                           pr.observacao AS Observacao,
                           pb.tipo_transacao AS TipoTransacao,
                           MAX(coalesce((T1.VALOR), 0)) quantidade,
                           MAX(coalesce((T2.VALOR), 0)) qtd_conferida,
                           SUM(coalesce(pr.quantidade * pb.val_unitario, 0)) AS ValorRomaneio,
                           MAX(coalesce((T3.VALOR), 0)) val_conferida,
                           MIN(pb.dta_expedicao) AS DtaExpedicaoInicio,
                           MAX(pb.dta_expedicao_fim) AS DtaExpedicaoFim,
                           pr.usuario_separacao,
                           gu.nome AS NomeVendedor,
                           pr.dta_inicio_separacao AS DtaSeparacaoInicio,
                           gu1.nome AS NomeSeparador,
                           pr.dta_entrega_expedicao AS DtaSeparacaoFim,
                           gu2.nome AS NomeExpedidor,
                           pr.impressora,
                           gd.departamento AS cod_departamento,
                           (
                             CASE
                               WHEN pb.tipo_venda = 'V' THEN 'Balcão'
                               ELSE 'Atacado'
                             END
                           ) TipoVenda,
                           (
                             CASE
                               WHEN pr.dta_inicio_separacao IS NOT NULL THEN 'S'
                               ELSE 'N'
                             END
                           ) SeparacaoIniciada
                         FROM
                           pec_peca_balcao pb
                           LEFT OUTER JOIN ger_usuario gu2 ON(gu2.usuario = pb.usuario_expedicao),
                           pec_romaneio pr
                           LEFT OUTER JOIN (
                             SELECT
                               romaneio,
                               revenda,
                               empresa,
                               SUM(qtd_conferida * val_unitario) VALOR
                             FROM
                               pec_romaneio
                             GROUP BY
                               empresa,
                               revenda,
                               romaneio
                           ) T3 ON (
                             T3.empresa = pr.empresa
                             AND T3.revenda = pr.revenda
                             AND T3.romaneio = pr.romaneio
                           )
                           LEFT OUTER JOIN (
                             SELECT
                               romaneio,
                               revenda,
                               empresa,
                               SUM(qtd_conferida) VALOR
                             FROM
                               pec_romaneio
                             GROUP BY
                               empresa,
                               revenda,
                               romaneio
                           ) T2 ON (
                             T2.empresa = pr.empresa
                             AND T2.revenda = pr.revenda
                             AND T2.romaneio = pr.romaneio
                           )
                           LEFT OUTER JOIN (
                             SELECT
                               romaneio,
                               revenda,
                               empresa,
                               SUM(quantidade) VALOR
                             FROM
                               pec_romaneio
                             GROUP BY
                               empresa,
                               revenda,
                               romaneio
                           ) T1 ON (
                             T1.empresa = pr.empresa
                             AND T1.revenda = pr.revenda
                             AND T1.romaneio = pr.romaneio
                           )
                           LEFT OUTER JOIN ger_usuario gu1 ON(gu1.usuario = pr.USUARIO_SEPARACAO),
                           cac_contato cc
                           LEFT OUTER JOIN fat_dado_adicional fda ON(cc.empresa = fda.empresa)
                           AND (cc.revenda = fda.revenda)
                           AND (cc.contato = fda.contato)
                           AND (cc.origem = 'P')
                           LEFT OUTER JOIN fat_cliente ft ON(fda.transportador = ft.cliente),
                           fat_cliente fcl,
                           ger_departamento gd,
                           ger_usuario gu
                         WHERE
                           pr.empresa = :Empresa
                           AND pr.revenda = :Revenda
                           AND pr.tipo <> 'D'
                           AND pb.empresa = pr.empresa
                           AND pb.revenda = pr.revenda
                           AND pb.atende_balcao = pr.contato
                           AND PB.ITEM_ESTOQUE = PR.ITEM_ESTOQUE
                           AND cc.empresa = pb.empresa
                           AND cc.revenda = pb.revenda
                           AND cc.contato = pb.atende_balcao
                           AND cc.situacao = 'A'
                           AND gd.empresa = cc.empresa
                           AND gd.revenda = cc.revenda
                           AND gd.departamento = cc.departamento
                           AND gu.usuario = pr.solicitante
                           AND EXISTS (select CONTATO from FAT_EXPEDICAO
                                       where EMPRESA = PR.EMPRESA
                                       and   REVENDA = PR.REVENDA
                                       and   CONTATO = PR.CONTATO
                                       and   SITUACAO in ('E', 'P'))";

            // Departamento is a comma-separated list of codes. Each piece is trimmed and parsed as
            // a long, and pieces that do not parse are dropped, so " 3, x,7" becomes "in (3,7)".
            // Only parsed numbers reach the SQL text.
            if (!string.IsNullOrEmpty(request.Departamento))
            {
                var departamentos = new List<long>();
                foreach (var departamento in request.Departamento.Split(','))
                {
                    if (long.TryParse(departamento.Trim(), out var codigoDepartamento))
                        departamentos.Add(codigoDepartamento);
                }
                SQL = SQL + " AND gd.departamento in (" + string.Join(",", departamentos) + ")";
            }
            else
            {
                // When no department is given, the list is limited to departments flagged as
                // shipping departments (expedicao = 'S').
                SQL += " AND gd.expedicao = 'S' ";
            }
            // Contato is bound as a named parameter rather than concatenated into the text.
            if (request.Contato != null)
            {
                SQL += " AND cc.contato = :Contato";
            }
            // The start of the period is inclusive from midnight of the given day. Any time-of-day
            // part of the input is discarded by .Date.
            if (request.ContatoPeriodoInicio != null)
            {
                SQL +=
                    " AND cc.dta_contato >= "
                    + CNPUtils.DataPSql(((DateTime)request.ContatoPeriodoInicio).Date, IS_SQLSERVER);
            }
            // The end of the period is turned into "before midnight of the next day", so the whole
            // final day is included. An end day D becomes cc.dta_contato < D+1 00:00, which still
            // keeps a contact made at 23:59 on D.
            if (request.ContatoPeriodoFim != null)
            {
                SQL +=
                    " AND cc.dta_contato < "
                    + CNPUtils.DataPSql(
                        ((DateTime)request.ContatoPeriodoFim).Date.AddDays(1),
                        IS_SQLSERVER
                    );
            }
            // Filters on the exact packing-list number, which is bound as a parameter.
            if (request.Romaneio != null)
            {
                SQL += " AND pr.romaneio = :Romaneio";
            }
            // Same inclusive midnight start as the contact period, but applied to the requisition
            // date of the packing line.
            if (request.RomaneioPeriodoInicio != null)
            {
                SQL +=
                    " AND pr.dta_requisicao >= "
                    + CNPUtils.DataPSql(((DateTime)request.RomaneioPeriodoInicio).Date, IS_SQLSERVER);
            }
            // Exclusive next-day end, as for the contact period: an end day D admits requisitions
            // before D+1 00:00.
            if (request.RomaneioPeriodoFim != null)
            {
                SQL +=
                    " AND pr.dta_requisicao < "
                    + CNPUtils.DataPSql(
                        ((DateTime)request.RomaneioPeriodoFim).Date.AddDays(1),
                        IS_SQLSERVER
                    );
            }
            // A partial match on the carrier name. The wrapping % characters are added when the
            // parameter is bound in the query call below.
            if (!string.IsNullOrEmpty(request.Transportadora))
            {
                SQL = SQL + " AND ft.nome like :Transportadora";
            }
            // The transaction-type filter is compared against the value bound as TipoTransacao in
            // the query call below.
            if (!string.IsNullOrEmpty(request.TipoTransacao))
            {
                SQL = SQL + " AND pb.tipo_transacao in (:TipoTransacao)";
            }
            // Keeps only contacts in situation 'A' unless closed contacts were requested.
            if (!request.ExibirContatosFechados)
            {
                SQL += " AND cc.situacao = 'A' ";
            }
            // 'N' keeps lists not yet handed to shipping and 'S' keeps lists already handed over.
            // Any other character adds no filter.
            switch (request.LiberadoParaExpedicao)
            {
                case 'N':
                    SQL += " AND pr.dta_entrega_expedicao IS NULL";
                    break;

                case 'S':
                    SQL += " AND pr.dta_entrega_expedicao IS NOT NULL";
                    break;
            }
            // A single search value is matched against either the contact number or the
            // packing-list number.
            if (request.CampoPesquisa != null)
            {
                SQL +=
                    " AND (cc.contato = :CampoPesquisa OR pr.romaneio = :CampoPesquisa) ";
            }
            // The client join is appended last so that it follows the optional filters as one more
            // AND before GROUP BY. GROUP BY names every non-aggregated column of the SELECT, and
            // the rows come back ordered by contact and then packing list.
            SQL +=
                @" AND cc.cliente = fcl.cliente
                     GROUP BY
                       pr.contato,
                       pr.romaneio,
                       fcl.nome,
                       gd.nome_abrev,
                       pr.dta_entrega_expedicao,
                       pr.tipo,
                       pr.direcao,
                       ft.nome,
                       pr.observacao,
                       pb.tipo_transacao,
                       pr.usuario_separacao,
                       gu.nome,
                       pr.dta_inicio_separacao,
                       gu1.nome,
                       gu2.nome,
                       pr.impressora,
                       gd.departamento,
                       pb.tipo_venda
                     ORDER BY
                       pr.contato,
                       pr.romaneio";
            // Every parameter is always supplied, including ones whose clause was not appended.
            // When no carrier filter is used, the Transportadora parameter is "%%" and goes
            // unused.
            var result = DbContext.ObterLista<ExpedicaoEstoquistaContatosResult>(
                SQL,
                new
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Transportadora = "%" + request.Transportadora + "%",
                    TipoTransacao = request.TipoTransacao,
                    Contato = request.Contato,
                    Romaneio = request.Romaneio,
                    CampoPesquisa = request.CampoPesquisa
                }
            );

            // The invoice lookup runs only for rows with a shipping end date. It is one extra
            // query per such row, and every other row keeps NotaFiscal as returned by the list
            // query.
            foreach (ExpedicaoEstoquistaContatosResult datum in result)
            {
                if (datum.DtaExpedicaoFim != null)
                {
                    datum.NotaFiscal = ObterStatusNotaFiscal(
                        request.Empresa,
                        request.Revenda,
                        datum.Romaneio
                    );
                }
            }

            return result;
        }

        /// <summary>
        /// Opens a packing list for separation. The type from ObterTipo decides whether credentials
        /// are checked and whether this user claims the separation. BuscaEstoquistaSeparacao then
        /// loads the header and item grid, and when shipping has finished the invoice status is
        /// added. With fluxoDevolverVendedor set, the method returns right after loading and skips
        /// login, the claim and the invoice lookup. EntregarParaExpedicao and DevolverParaVendedor
        /// depend on that flag.
        /// </summary>
        public ExpedicaoEstoquistaSeparacaoResult ObtemEstoquistaSeparacao(
            ExpedicaoEstoquistaSeparacaoRequest request,
            bool fluxoDevolverVendedor = false
        )
        {
            int? usuario = null;
            // The type is read before anything else, because both the login decision and the
            // choice of SQL in BuscaEstoquistaSeparacao depend on it.
            var tipo = ObterTipo(request.Empresa, request.Revenda, request.Romaneio);
            // The internal return and hand-over flows pass through here without credentials.
            if (fluxoDevolverVendedor)
            {
                return BuscaEstoquistaSeparacao(request, fluxoDevolverVendedor, tipo);
            }
            // Types 'I' and 'E' both need credentials. For type 'N' the code skips straight to
            // loading the data, with no login.
            if (tipo == 'I' || tipo == 'E')
            {
                if (request.Login != null && request.Senha != null)
                {
                    var login = new Login();
                    // The password arrives as Base64 of UTF-8 bytes and is decoded before the
                    // login check. Input that is not valid Base64 makes Convert.FromBase64String
                    // throw a FormatException.
                    var senhaDecoded = Encoding.UTF8.GetString(
                        Convert.FromBase64String(request.Senha)
                    );
                    usuario = login.ApolloLogin(request.Login, senhaDecoded);
                    // The login call returns -1 for rejected credentials. Any other value is taken
                    // as the user id for the steps below.
                    if (usuario != -1)
                    {
                        // For type 'E', the logged-in user claims the separation. The start time
                        // and separator user are written on every row of this contact and packing
                        // list.
                        if (tipo == 'E')
                        {
                            var IS_SQLSERVER = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
                            // The timestamp is taken from the application server clock
                            // (DateTime.Now) and concatenated as a literal, so it does not come
                            // from the database clock. This UPDATE runs outside any transaction
                            // and stays in place even if the loading that follows throws.
                            var sqlSeparador =
                                @"UPDATE
                                           PEC_ROMANEIO
                                         SET
                                           DTA_INICIO_SEPARACAO = "
                                + CNPUtils.DataHoraPSql(DateTime.Now, IS_SQLSERVER)
                                + @",
                                           USUARIO_SEPARACAO = :usuario
                                         WHERE
                                           EMPRESA = :Empresa
                                           AND REVENDA = :Revenda
                                           AND CONTATO = :Contato
                                           AND ROMANEIO = :Romaneio";

                            DbContext.Execute(
                                sqlSeparador,
                                new
                                {
                                    usuario = usuario,
                                    Empresa = request.Empresa,
                                    Revenda = request.Revenda,
                                    Contato = request.Contato,
                                    Romaneio = request.Romaneio
                                }
                            );
                        }
                        else // tipo = 'I'
                        {
                            // For type 'I', a separator is already recorded. SqlLogin is bound to
                            // the request's Empresa, Revenda and Romaneio to read that separator,
                            // so only the same user can reopen the separation.
                            var usuarioSeparacao = DbContext.Obter<UsuarioExpedicao>(
                                SqlLogin(),
                                request
                            );
                            // Compares the nullable ids: a different logged-in user is rejected
                            // with a BeltaroException.
                            if (usuario != usuarioSeparacao.UsuarioSeparacao)
                                throw new BeltaroException(
                                    "Usuário informado é diferente do usuário separador"
                                );
                        }
                    }
                    else
                        throw new BeltaroException("Login inválido");
                }
                else
                    throw new BeltaroException("É necessário informar um usuário e senha");
            }
            // Loads the data for every type. For 'E' the separator stamp above has already been
            // written, so the header query sees the claimed row.
            var result = BuscaEstoquistaSeparacao(request, fluxoDevolverVendedor, tipo);
            // The invoice status is looked up only once the shipping end date is filled in.
            if (result.DtaExpedicaoFim != null)
            {
                result.NotaFiscal = ObterStatusNotaFiscal(
                    request.Empresa,
                    request.Revenda,
                    request.Romaneio
                );
            }
            return result;
        }

        /// <summary>
        /// Records a problem reason for one item in two places, the packing line (matched by
        /// NroLancamento) and the counter-sale line (matched by ItemEstoque). Both writes share one
        /// transaction, so either both take effect or neither does. The two tables matter because
        /// the 'N' item grid reads the reason from PEC_ROMANEIO, while the 'E'/'I' grid reads it
        /// from PEC_PECA_BALCAO.
        /// </summary>
        public void DefineProblemaItem(ExpedicaoEstoquistaSeparacaoProblemaRequest request)
        {
            var sqlRomaneio =
                @"UPDATE
                                         PEC_ROMANEIO
                                       SET
                                         MOTIVO_PROBLEMA = :Motivo
                                       WHERE
                                         EMPRESA = :Empresa
                                         AND REVENDA = :Revenda
                                         AND CONTATO = :Contato
                                         AND NRO_LANCAMENTO = :NroLancamento";
            var sqlPecaBalcao =
                @"UPDATE
                                        PEC_PECA_BALCAO
                                      SET
                                        MOTIVO = :Motivo
                                      WHERE
                                        EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND ATENDE_BALCAO = :Contato
                                        AND ITEM_ESTOQUE = :ItemEstoque";
            // The transaction is passed to both Execute calls so that they commit together.
            var dbTrans = DbContext.BeginTrasaction();
            try
            {
                DbContext.Execute(sqlRomaneio, request, dbTrans);
                DbContext.Execute(sqlPecaBalcao, request, dbTrans);
                DbContext.FazCommit(dbTrans);
            }
            catch (Exception)
            {
                // Any failure in either UPDATE or in the commit rolls back both. The original
                // exception is replaced by a BeltaroException with a fixed message.
                DbContext.FazRollback(dbTrans);
                throw new BeltaroException("Não foi possível definir o problema para o item");
            }
        }

        /// <summary>
        /// The reverse of DefineProblemaItem: it sets both reason columns to null in one
        /// transaction. Once the reasons are cleared, ExisteProblemaComItem no longer counts this
        /// item and EntregarParaExpedicao can go ahead.
        /// </summary>
        public void RetiraProblemaItem(ExpedicaoEstoquistaSeparacaoProblemaBaseModel request)
        {
            var sqlRomaneio =
                @"UPDATE
                                         PEC_ROMANEIO
                                       SET
                                         MOTIVO_PROBLEMA = null
                                       WHERE
                                         EMPRESA = :Empresa
                                         AND REVENDA = :Revenda
                                         AND CONTATO = :Contato
                                         AND NRO_LANCAMENTO = :NroLancamento";
            var sqlPecaBalcao =
                @"UPDATE
                                        PEC_PECA_BALCAO
                                      SET
                                        MOTIVO = null
                                      WHERE
                                        EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND ATENDE_BALCAO = :Contato
                                        AND ITEM_ESTOQUE = :ItemEstoque";
            var dbTrans = DbContext.BeginTrasaction();
            try
            {
                DbContext.Execute(sqlRomaneio, request, dbTrans);
                DbContext.Execute(sqlPecaBalcao, request, dbTrans);
                DbContext.FazCommit(dbTrans);
            }
            catch (Exception)
            {
                // Rolls back both UPDATEs on any failure and reports a fixed message instead of
                // the original exception.
                DbContext.FazRollback(dbTrans);
                throw new BeltaroException("Não foi possível remover o problema do item");
            }
        }

        /// <summary>
        /// Hands a packing list to shipping by stamping DTA_ENTREGA_EXPEDICAO. After that stamp,
        /// SqlLogin no longer matches the list when a separator is recorded, so ObterTipo stops
        /// returning 'I' for it. By default the hand-over is refused while any item carries a
        /// problem reason. With validarProblema false, the check is skipped and the separation
        /// start and separator user are stamped in the same UPDATE.
        /// </summary>
        public string EntregarParaExpedicao(
            ExpedicaoEstoquistaSeparacaoRequest request,
            bool validarProblema = true
        )
        {
            // Reloads the separation in the return-to-seller mode, which needs no login and does
            // no printing. The reloaded items are what the problem check below inspects.
            var dados = ObtemEstoquistaSeparacao(request, true);
            var IS_SQLSERVER = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // Only the SET part is built here. The WHERE is kept separate so that extra SET
            // columns can be inserted before it.
            var sql =
                @"UPDATE
                               PEC_ROMANEIO
                             SET
                               DTA_ENTREGA_EXPEDICAO = "
                + CNPUtils.DataHoraPSql(DateTime.Now, IS_SQLSERVER)
                + @" ";
            // Applies to all rows of this contact and packing list. The parameters are bound from
            // the request.
            var where =
                @" WHERE
                               EMPRESA = :Empresa
                               AND REVENDA = :Revenda
                               AND CONTATO = :Contato
                               AND ROMANEIO = :Romaneio";

            // When the problem check is skipped, the start time and separator user are set as
            // well. The user comes from the request's Usuario, and both timestamps use the
            // application clock.
            if (!validarProblema)
            {
                sql += " ,DTA_INICIO_SEPARACAO = " + CNPUtils.DataHoraPSql(DateTime.Now,
                    IS_SQLSERVER) + @",
                            USUARIO_SEPARACAO = :Usuario " + where;
                DbContext.Execute(sql, request);
                return "Encaminhado para expedição";
            }

            // Takes the normal path only when no loaded item has a reason. Otherwise control falls
            // through to the exception.
            if (!ExisteProblemaComItem(dados))
            {
                sql += where;
                DbContext.Execute(sql, request);
                return "Encaminhado para expedição";
            }
            throw new BeltaroException(
                "Não é possível encaminhar para expedição porque existe item com problema."
            );
        }

        /// <summary>
        /// Applies the same type rule that ObtemEstoquistaSeparacao applies, so a caller can know
        /// in advance whether credentials will be needed: 'I' or 'E' means yes, and 'N' means no.
        /// </summary>
        public bool ObtemPrecisaLogin(ExpedicaoEstoquistaSeparacaoRequest request)
        {
            var tipo = ObterTipo(request.Empresa, request.Revenda, request.Romaneio);
            if (tipo == 'I' || tipo == 'E')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a single-choice lookup of the distinct transaction types found in the
        /// counter-sale lines for one company and branch, sorted by type. The two ints are
        /// interpolated straight into the text, so they appear only as digits. The same column
        /// serves as both key and description, and the query runs before the lookup object is
        /// returned.
        /// </summary>
        public SelRegistro ObtemTipoTransacao(int empresa, int revenda)
        {
            var sr = new SelRegistro();
            sr.fCommandText =
                $@"SELECT
                                            DISTINCT ppb.TIPO_TRANSACAO
                                          FROM
                                            PEC_PECA_BALCAO ppb
                                          WHERE
                                            ppb.empresa = {empresa}
                                            AND ppb.revenda = {revenda}
                                          ORDER BY
                                            ppb.TIPO_TRANSACAO";
            sr.fMultiplaEscolha = false;
            sr.Colunas = new[] { "Tipo Transação" };
            sr.fCampoChave = "Tipo Transação";
            sr.fCampoDescricao = "Tipo Transação";
            sr.execute();
            return sr;
        }

        /// <summary>
        /// Builds a single-choice lookup of the reasons with TIPO_MOTIVO 'E' for the company and
        /// branch. The reason code is the key and its description is the shown text. The same
        /// GER_MOTIVO table supplies DesMotivo in both item-grid queries.
        /// </summary>
        public SelRegistro ObtemListaMotivos(int empresa, int revenda)
        {
            var sr = new SelRegistro();
            sr.fCommandText =
                $@"SELECT
                                            gm.MOTIVO AS Motivo,
                                            gm.DES_MOTIVO
                                          FROM
                                            GER_MOTIVO gm
                                          WHERE
                                            gm.EMPRESA = {empresa}
                                            AND gm.REVENDA = {revenda}
                                            AND gm.TIPO_MOTIVO = 'E'";
            sr.fMultiplaEscolha = false;
            sr.Colunas = new[] { "Motivo", "Descrição motivo" };
            sr.fCampoChave = "Motivo";
            sr.fCampoDescricao = "Descrição motivo";
            sr.execute();
            return sr;
        }

        /// <summary>
        /// Classifies a packing list by the row that SqlLogin returns. If there is no row, the type
        /// is 'N'. A row with a separator and no shipping-delivery date gives 'I'. Any other
        /// returned row gives 'E'. SqlLogin only returns rows that either have no separator yet, or
        /// have a separator but no delivery date, so 'E' in practice means no separator is
        /// recorded. Example: separator 15 with a null delivery date gives 'I'.
        /// </summary>
        public char ObterTipo(int empresa, int revenda, long romaneio)
        {
            char tipo;
            var sql = SqlLogin();
            // Only company, branch and packing-list number are bound, because SqlLogin does not
            // filter by contact.
            var usuarioSeparacao = DbContext.Obter<UsuarioExpedicao>(
                sql,
                new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Romaneio = romaneio
                }
            );
            if (usuarioSeparacao != null)
            {
                if (
                    (usuarioSeparacao.DtaEntregaExpedicao == null)
                    && (usuarioSeparacao.UsuarioSeparacao != null)
                )
                {
                    tipo = 'I';
                }
                else
                {
                    tipo = 'E';
                }
            }
            else
            {
                tipo = 'N';
            }
            return tipo;
        }

        /// <summary>
        /// Sends the packing list to each printer recorded on its lines. A printer for which
        /// ImprimirPdf returns true marks the PDF path. For any other printer, a print request is
        /// recorded through GerImpressaoRomaneioModulo. After the loop, the PDF path is reported
        /// before recording failures: code 206 takes precedence over code 208. With no recorded
        /// printers, the loop does nothing and the ready message is returned.
        /// </summary>
        private string ImprimeRomaneio(ExpedicaoEstoquistaSeparacaoRequest request)
        {
            // DISTINCT makes each printer appear once, even when several lines of the list share
            // it.
            var impressoras = DbContext.ObterLista<Impressoras>(
                "SELECT DISTINCT IMPRESSORA FROM PEC_ROMANEIO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ROMANEIO = :Romaneio AND CONTATO = :Contato",
                request
            );
            string mensagem;
            if (impressoras.Count == 0)
                mensagem = $"Romaneio {request.Romaneio} gerado sem identificação de impressora";
            mensagem =
                $"Pronto para imprimir Romaneio número {request.Romaneio} do Contato {request.Contato}.\r\n";
            var impressora = new GerImpressoraModulo();
            var impressoraRomaneio = new GerImpressaoRomaneioModulo();
            bool flPrint = false;
            bool flRecord = false;

            foreach (var impressora1 in impressoras)
            {
                if (
                    impressora.ImprimirPdf(request.Empresa, request.Revenda, impressora1.Impressora)
                )
                {
                    flPrint = true;
                }
                else
                {
                    // Each print request is recorded with type 'D', the requesting user and the
                    // current application time.
                    var gerImpressao = new GerImpressaoRomaneioModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Impressora = impressora1.Impressora,
                        Contato = request.Contato,
                        Romaneio = request.Romaneio,
                        TipoRomaneio = 'D',
                        UsuarioSolicitacao = request.Usuario,
                        DataSolicitacao = DateTime.Now
                    };
                    // Success is recognised only by this exact return text. Any other text counts
                    // as a failure for this printer and is added to the message.
                    if (
                        impressoraRomaneio.CriaRegistroGerImpressaoRomaneio(gerImpressao)
                        != "Registro gravado com sucesso"
                    )
                    {
                        flRecord = true;
                        mensagem +=
                            "Falha ao gravar romaneio para impressão: "
                            + $"{request.Empresa}.{request.Revenda} - Impressora {impressora1}"
                            + "\r\n";
                    }
                    else
                    {
                        mensagem += $"Impressão enviada para a impressora {impressora1}.\r\n";
                    }
                }
            }

            //Romaneio n está configurado para imprimir direto na impressora, então, o front deve tentar baixar o pdf via endpoint
            if (flPrint)
            {
                // Code 206 carries the packing-list number as the first argument so that the
                // caller knows which PDF to fetch. Because this is thrown, the messages built in
                // the loop are never returned.
                throw new BeltaroException(
                    request.Romaneio.ToString(),
                    "É necessário executar o endpoint para baixar o pdf.",
                    null,
                    206
                );
            }
            if (flRecord)
            {
                // Asks a yes/no question tied to the packing-list number, and delivers it through
                // a BeltaroException with code 208 so that the caller can show the dialog.
                BeltaroDialogConfirmationModel BeltaroDialogConfirmationModelQst =
                    ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                        "Ocorreu um problema na Impressão do romaneio pela a impressora, deseja obter o PDF? ",
                        identificacaoParametroComunicacao: request.Romaneio
                    );
                throw new BeltaroException(
                    "Operação necessita de confirmação",
                    "",
                    null,
                    208,
                    "",
                    BeltaroDialogConfirmationModelQst
                );
            }
            else
            {
                return mensagem;
            }
        }

        /// <summary>
        /// Sends an attendance back to the seller, all in one transaction. For each item with a
        /// reason, it copies the reason onto the packing line and posts a message to the user on
        /// that item's counter-sale line. It then deletes the shipping record through
        /// FatExpedicaoModulo, sets every counter-sale line of the contact back to situation 'P',
        /// and clears commitment on lines whose committed quantity is effectively zero.
        /// </summary>
        public string DevolverParaVendedor(
            DadosIdentificacaoAtendimentoModel dadosIdentificacaoAtendimentoModel,
            long romaneio
        )
        {
            // Builds the request that ObtemEstoquistaSeparacao expects from the attendance
            // identity and the packing-list number.
            var request = new ExpedicaoEstoquistaSeparacaoRequest
            {
                Romaneio = romaneio,
                Contato = dadosIdentificacaoAtendimentoModel.Contato,
                Empresa = dadosIdentificacaoAtendimentoModel.Empresa,
                Revenda = dadosIdentificacaoAtendimentoModel.Revenda,
                Usuario = dadosIdentificacaoAtendimentoModel.Usuario,
                CodigoOrigem = dadosIdentificacaoAtendimentoModel.CodigoOrigem
            };
            // Loads the items in the return-to-seller mode, with no login and no printing. Their
            // Motivo values decide which messages are sent.
            var dados = ObtemEstoquistaSeparacao(request, true);
            var sqlSeparacaoItemComProblemaUsuario =
                @"SELECT
                                 usuario
                               FROM
                                 PEC_PECA_BALCAO
                               WHERE
                                 EMPRESA = :Empresa
                                 AND REVENDA = :Revenda
                                 AND ATENDE_BALCAO = :Contato
                                 AND ITEM_ESTOQUE = :ItemEstoque";
            var sqlUpdateDeDetails =
                @"UPDATE
                                       PEC_PECA_BALCAO
                                     SET
                                       SITUACAO = 'P'
                                     WHERE
                                       EMPRESA = :Empresa
                                       AND REVENDA = :Revenda
                                       AND ATENDE_BALCAO = :Contato";

            var sqlMotivo =
                @"UPDATE PEC_ROMANEIO set MOTIVO_PROBLEMA = :Motivo
                                    where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_LANCAMENTO = :NroLancamento";

            // A committed quantity below 0.001 is treated as zero, which absorbs decimal
            // remainders. For example, 0.0004 is reset to 0 with COMPROMETIDO 'N', while 0.5 is
            // left as it is.
            var sqlAtualizaQuantidadeComprometida =
                @"UPDATE PEC_PECA_BALCAO SET COMPROMETIDO = 'N', QTDE_COMPROMETIDA = 0 WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato AND QTDE_COMPROMETIDA < 0.001";
            var dbTrans = DbContext.BeginTrasaction();
            // The messaging module gets the same DbContext and transaction, so the posted messages
            // commit or roll back together with the updates.
            var mensagem = new GerMensagemModulo(DbContext, dbTrans);
            // One model is reused for every problem item: UsuarioDestino and Mensagem are
            // overwritten before each post, while the date, sender, subject and situation stay the
            // same.
            var mensagemModel = new GerMensagemModel
            {
                DtaMensagem = DateTime.Now,
                UsuarioOrigem = dadosIdentificacaoAtendimentoModel.Usuario,
                Assunto = "Expedição de Itens",
                Situacao = 'N'
            };

            try
            {
                foreach (SeparacaoItemModel row in dados.SeparacaoItem)
                {
                    // Only items carrying a reason produce an update and a message. Items without
                    // one are left untouched here.
                    if (row.Motivo.HasValue)
                    {
                        // Writes the item's reason onto the packing line matched by NroLancamento.
                        // For type 'E'/'I' data the reason came from PEC_PECA_BALCAO, so after
                        // this step both tables hold it.
                        DbContext.Execute(
                            sqlMotivo,
                            new
                            {
                                Motivo = row.Motivo.Value,
                                Empresa = dadosIdentificacaoAtendimentoModel.Empresa,
                                Revenda = dadosIdentificacaoAtendimentoModel.Revenda,
                                Contato = dadosIdentificacaoAtendimentoModel.Contato,
                                NroLancamento = row.NroLancamento
                            },
                            dbTrans
                        );

                        // The message goes to the user recorded on the counter-sale line for this
                        // item, and is read inside the same transaction.
                        mensagemModel.UsuarioDestino = DbContext.ObterScalar<int>(
                            sqlSeparacaoItemComProblemaUsuario,
                            new
                            {
                                Empresa = dadosIdentificacaoAtendimentoModel.Empresa,
                                Revenda = dadosIdentificacaoAtendimentoModel.Revenda,
                                Contato = dadosIdentificacaoAtendimentoModel.Contato,
                                ItemEstoque = row.ItemEstoque
                            },
                            dbTrans
                        );
                        mensagemModel.Mensagem =
                            $@"Item enviado com problema. \r\n
                                               Contato: {dadosIdentificacaoAtendimentoModel.Contato} \r\n 
                                               Item: {row.ItemEstoquePub} \r\n 
                                               Usuário: {dadosIdentificacaoAtendimentoModel.Usuario} - {row.NomeUsuario}";
                        mensagem.PostGerMensagem(mensagemModel);
                    }
                }
                // Passes the attendance data and the open transaction to
                // FatExpedicaoModulo.Deletar. The list in ObtemListaEstoquistaContatos only shows
                // contacts that have a FAT_EXPEDICAO row in situation 'E' or 'P'.
                new FatExpedicaoModulo(DbContext).Deletar(
                    dadosIdentificacaoAtendimentoModel,
                    dbTrans
                );
                // Resets every counter-sale line of the contact, not just the lines with a
                // problem. The parameters are bound from the attendance model.
                DbContext.Execute(sqlUpdateDeDetails, dadosIdentificacaoAtendimentoModel, dbTrans);
                DbContext.Execute(
                    sqlAtualizaQuantidadeComprometida,
                    dadosIdentificacaoAtendimentoModel,
                    dbTrans
                );
                // Commits only after every step has succeeded. A failure anywhere in the try block
                // rolls back all the updates and messages together.
                DbContext.CommitTransaction();
                return "Atendimento encaminhado para o vendedor!";
            }
            catch (Exception)
            {
                // Any exception, including one from the messaging or deletion modules, is replaced
                // by a fixed BeltaroException message.
                DbContext.RollbackTransaction();
                throw new BeltaroException("Não foi possível devolver para o vendedor");
            }
        }

        /// <summary>
        /// Reads the separator user and the shipping-delivery date for a packing list whose contact
        /// belongs to a shipping department and has counter-sale lines. Only lines still open are
        /// kept: no separator yet, or a separator but no delivery date. It binds company, branch
        /// and packing-list number but not the contact. ObterTipo uses it for the type, and the 'I'
        /// check uses it for the recorded separator.
        /// </summary>
        private string SqlLogin()
        {
            return @"SELECT
                       PR.USUARIO_SEPARACAO AS UsuarioSeparacao,
                       PR.DTA_ENTREGA_EXPEDICAO AS DtaEntregaExpedicao
                     FROM
                       CAC_CONTATO CAC
                       INNER JOIN GER_DEPARTAMENTO GDD ON(CAC.EMPRESA = GDD.EMPRESA)
                       AND (CAC.REVENDA = GDD.REVENDA)
                       AND (CAC.DEPARTAMENTO = GDD.DEPARTAMENTO)
                       AND (GDD.EXPEDICAO = 'S')
                       INNER JOIN PEC_ROMANEIO PR ON(
                         PR.EMPRESA = CAC.EMPRESA
                         AND PR.REVENDA = CAC.REVENDA
                         AND PR.CONTATO = CAC.CONTATO
                       ),
                       FAT_CLIENTE CLI,
                       PEC_PECA_BALCAO PPB
                       LEFT OUTER JOIN FAT_DADO_ADICIONAL FDA ON(FDA.EMPRESA = PPB.EMPRESA)
                       AND (FDA.REVENDA = PPB.REVENDA)
                       AND (FDA.CONTATO = PPB.ATENDE_BALCAO)
                       AND (FDA.ORIGEM = 'P')
                     WHERE
                       PPB.EMPRESA = CAC.EMPRESA
                       AND PPB.REVENDA = CAC.REVENDA
                       AND PPB.ATENDE_BALCAO = CAC.CONTATO
                       AND CAC.CLIENTE = CLI.CLIENTE
                       AND PPB.EMPRESA = :Empresa
                       AND PPB.REVENDA = :Revenda
                       AND PR.ROMANEIO = :Romaneio
                       AND (
                         (PR.USUARIO_SEPARACAO IS NULL)
                         OR (
                           PR.USUARIO_SEPARACAO IS NOT NULL
                           AND PR.DTA_ENTREGA_EXPEDICAO IS NULL
                         )
                       )";
        }

        /// <summary>
        /// Header query for type 'N', taken from the front-desk record (FAT_FRENTE_CAIXA) in
        /// situation 'P' joined with the attendance and the client. When no row matches,
        /// BuscaEstoquistaSeparacao throws its "invoice already issued" message. Dates and
        /// separator details come from scalar subqueries over the packing list. Item totals are
        /// split by direction 'R' and 'D', and liberado_exp is fixed at 'S'.
        /// </summary>
        private string SqlSeparacaoContatoTipoN()
        {
            return @"SELECT 
                       FEX.CONTATO AS Contato,
                       CAC.DTA_CONTATO AS DataAtendimento,
                       CLI.NOME AS Cliente,
                       (
                         SELECT
                           DISTINCT dta_expedicao
                         FROM
                           pec_peca_balcao
                         WHERE
                           EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND ATENDE_BALCAO = :Contato
                       ) DtaExpedicaoInicio,
                       (
                         SELECT
                           DISTINCT dta_expedicao_fim
                         FROM
                           pec_peca_balcao
                         WHERE
                           EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND ATENDE_BALCAO = :Contato
                       ) DtaExpedicaoFim,
                       (
                         SELECT
                           DISTINCT dta_inicio_separacao
                         FROM
                           PEC_ROMANEIO
                         WHERE
                           EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato
                           AND ROMANEIO = :Romaneio
                       ) DtaSeparacaoInicio,
                       (
                         SELECT
                           DISTINCT dta_entrega_expedicao
                         FROM
                           PEC_ROMANEIO
                         WHERE
                           EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato
                           AND ROMANEIO = :Romaneio
                       ) DtaSeparacaoFim,
                       (
                         SELECT
                           DISTINCT gu.NOME
                         FROM
                           PEC_ROMANEIO pr
                           INNER JOIN GER_USUARIO gu ON gu.USUARIO = pr.USUARIO_SEPARACAO
                         WHERE
                           pr.EMPRESA = :Empresa
                           AND pr.REVENDA = :Revenda
                           AND pr.CONTATO = :Contato
                           AND pr.ROMANEIO = :Romaneio
                       ) NomeSeparador,
                       CLI.FISJUR CLI_FISJUR,
                       CASE
                       "
            + SqlEndereco()
            + @"
                       END ENDERECO,
                       CASE
                         WHEN CLI.ENDERECO_MALA = 2 THEN CLI.BAIRRO_COBRANCA
                         ELSE CLI.BAIRRO_ENTREGA
                       END BAIRRO,
                       CASE
                         WHEN CLI.ENDERECO_MALA = 2 THEN CLI.CEP_COBRANCA
                         ELSE CLI.CEP_ENTREGA
                       END CEP,
                       CASE
                         WHEN CLI.ENDERECO_MALA = 2 THEN CLI.MUNICIPIO_COBRANCA
                         ELSE CLI.MUNICIPIO_ENTREGA
                       END MUNICIPIO,
                       CASE
                         WHEN CLI.ENDERECO_MALA = 2 THEN CLI.UF_COBRANCA
                         ELSE CLI.UF_ENTREGA
                       END UF,
                       FEX.SITUACAO,
                       FEX.ORIGEM,
                       FEX.TIPO_TRANSACAO,
                       FEX.TIPO_OPERACAO,
                       FEX.CLIENTE_EMISSAO_NF,
                       FEX.CLIENTE_FATURAMENTO,
                       FEX.TIPO_VENDA,
                       (
                         SELECT
                           NOME
                         FROM
                           FAT_VENDEDOR
                         WHERE
                           EMPRESA = OFI.EMPRESA
                           AND REVENDA = OFI.REVENDA
                           AND VENDEDOR = OFI.VENDEDOR
                       ) Vendedor,
                       FDA.TRANSPORTADOR,
                       FDA.PLACA_TRANSPORTADOR,
                       FDA.NUMERO VOLUME,
                       FDA.QTD_VOLUMES,
                       (
                         SELECT
                           NOME
                         FROM
                           FAT_CLIENTE
                         WHERE
                           CLIENTE = FDA.TRANSPORTADOR
                       ) NOME_TRANSPORTADOR,
                       coalesce(
                         (
                           SELECT
                             SUM(quantidade)
                           FROM
                             pec_romaneio
                           WHERE
                             empresa = cac.empresa
                             AND revenda = cac.revenda
                             AND contato = cac.contato
                             AND direcao = 'R'
                         ),
                         0
                       ) QuantidadeItensRequisitados,
                       coalesce(
                         (
                           SELECT
                             SUM(qtd_conferida)
                           FROM
                             pec_romaneio
                           WHERE
                             empresa = cac.empresa
                             AND revenda = cac.revenda
                             AND contato = cac.contato
                             AND direcao = 'R'
                         ),
                         0
                       ) QuantidadeItensConferido,
                       coalesce(
                         (
                           SELECT
                             SUM(quantidade)
                           FROM
                             pec_romaneio
                           WHERE
                             empresa = cac.empresa
                             AND revenda = cac.revenda
                             AND contato = cac.contato
                             AND direcao = 'D'
                         ),
                         0
                       ) QuantidadeItensDevolvido,
                       coalesce(
                         (
                           SELECT
                             SUM(qtd_conferida)
                           FROM
                             pec_romaneio
                           WHERE
                             empresa = cac.empresa
                             AND revenda = cac.revenda
                             AND contato = cac.contato
                             AND direcao = 'D'
                         ),
                         0
                       ) QuantidadeItensConferidoDev,
                       'S' liberado_exp,
                       (
                         SELECT
                           DISTINCT pr.OBSERVACAO
                         FROM
                           PEC_ROMANEIO pr
                           INNER JOIN GER_USUARIO gu ON gu.USUARIO = pr.USUARIO_SEPARACAO
                         WHERE
                           EMPRESA = :Empresa
                           AND pr.REVENDA = :Revenda
                           AND pr.CONTATO = :Contato
                           AND pr.ROMANEIO = :Romaneio
                       ) Observacao,
                       (
                         SELECT
                           DISTINCT gu.LOGIN
                         FROM
                           PEC_ROMANEIO pr
                           INNER JOIN GER_USUARIO gu ON gu.USUARIO = pr.USUARIO_SEPARACAO
                         WHERE
                           EMPRESA = :Empresa
                           AND pr.REVENDA = :Revenda
                           AND pr.CONTATO = :Contato
                           AND pr.ROMANEIO = :Romaneio
                       ) UsuarioSeparador
                     FROM
                       CAC_CONTATO CAC
                       INNER JOIN GER_DEPARTAMENTO GDD ON(CAC.EMPRESA = GDD.EMPRESA)
                       AND (CAC.REVENDA = GDD.REVENDA)
                       AND (CAC.DEPARTAMENTO = GDD.DEPARTAMENTO)
                       AND (GDD.EXPEDICAO = 'S'),
                       OFI_ATENDIMENTO OFI,
                       FAT_CLIENTE CLI,
                       FAT_FRENTE_CAIXA FEX
                       LEFT OUTER JOIN FAT_DADO_ADICIONAL FDA ON(FEX.EMPRESA = FDA.EMPRESA)
                       AND (FEX.REVENDA = FDA.REVENDA)
                       AND (FEX.CONTATO = FDA.CONTATO)
                       AND (FEX.ORIGEM = FDA.ORIGEM)
                     WHERE
                       FEX.EMPRESA = CAC.EMPRESA
                       AND FEX.REVENDA = CAC.REVENDA
                       AND FEX.CONTATO = CAC.CONTATO
                       AND CAC.EMPRESA = OFI.EMPRESA
                       AND CAC.REVENDA = OFI.REVENDA
                       AND CAC.CONTATO = OFI.CONTATO
                       AND CAC.CLIENTE = CLI.CLIENTE
                       AND FEX.EMPRESA = :Empresa
                       AND FEX.REVENDA = :Revenda
                       AND FEX.CONTATO = :Contato
                       AND FEX.SITUACAO = 'P'";
        }

        /// <summary>
        /// Header query for types 'E' and 'I', built from the counter-sale lines and the packing
        /// list under the same open-state filter as SqlLogin. DISTINCT collapses the row repeated
        /// for each item into one header. The seller is matched by user rather than by attendance
        /// seller. liberado_exp is 'S' only when at least one FAT_EXPEDICAO row exists for the
        /// contact.
        /// </summary>
        private string SqlSeparacaoContatoTipoEI()
        {
            return @"SELECT DISTINCT
                       CAC.CONTATO Contato,
                       CAC.DTA_CONTATO DataAtendimento,
                       CLI.NOME Cliente,
                       CLI.FISJUR CLI_FISJUR,
                       CASE
                         "
            + SqlEndereco()
            + @"
                       END ENDERECO,
                       CASE
                         WHEN CLI.ENDERECO_MALA = 2 THEN CLI.BAIRRO_COBRANCA
                         ELSE CLI.BAIRRO_ENTREGA
                       END BAIRRO,
                       CASE
                         WHEN CLI.ENDERECO_MALA = 2 THEN CLI.CEP_COBRANCA
                         ELSE CLI.CEP_ENTREGA
                       END CEP,
                       CASE
                         WHEN CLI.ENDERECO_MALA = 2 THEN CLI.MUNICIPIO_COBRANCA
                         ELSE CLI.MUNICIPIO_ENTREGA
                       END MUNICIPIO,
                       CASE
                         WHEN CLI.ENDERECO_MALA = 2 THEN CLI.UF_COBRANCA
                         ELSE CLI.UF_ENTREGA
                       END UF,
                       (
                         SELECT
                           NOME
                         FROM
                           FAT_VENDEDOR
                         WHERE
                           EMPRESA = PPB.EMPRESA
                           AND REVENDA = PPB.REVENDA
                           AND USUARIO = PPB.USUARIO
                       ) Vendedor,
                       FDA.TRANSPORTADOR,
                       FDA.PLACA_TRANSPORTADOR,
                       FDA.NUMERO VOLUME,
                       FDA.QTD_VOLUMES,
                       (
                         SELECT
                           NOME
                         FROM
                           FAT_CLIENTE
                         WHERE
                           CLIENTE = FDA.TRANSPORTADOR
                       ) NOME_TRANSPORTADOR,
                       coalesce(
                         (
                           SELECT
                             SUM(quantidade)
                           FROM
                             pec_romaneio
                           WHERE
                             empresa = ppb.empresa
                             AND revenda = ppb.revenda
                             AND contato = ppb.atende_balcao
                             AND direcao = 'R'
                         ),
                         0
                       ) QuantidadeItensRequisitados,
                       coalesce(
                         (
                           SELECT
                             SUM(qtd_conferida)
                           FROM
                             pec_romaneio
                           WHERE
                             empresa = ppb.empresa
                             AND revenda = ppb.revenda
                             AND contato = ppb.atende_balcao
                             AND direcao = 'R'
                         ),
                         0
                       ) QuantidadeItensConferido,
                       coalesce(
                         (
                           SELECT
                             SUM(quantidade)
                           FROM
                             pec_romaneio
                           WHERE
                             empresa = ppb.empresa
                             AND revenda = ppb.revenda
                             AND contato = ppb.atende_balcao
                             AND direcao = 'D'
                         ),
                         0
                       ) QuantidadeItensDevolvido,
                       coalesce(
                         (
                           SELECT
                             SUM(qtd_conferida)
                           FROM
                             pec_romaneio
                           WHERE
                             empresa = ppb.empresa
                             AND revenda = ppb.revenda
                             AND contato = ppb.atende_balcao
                             AND direcao = 'D'
                         ),
                         0
                       ) QuantidadeItensConferidoDev,
                       (
                         CASE
                           WHEN (
                             SELECT
                               count(EMPRESA)
                             FROM
                               fat_expedicao
                             WHERE
                               empresa = ppb.empresa
                               AND revenda = ppb.revenda
                               AND contato = ppb.atende_balcao
                           ) > 0 THEN 'S'
                           ELSE 'N'
                         END
                       ) liberado_exp,
                       (
                         SELECT
                           DISTINCT gu.NOME
                         FROM
                           PEC_ROMANEIO pr
                           INNER JOIN GER_USUARIO gu ON gu.USUARIO = pr.USUARIO_SEPARACAO
                         WHERE
                           EMPRESA = :Empresa
                           AND pr.REVENDA = :Revenda
                           AND pr.CONTATO = :Contato
                           AND pr.ROMANEIO = :Romaneio
                       ) NomeSeparador,
                       (
                         SELECT
                           DISTINCT pr.OBSERVACAO
                         FROM
                           PEC_ROMANEIO pr
                           INNER JOIN GER_USUARIO gu ON gu.USUARIO = pr.USUARIO_SEPARACAO
                         WHERE
                           EMPRESA = :Empresa
                           AND pr.REVENDA = :Revenda
                           AND pr.CONTATO = :Contato
                           AND pr.ROMANEIO = :Romaneio
                       ) Observacao,
                       (
                         SELECT
                           DISTINCT gu.LOGIN
                         FROM
                           PEC_ROMANEIO pr
                           INNER JOIN GER_USUARIO gu ON gu.USUARIO = pr.USUARIO_SEPARACAO
                         WHERE
                           EMPRESA = :Empresa
                           AND pr.REVENDA = :Revenda
                           AND pr.CONTATO = :Contato
                           AND pr.ROMANEIO = :Romaneio
                       ) UsuarioSeparador,
                       PPB.dta_expedicao DtaExpedicaoInicio,
                       PPB.dta_expedicao_fim DtaExpedicaoFim,
                       PR.DTA_INICIO_SEPARACAO DtaSeparacaoInicio,
                       PR.dta_entrega_expedicao DtaSeparacaoFim
                     FROM
                       CAC_CONTATO CAC
                       INNER JOIN GER_DEPARTAMENTO GDD ON(CAC.EMPRESA = GDD.EMPRESA)
                       AND (CAC.REVENDA = GDD.REVENDA)
                       AND (CAC.DEPARTAMENTO = GDD.DEPARTAMENTO)
                       AND (GDD.EXPEDICAO = 'S')
                       INNER JOIN PEC_ROMANEIO PR ON(
                         PR.EMPRESA = CAC.EMPRESA
                         AND PR.REVENDA = CAC.REVENDA
                         AND PR.CONTATO = CAC.CONTATO
                       ),
                       FAT_CLIENTE CLI,
                       PEC_PECA_BALCAO PPB
                       LEFT OUTER JOIN FAT_DADO_ADICIONAL FDA ON(FDA.EMPRESA = PPB.EMPRESA)
                       AND (FDA.REVENDA = PPB.REVENDA)
                       AND (FDA.CONTATO = PPB.ATENDE_BALCAO)
                       AND (FDA.ORIGEM = 'P')
                     WHERE
                       PPB.EMPRESA = CAC.EMPRESA
                       AND PPB.REVENDA = CAC.REVENDA
                       AND PPB.ATENDE_BALCAO = CAC.CONTATO
                       AND CAC.CLIENTE = CLI.CLIENTE
                       AND PPB.EMPRESA = :Empresa
                       AND PPB.REVENDA = :Revenda
                       AND PR.ROMANEIO = :Romaneio
                       AND (
                         (PR.USUARIO_SEPARACAO IS NULL)
                         OR (
                           PR.USUARIO_SEPARACAO IS NOT NULL
                           AND PR.DTA_ENTREGA_EXPEDICAO IS NULL
                         )
                       )";
        }

        /// <summary>
        /// Item grid for type 'N'. The reason is read from PEC_ROMANEIO.MOTIVO_PROBLEMA, and
        /// USUARIO is the conferencing user. Lines appear only for active contacts in shipping
        /// departments that have a front-desk record. Quantities, packaging and weight come through
        /// coalesce as 0 when null.
        /// </summary>
        private string SqlSeparacaoGridTipoN()
        {
            return @"SELECT
                       USU.NOME NomeUsuario,
                       ROM.ITEM_ESTOQUE ItemEstoque,
                       ROM.NRO_LANCAMENTO NroLancamento,
                       PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                       PIE.DES_ITEM_ESTOQUE Descricao,
                       coalesce(PIE.QTD_EMBALAGEM, 0) QTD_EMBALAGEM,
                       coalesce(PIE.PESO_ITEM, 0) PESO_ITEM,
                       ROM.USUARIO_CONFERENCIA USUARIO,
                       coalesce(ROM.QUANTIDADE, 0) Quantidade,
                       coalesce(ROM.QTD_CONFERIDA, 0) QTDE_CONFERIDA,
                       ROM.ROMANEIO Romaneio,
                       ROM.CONTATO,
                       ROM.DIRECAO Tipo,
                       USU.NOME Conferente,
                       ROM.MOTIVO_PROBLEMA Motivo,
                       (
                         SELECT
                           gm.DES_MOTIVO
                         FROM
                           GER_MOTIVO gm
                         WHERE
                           gm.EMPRESA = :Empresa
                           AND gm.REVENDA = :Revenda
                           AND gm.MOTIVO = ROM.MOTIVO_PROBLEMA
                       ) DesMotivo,
                       PUM.MULTIPLO_VENDA
                     FROM
                       PEC_ROMANEIO ROM
                       LEFT OUTER JOIN GER_USUARIO USU ON(ROM.USUARIO_CONFERENCIA = USU.USUARIO),
                       PEC_ITEM_ESTOQUE PIE,
                       FAT_FRENTE_CAIXA FFC,
                       CAC_CONTATO CCC,
                       GER_DEPARTAMENTO GDP,
                       PEC_UNIDADE_MEDIDA PUM
                     WHERE
                       PIE.EMPRESA = ROM.EMPRESA
                       AND PIE.ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                       AND FFC.EMPRESA = ROM.EMPRESA
                       AND FFC.REVENDA = ROM.REVENDA
                       AND FFC.CONTATO = ROM.CONTATO
                       AND FFC.EMPRESA = CCC.EMPRESA
                       AND FFC.REVENDA = CCC.REVENDA
                       AND FFC.CONTATO = CCC.CONTATO
                       AND CCC.EMPRESA = GDP.EMPRESA
                       AND CCC.REVENDA = GDP.REVENDA
                       AND CCC.DEPARTAMENTO = GDP.DEPARTAMENTO
                       AND PIE.UNIDADE_MEDIDA = PUM.UNIDADE_MEDIDA
                       AND GDP.EXPEDICAO = 'S'
                       AND CCC.SITUACAO = 'A'
                       AND ROM.EMPRESA = :Empresa
                       AND ROM.REVENDA = :Revenda
                       AND ROM.CONTATO = :Contato
                       AND ROM.ROMANEIO = :Romaneio";
        }

        /// <summary>
        /// Item grid for types 'E' and 'I'. The reason and its description are read from the
        /// counter-sale line whose item and ORDEM match this packing line's item and
        /// NRO_LANCAMENTO. USUARIO is the highest user id among the contact's counter-sale lines.
        /// Unlike the 'N' grid, there is no department or contact-situation filter.
        /// </summary>
        private string SqlSeparacaoGridTipoEI()
        {
            return @"SELECT
                       USU.NOME NomeUsuario,
                       ROM.ITEM_ESTOQUE ItemEstoque,
                       ROM.NRO_LANCAMENTO NroLancamento,
                       PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                       PIE.DES_ITEM_ESTOQUE Descricao,
                       coalesce(PIE.QTD_EMBALAGEM, 0) QTD_EMBALAGEM,
                       coalesce(PIE.PESO_ITEM, 0) PESO_ITEM,
                       (
                         SELECT
                           MAX(USUARIO)
                         FROM
                           PEC_PECA_BALCAO
                         WHERE
                           EMPRESA = ROM.EMPRESA
                           AND REVENDA = ROM.REVENDA
                           AND ATENDE_BALCAO = ROM.CONTATO
                       ) USUARIO,
                       coalesce(ROM.QUANTIDADE, 0) QUANTIDADE,
                       coalesce(ROM.QTD_CONFERIDA, 0) QTDE_CONFERIDA,
                       ROM.ROMANEIO Romaneio,
                       ROM.CONTATO,
                       ROM.DIRECAO Tipo,
                       USU.NOME CONF_NOME,
                       (
                         SELECT
                           MOTIVO
                         FROM
                           PEC_PECA_BALCAO
                         WHERE
                           EMPRESA = ROM.EMPRESA
                           AND REVENDA = ROM.REVENDA
                           AND ATENDE_BALCAO = ROM.CONTATO
                           AND ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                           AND ORDEM = ROM.NRO_LANCAMENTO
                       ) Motivo,
                       (
                         SELECT
                           m.DES_MOTIVO
                         FROM
                           GER_MOTIVO m,
                           PEC_PECA_BALCAO PPB
                         WHERE
                           m.EMPRESA = PPB.EMPRESA
                           AND m.REVENDA = PPB.REVENDA
                           AND m.MOTIVO = PPB.MOTIVO
                           AND PPB.EMPRESA = ROM.EMPRESA
                           AND PPB.REVENDA = ROM.REVENDA
                           AND PPB.ATENDE_BALCAO = ROM.CONTATO
                           AND ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                           AND ORDEM = ROM.NRO_LANCAMENTO
                       ) DesMotivo,
                       PUM.MULTIPLO_VENDA
                     FROM
                       PEC_ROMANEIO ROM
                       LEFT OUTER JOIN GER_USUARIO USU ON(ROM.USUARIO_CONFERENCIA = USU.USUARIO),
                       PEC_ITEM_ESTOQUE PIE,
                       PEC_UNIDADE_MEDIDA PUM
                     WHERE
                       PIE.EMPRESA = ROM.EMPRESA
                       AND PIE.ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                       AND PIE.UNIDADE_MEDIDA = PUM.UNIDADE_MEDIDA
                       AND ROM.EMPRESA = :Empresa
                       AND ROM.REVENDA = :Revenda
                       AND ROM.CONTATO = :Contato
                       AND ROM.ROMANEIO = :Romaneio";
        }

        /// <summary>
        /// Stops at the first item that has a reason. The loop condition checks the flag first, so
        /// an empty item list returns false.
        /// </summary>
        private bool ExisteProblemaComItem(ExpedicaoEstoquistaSeparacaoResult dados)
        {
            var existeProblema = false;
            for (var index = 0; !existeProblema && index < dados.SeparacaoItem.Count; index++)
            {
                if (dados.SeparacaoItem[index].Motivo.HasValue)
                {
                    existeProblema = true;
                }
            }
            return existeProblema;
        }

        /// <summary>
        /// Picks the SQL pair by type: 'E' and 'I' share the counter-sale queries, and every other
        /// type uses the front-desk queries. Each branch throws a fixed message when the header row
        /// is missing, and otherwise attaches the item grid loaded with the same request.
        /// </summary>
        private ExpedicaoEstoquistaSeparacaoResult BuscaEstoquistaSeparacao(
            ExpedicaoEstoquistaSeparacaoRequest request,
            bool fluxoDevolverVendedor,
            char tipo
        )
        {
            if ((tipo == 'E') || (tipo == 'I'))
            {
                var result = DbContext.Obter<ExpedicaoEstoquistaSeparacaoResult>(
                    SqlSeparacaoContatoTipoEI(),
                    request
                );
                if (result == null)
                    throw new BeltaroException(
                        "Ocorreu um erro. Não é possível continuar com este contato."
                    );

                result.SeparacaoItem = DbContext.ObterLista<SeparacaoItemModel>(
                    SqlSeparacaoGridTipoEI(),
                    request
                );
                // A per-company, per-branch setting decides whether opening the list also prints
                // it.
                var permiteConfRomaneio = new ParametrosConfiguracaoVepModulo().ConfiguracaoRomaneioSeparacao(
                    request.Empresa,
                    request.Revenda
                );
                // Printing happens only when a separation is claimed (type 'E'), and never in the
                // return or hand-over flows. ImprimeRomaneio can throw code 206 or 208 out of this
                // method. In that case the caller gets the exception instead of the result, while
                // the separator stamp already written stays in place.
                if ((tipo == 'E') && permiteConfRomaneio && !fluxoDevolverVendedor)
                {
                    result.MensagemRomaneio = ImprimeRomaneio(request);
                }
                return result;
            }
            var resultado = DbContext.Obter<ExpedicaoEstoquistaSeparacaoResult>(
                SqlSeparacaoContatoTipoN(),
                request
            );
            if (resultado == null)
                throw new BeltaroException(
                    "Nota fiscal já emitida! Não é possível continuar com este contato."
                );

            resultado.SeparacaoItem = DbContext.ObterLista<SeparacaoItemModel>(
                SqlSeparacaoGridTipoN(),
                request
            );
            return resultado;
        }
        /// <summary>
        /// Returns the WHEN/ELSE branch of the address CASE. Address-list option 2 selects the
        /// billing fields, and any other value selects the delivery fields. Each part is cast to
        /// varchar(1000) and joined with spaces. SQL Server uses + and Oracle uses ||. On Oracle a
        /// NULL part is treated as empty, while SQL Server's + by default makes the whole address
        /// NULL.
        /// </summary>
        public string SqlEndereco()
        {
            var IS_SQLSERVER = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            if (IS_SQLSERVER == "SQLSERVER")
            {
                return @"WHEN CLI.ENDERECO_MALA = 2 THEN cast(CLI.TIPOVIA_COBRANCA AS varchar(1000)) + ' ' + cast(CLI.LOGRADOURO_COBRANCA AS varchar(1000)) + ' ' + cast(CLI.COMPLEMENTO_COBRANCA AS varchar(1000))
                         ELSE cast(CLI.TIPOVIA_ENTREGA AS varchar(1000)) + ' ' + cast(CLI.LOGRADOURO_ENTREGA AS varchar(1000)) + ' ' + cast(CLI.COMPLEMENTO_ENTREGA AS varchar(1000))";
            }
            else
            {
                return @"WHEN CLI.ENDERECO_MALA = 2 THEN CAST(CLI.TIPOVIA_COBRANCA AS varchar(1000)) || ' ' || CAST(CLI.LOGRADOURO_COBRANCA AS varchar(1000)) || ' ' || CAST(CLI.COMPLEMENTO_COBRANCA AS varchar(1000))
                        ELSE CAST(CLI.TIPOVIA_ENTREGA AS varchar(1000)) || ' ' || CAST(CLI.LOGRADOURO_ENTREGA AS varchar(1000)) || ' ' || CAST(CLI.COMPLEMENTO_ENTREGA AS varchar(1000))";
            }
        }

        /// <summary>
        /// Finds the invoice number of the contact behind this packing list, using only movement
        /// headers with status 'F'. A value above 0 gives "Nota Fiscal 1234" for number 1234. Any
        /// other result gives the waiting text. ObtemListaEstoquistaContatos and
        /// ObtemEstoquistaSeparacao call it only once shipping has finished.
        /// </summary>
        public string ObterStatusNotaFiscal(int empresa, int revenda, long romaneio)
        {
            string sqlStatus =
                @"SELECT
                          fmc.numero_nota_fiscal 
                        FROM
                          pec_romaneio pr
                          INNER JOIN fat_movimento_capa fmc ON (
                            fmc.empresa = pr.empresa
                            AND fmc.revenda = pr.revenda
                            AND fmc.contato = pr.contato
                          )
                        WHERE
                          pr.empresa = :empresa
                          AND pr.revenda = :revenda
                          AND pr.romaneio = :romaneio
                          AND fmc.status = 'F'";

            long numeroNotaFiscal = DbContext.ObterScalar<long>(
                sqlStatus,
                new { empresa, revenda, romaneio }
            );

            return numeroNotaFiscal > 0
                ? $"Nota Fiscal {numeroNotaFiscal}"
                : "Aguardando emissão nota fiscal";
        }
    }
}
