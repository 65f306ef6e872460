/*
 * Handles dispatch (expedição) of counter attendances, moving from listing to item conference to
 * hand-off to the checkout (frente de caixa). ObtemListaExpedicaoContatos assembles a filtered
 * listing query. ObtemListaExpedicao picks a type through ListaContatos; type 'E' requires a login
 * and stamps the expedition start, then loads header and items through SqlExpedicao and
 * GravaCadastroGrid. AtualizarQuantidade and AtualizarQuantidadeCodigoItem record conferred
 * quantities in one transaction. ValidaFinalizacaoExpedicao ends the flow through
 * LiberaAtendimento and EnviaFrenteCaixa. The balcão flag from
 * FatExpedicaoModulo.VerificaExpedicaoBalcao ('S' or 'N') chooses the queries and target tables,
 * and BancoDeDados chooses the SQL dialect.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.VEP;
using MelveLin.DTO.Results.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelveLin.Application.VEP.Modulo.Expedicao
{
    /// <summary>
    /// Keeps no per-call state beyond the constant query; every method creates the helper modules
    /// it needs and works through the inherited DbContext, so calls can come in any order and each
    /// re-reads what it needs from the database.
    /// </summary>
    public class ExpedicaoModulo : BaseModulo
    {
        /// <summary>
        /// Yields a non-null scalar only when the attendance has a FAT_EXPEDICAO row marked
        /// EXPEDICAO_BALCAO = 'S'. ListaContatos uses it instead of SqlListaContatos when the
        /// balcão flag is 'S', and any row found makes the type 'E'.
        /// </summary>
        private const string SQL_LISTA_CONTATOS_EXPEDICAO_BALCAO = @"
                                                                    SELECT 
                                                                        1
                                                                    FROM FAT_EXPEDICAO FE 
                                                                    WHERE FE.EMPRESA = :Empresa
                                                                      AND FE.REVENDA = :Revenda
                                                                      AND FE.CONTATO = :Contato
                                                                      AND FE.EXPEDICAO_BALCAO = 'S'";

        /// <summary>
        /// The tag returned here is passed to DataPSql and DataHoraPSql to format date literals,
        /// and it picks the dialect branch in ObtemListaExpedicaoContatos. Any connection that
        /// IsSqlServer rejects is reported as ORACLE.
        /// </summary>
        public string BancoDeDados
        {
            get
            {
                // Only two values can come out, so a comparison against "SQLSERVER" is enough to
                // choose the dialect everywhere in the class.
                if (!DbContext.IsSqlServer())
                    return "ORACLE";

                return "SQLSERVER";
            }
        }

        /// <summary>
        /// Builds the listing SQL in stages: a dialect-specific outer SELECT, the aggregated inner
        /// query P1, optional request filters, fixed exclusions, the GROUP BY, and a join back to
        /// PEC_ROMANEIO for user names. It then fetches the rows and asks for a nota fiscal status
        /// only on rows whose expedition has ended.
        /// </summary>
        public List<ExpedicaoContatosResult> ObtemListaExpedicaoContatos(ExpedicaoEstoquistaContatosRequest request)
        {
            var sql = "";
            // NomeExpedidor is a scalar subquery, so it may return at most one name. SQL Server
            // limits it with top 1. The Oracle text places ROWNUM = 1 inside the IN subquery,
            // which limits the set of usuario_expedicao values searched rather than the outer name
            // list.
            if (BancoDeDados == "SQLSERVER")
            {
                sql = @"SELECT
                          DISTINCT P1.*,
                          gu1.NOME AS NomeSeparador,
                          gu.nome AS NomeVendedor,
                          (
                            SELECT
                              top 1 gu2.nome
                            FROM
                              ger_usuario gu2
                            WHERE
                              gu2.USUARIO IN (
                                SELECT
                                  ppb.USUARIO_EXPEDICAO
                                FROM
                                  PEC_PECA_BALCAO ppb
                                WHERE
                                  P1.empresa = ppb.EMPRESA
                                  AND p1.revenda = ppb.revenda
                                  AND p1.contato = ppb.ATENDE_BALCAO
                              )
                          ) AS NomeExpedidor";
            }
            else
            {
                sql = @"SELECT
                          DISTINCT P1.*,
                          gu1.NOME AS NomeSeparador,
                          gu.nome AS NomeVendedor,
                          (
                            SELECT
                              gu2.nome
                            FROM
                              ger_usuario gu2
                            WHERE
                              gu2.USUARIO IN (
                                SELECT
                                  ppb.USUARIO_EXPEDICAO
                                FROM
                                  PEC_PECA_BALCAO ppb
                                WHERE
                                  P1.empresa = ppb.EMPRESA
                                  AND p1.revenda = ppb.revenda
                                  AND p1.contato = ppb.ATENDE_BALCAO
                                  AND ROWNUM = 1
                              )
                          ) AS NomeExpedidor";
            }
            // P1 yields one row per grouped contato/romaneio. T2 sums quantidade, T3 sums
            // qtd_conferida, T4 sums quantidade * val_unitario and T5 sums qtd_conferida *
            // val_unitario, each per romaneio. T1 counts fat_expedicao rows per contato. The MAX
            // wrappers only satisfy GROUP BY, because each derived total is already constant per
            // romaneio. Example: a romaneio with lines of 2 and 3 units at 10 each gives
            // Quantidade 5 and ValorRomaneio 50. LiberadoExpedicao becomes 'S' once any
            // fat_expedicao row exists, and existe_problema becomes 'S' when any motivo_problema
            // is above 0.
            sql += $@" FROM
                          (
                            SELECT
                              pr.contato AS Contato,
                              cc.dta_contato AS DtaContato,
                              pr.romaneio AS Romaneio,
                              MAX(pr.dta_requisicao) DataRequisicao,
                              fcl.nome nome_cliente,
                              gd.nome_abrev AS NomeAbreviadoDepartamento,
                              MAX(
                                CASE
                                  WHEN (T1.VALOR) > 0 THEN 'S'
                                  ELSE 'N'
                                END
                              ) LiberadoExpedicao,
                              pr.direcao AS Tipo,
                              ft.nome AS NomeTransportadora,
                              pr.observacao AS Observacao,
                              pb.tipo_transacao AS TipoTransacao,
                              MAX(coalesce((T2.VALOR), 0)) Quantidade,
                              MAX(coalesce((T3.VALOR), 0)) QtdConferida,
                              MAX(coalesce((T4.VALOR), 0)) ValorRomaneio,
                              MAX(coalesce((T5.VALOR), 0)) val_conferida,
                              MIN(pb.dta_expedicao) AS DtaExpedicaoInicio,
                              MAX(pb.dta_expedicao_fim) AS DtaExpedicaoFim,
                              pr.dta_inicio_separacao AS DtaSeparacaoInicio,
                              pr.dta_entrega_expedicao AS DtaSeparacaoFim,
                              (
                                CASE
                                  WHEN MAX(pr.motivo_problema) > 0 THEN 'S'
                                  ELSE 'N'
                                END
                              ) existe_problema,
                              pr.empresa,
                              pr.revenda
                            FROM
                              pec_peca_balcao pb,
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
                              ) T5 ON (
                                T5.empresa = pr.empresa
                                AND T5.revenda = pr.revenda
                                AND T5.romaneio = pr.romaneio
                              )
                              LEFT OUTER JOIN (
                                SELECT
                                  romaneio,
                                  revenda,
                                  empresa,
                                  SUM(quantidade * val_unitario) VALOR
                                FROM
                                  pec_romaneio
                                GROUP BY
                                  empresa,
                                  revenda,
                                  romaneio
                              ) T4 ON (
                                T4.empresa = pr.empresa
                                AND T4.revenda = pr.revenda
                                AND T4.romaneio = pr.romaneio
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
                                  SUM(quantidade) VALOR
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
                              ),
                              cac_contato cc
                              LEFT OUTER JOIN (
                                SELECT
                                  contato,
                                  revenda,
                                  empresa,
                                  count(EMPRESA) VALOR
                                FROM
                                  fat_expedicao
                                GROUP BY
                                  empresa,
                                  revenda,
                                  contato
                              ) T1 ON (
                                T1.empresa = cc.empresa
                                AND T1.revenda = cc.revenda
                                AND T1.contato = cc.contato
                              )
                              LEFT OUTER JOIN fat_dado_adicional fda ON(cc.empresa = fda.empresa)
                              AND (cc.revenda = fda.revenda)
                              AND (cc.contato = fda.contato)
                              AND (cc.origem = 'P')
                              LEFT OUTER JOIN fat_cliente ft ON(fda.transportador = ft.cliente),
                              fat_cliente fcl,
                              ger_departamento gd
                            WHERE
                              pr.empresa = :Empresa
                              AND pr.revenda = :Revenda
                              AND pb.empresa = pr.empresa
                              AND pb.revenda = pr.revenda
                              AND pb.atende_balcao = pr.contato
                              AND cc.empresa = pb.empresa
                              AND cc.revenda = pb.revenda
                              AND cc.contato = pb.atende_balcao
                              AND cc.situacao = 'A'
                              AND gd.empresa = cc.empresa
                              AND gd.revenda = cc.revenda
                              AND gd.departamento = cc.departamento";

            // The department list comes as comma-separated text. Each entry is trimmed and kept
            // only if it parses as a long, so "10, x ,20" becomes "in (10,20)". Only digits reach
            // the SQL text this way.
            if (!string.IsNullOrEmpty(request.Departamento))
            {
                var departamentos = request.Departamento.Split(',').Select(d => d.Trim()).Where(d => long.TryParse(d, out _));
                sql += " AND gd.departamento in (" + string.Join(",", departamentos) + ")";
            }
            else
                sql += " AND gd.expedicao = 'S' ";

            // Narrows the listing to a single attendance number when one is given.
            if (request.Contato != null)
                sql += $" AND cc.contato = {request.Contato}";

            // The start bound is inclusive from midnight of the given day.
            if (request.ContatoPeriodoInicio != null)
                sql += " AND cc.dta_contato >= " + request.ContatoPeriodoInicio.Value.Date.DataPSql(BancoDeDados);

            // The end bound is made exclusive at midnight of the following day, so rows from any
            // hour of the chosen last day are still kept.
            if (request.ContatoPeriodoFim != null)
                sql += " AND cc.dta_contato < " + request.ContatoPeriodoFim.Value.Date.AddDays(1).DataPSql(BancoDeDados);

            if (request.Romaneio != null)
                sql += $" AND pr.romaneio = {request.Romaneio}";

            // Requisition dates use the same inclusive-start and next-day-exclusive-end pattern as
            // the contact dates above.
            if (request.RomaneioPeriodoInicio != null)
                sql += " AND pr.dta_requisicao >= " + request.RomaneioPeriodoInicio.Value.Date.DataPSql(BancoDeDados);

            if (request.RomaneioPeriodoFim != null)
                sql += " AND pr.dta_requisicao < " + request.RomaneioPeriodoFim.Value.Date.AddDays(1).DataPSql(BancoDeDados);

            // The transporter name is bound as a parameter and wrapped in % when the parameters
            // are built, so this is a contains match on ft.nome.
            if (!string.IsNullOrEmpty(request.Transportadora))
                sql += " AND ft.nome like :Transportadora";

            // TipoTransacao is bound as one parameter inside IN, so the whole request string is
            // compared as a single value.
            if (!string.IsNullOrEmpty(request.TipoTransacao))
                sql += " AND pb.tipo_transacao in (:TipoTransacao)";

            // These conditions always apply. They join the client, drop attendances that already
            // have a FAT_FRENTE_CAIXA row of origin 'P', and keep only romaneios that have a
            // separation user and a delivery-to-expedition date, which means separation has
            // finished.
            sql += @" AND cc.cliente = fcl.cliente
                     AND NOT EXISTS (
                       SELECT
                         contato
                       FROM
                         fat_frente_caixa
                       WHERE
                         empresa = cc.empresa
                         AND revenda = cc.revenda
                         AND contato = cc.contato
                         AND origem = 'P')
                         AND pr.usuario_separacao IS NOT NULL
                         AND pr.dta_entrega_expedicao IS NOT NULL
                     ";

            // One search value is tried against both the attendance number and the romaneio
            // number.
            if (request.CampoPesquisa != null)
                sql += $" AND (cc.contato = {request.CampoPesquisa} OR pr.romaneio = {request.CampoPesquisa}) ";

            // P1 is joined back to PEC_ROMANEIO on contato and romaneio, which gives one row per
            // romaneio line. The DISTINCT in the outer SELECT collapses these rows again, and each
            // line contributes its usuario_separacao and solicitante names.
            sql += @" GROUP BY
                            pr.contato,
                            cc.dta_contato,
                            pr.romaneio,
                            fcl.nome,
                            gd.nome_abrev,
                            pr.dta_entrega_expedicao,
                            pr.tipo,
                            pr.direcao,
                            ft.nome,
                            pr.dta_inicio_separacao,
                            pr.observacao,
                            pb.tipo_transacao,
                            pr.empresa,
                            pr.revenda
                        ) P1
                        INNER JOIN PEC_ROMANEIO pr ON (
                          P1.empresa = pr.EMPRESA
                          AND p1.revenda = pr.revenda
                          AND p1.contato = pr.contato
                          AND p1.romaneio = pr.romaneio
                        )
                        LEFT OUTER JOIN ger_usuario gu1 ON(gu1.usuario = pr.usuario_separacao)
                        LEFT OUTER JOIN ger_usuario gu ON(gu.usuario = pr.solicitante)
                      ORDER BY
                        P1.contato,
                        P1.romaneio";

            // Empresa and Revenda bind to the :Empresa and :Revenda markers. Transportadora is
            // always sent wrapped in % so the LIKE clause, when appended, matches anywhere in the
            // name.
            var listaExpedicao = DbContext.ObterLista<ExpedicaoContatosResult>(sql, new
            {
                request.Empresa,
                request.Revenda,
                Transportadora = "%" + request.Transportadora + "%",
                request.TipoTransacao
            });

            // A single ExpedicaoEstoquistaModulo instance serves every row of the loop below.
            var modulo = new ExpedicaoEstoquistaModulo();

            foreach (var expedicao in listaExpedicao)
            {
                // The nota fiscal status is looked up once per row, and only for rows with
                // DtaExpedicaoFim set, meaning dispatch has been finished; other rows keep
                // NotaFiscal as loaded.
                if (expedicao.DtaExpedicaoFim != null)
                    expedicao.NotaFiscal = modulo.ObterStatusNotaFiscal(request.Empresa, request.Revenda, expedicao.Romaneio);
            }

            return listaExpedicao;
        }

        /// <summary>
        /// Opens one attendance for conference. The balcão flag and the ListaContatos type decide
        /// the path: type 'E' goes to ProcessaExpedicaoEletronica, which authenticates and writes
        /// start stamps, while any other type only reads data and derives the situation text.
        /// </summary>
        public ExpedicaoResult ObtemListaExpedicao(ExpedicaoRequest request)
        {
            var moduloEstoquista = new ExpedicaoEstoquistaModulo();
            var moduloFatExpedicao = new FatExpedicaoModulo();

            // The flag is written onto the request before anything else, because ListaContatos,
            // SqlExpedicao and the later steps all choose their SQL from it.
            request.ExibeExpedicaoBalcao = moduloFatExpedicao.VerificaExpedicaoBalcao(request.Empresa, request.Revenda, request.Contato);
            var vTotalContatoTipo = ListaContatos(request.Empresa, request.Revenda, request.Contato, request.Romaneio, request.ExibeExpedicaoBalcao);

            if (vTotalContatoTipo == 'E')
            {
                return ProcessaExpedicaoEletronica(request, vTotalContatoTipo);
            }

            var dados = ObterDadosExpedicao(request, vTotalContatoTipo);

            // Situacao is derived from the header totals just loaded; see ObterSituacao for the
            // rule.
            dados.Situacao = ObterSituacao(dados);

            dados.MensagemRomaneioEnviadoExp = "Romaneio conferido! Disponível apenas para imprimir etiqueta.";

            // DtaExpedicaoFim is read from PEC_PECA_BALCAO only in the non-balcão header query;
            // the balcão query returns null, so the status lookup is skipped for balcão.
            if (dados.DtaExpedicaoFim != null)
                dados.NotaFiscal = moduloEstoquista.ObterStatusNotaFiscal(request.Empresa, request.Revenda, request.Romaneio);

            return dados;
        }

        /// <summary>
        /// Runs the type 'E' path. It authenticates the operator, stamps the expedition start,
        /// loads the data, fills in the operator and label-volume fields, and offers a dispatch
        /// label when LiberaAtendimento reports the attendance ready.
        /// </summary>
        private ExpedicaoResult ProcessaExpedicaoEletronica(ExpedicaoRequest request, char vTotalContatoTipo)
        {
            var moduloEstoquista = new ExpedicaoEstoquistaModulo();
            var login = new Login();
            // The password arrives as Base64 of UTF-8 bytes and is decoded before login.
            // Convert.FromBase64String throws for a null or malformed value, so such a request
            // fails before any database write.
            var senhaDecodificada = Encoding.UTF8.GetString(Convert.FromBase64String(request.Senha));
            var usuario = login.ApolloLogin(request.Login, senhaDecodificada);
            // A result of -1 from ApolloLogin is taken as a failed login and stops the call with
            // status 412, before any start stamp is written.
            if (usuario == -1)
                throw new BeltaroException("Login inválido", null, 412);

            // The start stamp is written before the header is read, so DtaExpedicaoInicio in the
            // returned data already reflects it on the first opening.
            AtualizaInicioExpedicao(request, usuario);

            var dados = ObterDadosExpedicao(request, vTotalContatoTipo);
            dados.ExpedicaoBalcao = request.ExibeExpedicaoBalcao;
            dados.Situacao = ObterSituacao(dados);
            dados.CodigoUsuarioExpedicao = usuario;
            dados.UsuarioExpedicao = request.Login;

            // The second constructor argument is true only for non-balcão attendances, and the
            // request supplies the data for the volume count.
            dados.QuantidadeVolumes = new InformacoesAdicionaisModulo(request, request.ExibeExpedicaoBalcao == 'N').ObterQuantidadeVolumeEtiqueta(request);

            // LiberaAtendimento re-runs ListaContatos and the header query on its own, so it
            // judges the database state after the start stamp above.
            if (LiberaAtendimento(request, request.Romaneio, request.ExibeExpedicaoBalcao))
            {
                dados.NaoEmiteEtiqueta = false;
                dados.MostrarMensagemConfirmacaoEtiqueta = true;
                dados.MensagemConfirmacaoEtiqueta = "Atendimento conferido e liberado. Deseja emitir etiqueta de despacho?";

                // In balcão mode the confirmation message is still set, but NaoEmiteEtiqueta is
                // turned back on.
                if (request.ExibeExpedicaoBalcao == 'S')
                    dados.NaoEmiteEtiqueta = true;
            }

            if (dados.DtaExpedicaoFim != null)
                dados.NotaFiscal = moduloEstoquista.ObterStatusNotaFiscal(request.Empresa, request.Revenda, request.Romaneio);

            // Conferido is set only from the requested-item totals. Returned quantities are not
            // considered here, unlike ObterSituacao.
            if (dados.QuantidadeItensConferido == dados.QuantidadeItensRequisitados)
                dados.Conferido = "S";

            return dados;
        }

        /// <summary>
        /// Writes the current time as the expedition start, at most once. In balcão mode with a
        /// nota fiscal found for the attendance, it stamps FAT_MOVIMENTO_ITEM rows of that nota if
        /// none has a start date yet. Otherwise it stamps every PEC_PECA_BALCAO line of the
        /// attendance when no start date exists there. When a nota exists and already has a start
        /// date, neither table is touched.
        /// </summary>
        private void AtualizaInicioExpedicao(ExpedicaoRequest request, int usuario)
        {
            var expedicaoSalvaNota = false;

            if (request.ExibeExpedicaoBalcao == 'S')
            {
                var fatExpedicaoModulo = new FatExpedicaoModulo();
                var fatMovCapaModulo = new FatMovimentoCapaModulo();
                // The capa model returned here serves both as the marker that a nota exists and as
                // the parameter object for the UPDATE, supplying its nota number, series,
                // transaction type and counter keys.
                var fatMovimentoCapaBaseModel = fatMovCapaModulo.ObtemDadosNfExpedicaoBalcao(request.Empresa, request.Revenda, request.Contato);
                if (fatMovimentoCapaBaseModel != null)
                    expedicaoSalvaNota = true;

                if (!fatExpedicaoModulo.PossuiDataInicioExpedicaoBalcao(request.Empresa, request.Revenda, request.Contato) && expedicaoSalvaNota == true)
                {
                    // The timestamp is written as a literal formatted for the current dialect, not
                    // as a bound parameter.
                    var sql = "UPDATE FAT_MOVIMENTO_ITEM SET DTA_EXPEDICAO = " + CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados) + @" 
                                    WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda 
                                    AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                    AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                    AND TIPO_TRANSACAO = :TipoTransacao
                                    AND CONTADOR = :Contador";
                    DbContext.Execute(sql, fatMovimentoCapaBaseModel);
                }
            }

            // Skipped whenever a nota was found in balcão mode, so the start date goes to
            // FAT_MOVIMENTO_ITEM or to PEC_PECA_BALCAO, never to both.
            if (!expedicaoSalvaNota && !PossuiDataInicioExpedicao(request))
            {
                var sql = "UPDATE PEC_PECA_BALCAO SET DTA_EXPEDICAO = " + CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados) + @" 
                             WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato";
                DbContext.Execute(sql, new
                {
                    request.Empresa,
                    request.Revenda,
                    request.Contato,
                    Expedidor = usuario
                });
            }
        }

        /// <summary>
        /// Checks whether any start date is recorded on the attendance's balcão lines; a false
        /// result is what lets AtualizaInicioExpedicao write the stamp.
        /// </summary>
        private bool PossuiDataInicioExpedicao(ExpedicaoRequest dados)
        {
            var sql = @"SELECT
                              DISTINCT dta_expedicao
                            FROM
                              pec_peca_balcao
                            WHERE
                              EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND ATENDE_BALCAO = :Contato";

            return DbContext.ObterScalar<DateTime?>(sql, dados).HasValue;
        }

        /// <summary>
        /// Both pairs must match for "Conferido". Example: requested 5, conferred 5, returned 0,
        /// returned conferred 0 with LiberadoExpedicao 'S' gives "Conferido/Liberado". Conferred 4
        /// gives "Andamento/Liberado", and a liberado other than 'S' drops the suffix.
        /// </summary>
        private string ObterSituacao(ExpedicaoResult dados)
        {
            var liberado = dados.LiberadoExpedicao == 'S' ? "/Liberado" : "";
            return dados.QuantidadeItensRequisitados == dados.QuantidadeItensConferido && dados.QuantidadeItensDevolvido == dados.QuantidadeItensConferidoDev ? "Conferido" + liberado : "Andamento" + liberado;
        }

        /// <summary>
        /// Loads the header row through SqlExpedicao, checks the user's permission for function
        /// 133, loads the item lines through GravaCadastroGrid for the given type, and then derives
        /// the per-item flags. The header row must exist, because its fields are set directly
        /// afterwards.
        /// </summary>
        private ExpedicaoResult ObterDadosExpedicao(ExpedicaoRequest request, char tipo)
        {
            var result = DbContext.Obter<ExpedicaoResult>(SqlExpedicao(request.ExibeExpedicaoBalcao), request);
            var sql = GravaCadastroGrid(tipo);

            var funcoes = new FuncoesGerais();
            result.PossuiFuncaoAutorizaExpedicao = funcoes.PermissaoFuncao(request.Usuario, 133);
            // The list is assigned before the loop because ProcessarVisibilidadeBotaoRomaneio
            // scans the whole list on every item.
            result.ExpedicaoItem = DbContext.ObterLista<ExpedicaoItemModel>(sql, request);
            var modulo = new SelPecaPaiSelectionModulo();
            foreach (var item in result.ExpedicaoItem)
            {
                ProcessarItem(item, request, tipo, modulo, result);
            }

            return result;
        }

        /// <summary>
        /// Order matters: ProcessarQuantidade sets AutorizaQuantidade, and balcão mode may clear it
        /// again in ProcessarVisibilidadeBotaoRomaneio. CorGrid is "blue" only when the conferred
        /// quantity equals the requested one, for example 3 of 3, and "red" otherwise, for example
        /// 2 of 3.
        /// </summary>
        private void ProcessarItem(ExpedicaoItemModel item, ExpedicaoRequest request, char tipo, SelPecaPaiSelectionModulo selPecPaiSelection, ExpedicaoResult expedicaoResult)
        {
            item.QuantidadeInteira = selPecPaiSelection.VerificaItemUsaQuantidadeSomenteInteira(request.Empresa, item.ItemEstoque);
            item.RemoverQuantidade = DeveRemoverQuantidade(item, tipo);
            ProcessarQuantidade(item);
            ProcessarVisibilidadeBotaoRomaneio(item, request, tipo, expedicaoResult);
            item.CorGrid = item.ItemQuantidadeExpedicao == item.Quantidade ? "blue" : "red";
        }

        /// <summary>
        /// An item can have quantity removed only under type 'E' and only once something has been
        /// conferred; with 0 conferred the flag is false.
        /// </summary>
        private bool DeveRemoverQuantidade(ExpedicaoItemModel item, char tipo)
        {
            return item.ItemQuantidadeExpedicao != 0 && tipo == 'E';
        }

        /// <summary>
        /// Both flags follow the same rule: any difference between conferred and requested, such as
        /// 2 of 3, enables adding and authorizing, and a complete item, 3 of 3, disables both.
        /// </summary>
        private void ProcessarQuantidade(ExpedicaoItemModel item)
        {
            bool quantidadeIgual = item.ItemQuantidadeExpedicao == item.Quantidade;
            item.AdicionarQuantidade = !quantidadeIgual;
            item.AutorizaQuantidade = !quantidadeIgual;
        }

        /// <summary>
        /// BotaoRomaneioVisivel belongs to the whole result but is rewritten for each item. The
        /// first branch recomputes it from the full list, so under type 'E' it ends true whenever
        /// any item has a Motivo, whatever the order, and it is always false for other types. Only
        /// items with a Motivo under type 'E' can have their problem removed.
        /// </summary>
        private void ProcessarVisibilidadeBotaoRomaneio(ExpedicaoItemModel item, ExpedicaoRequest request, char tipo, ExpedicaoResult expedicaoResult)
        {
            if (item.Motivo == null || tipo != 'E')
            {
                expedicaoResult.BotaoRomaneioVisivel = tipo == 'E' && expedicaoResult.ExpedicaoItem.Any(i => i.Motivo != null);
                item.RetirarProblemaItem = false;
            }
            else
            {
                expedicaoResult.BotaoRomaneioVisivel = true;
                item.RetirarProblemaItem = true;
            }

            // Balcão mode overrides everything above and turns off the problem removal, quantity
            // authorization and romaneio button.
            if (request.ExibeExpedicaoBalcao == 'S')
            {
                item.RetirarProblemaItem = false;
                item.AutorizaQuantidade = false;
                expedicaoResult.BotaoRomaneioVisivel = false;
            }
        }

        /// <summary>
        /// Records a conferred quantity for one romaneio line. It re-reads the balcão flag and
        /// header totals, loads the line by ItemEstoque and NumeroLancamento, validates the new
        /// total, and then updates PEC_ROMANEIO together with either FAT_MOVIMENTO_ITEM or
        /// PEC_PECA_BALCAO in one transaction. When no line matches, the method returns without any
        /// change.
        /// </summary>
        public void AtualizarQuantidade(ExpedicaoAtualizaQuantidadeRequest request)
        {
            var modulo = new FatMovimentoItemModulo();
            var moduloFatExpedicao = new FatExpedicaoModulo();
            request.ExibeExpedicaoBalcao = moduloFatExpedicao.VerificaExpedicaoBalcao(request.Empresa, request.Revenda, request.Contato);


            // ExibeExpedicaoBalcao is nullable on this request type, so a missing flag is treated
            // as 'N' when choosing the header query.
            var dados = DbContext.Obter<ExpedicaoResult>(SqlExpedicao(request.ExibeExpedicaoBalcao ?? 'N'), request);

            // The type 'E' item query is used whatever the attendance type; the appended
            // conditions narrow it to the single line being conferred.
            var sql = GravaCadastroGrid('E');
            sql += @" AND PIE.ITEM_ESTOQUE = :ItemEstoque
                                         AND ROM.NRO_LANCAMENTO = :NumeroLancamento";

            var expedicao = DbContext.Obter<ExpedicaoItemModel>(sql, request);

            decimal quantidadeConferida;
            var dataEnvio = DateTime.Now;

            if (expedicao != null)
            {
                // Adding must keep the line within 0..Quantidade. Example: quantity 5, conferred
                // 4, adding 2 gives 6 and raises error 2291. A negative amount that drops below 0
                // raises the same error.
                if (request.SomarQuantidade)
                {
                    quantidadeConferida = expedicao.ItemQuantidadeExpedicao + request.Quantidade;
                    if (quantidadeConferida > expedicao.Quantidade || quantidadeConferida < 0)
                        throw new BeltaroException($"[Erro 2291] Quantidade maior que a do atendimento.", null, 412);
                }
                else
                {
                    // Subtracting may only go down to 0. Example: conferred 4, subtracting 5 gives
                    // -1 and raises error 2290, while subtracting 1 leaves 3.
                    quantidadeConferida = expedicao.ItemQuantidadeExpedicao - request.Quantidade;
                    if (quantidadeConferida < 0)
                        throw new BeltaroException($"[Erro 2290] Quantidade informada inválida.", null, 412);
                }

                // The in-memory header total for the line's direction grows by request.Quantidade:
                // 'R' lines feed the requested-conferred total and all other directions feed the
                // returned-conferred total. These totals are used only to compute
                // quantidadeExpedida below.
                if (expedicao.Tipo == 'R')
                    dados.QuantidadeItensConferido = dados.QuantidadeItensConferido + request.Quantidade;
                else
                    dados.QuantidadeItensConferidoDev = request.Quantidade + (dados.QuantidadeItensConferidoDev);

                // Once any returned quantity has been conferred, the expedited value combines that
                // total with the line's new conferred count. Example: returned-conferred 2 plus
                // request 1 gives 3, and with a new conferred count of 2 in add mode the result is
                // 5. Otherwise it is the requested-conferred total, for example 7 + 1 = 8.
                decimal quantidadeExpedida;
                if (dados.QuantidadeItensConferidoDev > 0)
                    quantidadeExpedida = request.SomarQuantidade ? (dados.QuantidadeItensConferidoDev + quantidadeConferida) : (dados.QuantidadeItensConferidoDev - quantidadeConferida);
                else
                    quantidadeExpedida = dados.QuantidadeItensConferido;

                // The approver is looked up before the transaction opens; null means no matching
                // approval for this item's code.
                var usuarioAprovadorFuncao = UsuarioAprovadorFuncao(request, expedicao.ItemEstoquePub);

                var transaction = DbContext.BeginTrasaction();
                try
                {
                    // PEC_ROMANEIO always receives the new conferred count and the conferring user
                    // for the exact line, keyed by contato, romaneio, lançamento and item.
                    DbContext.Execute(SqlUpdatePecRomaneio(), new
                    {
                        QuantidadeConferida = quantidadeConferida,
                        request.CodigoUsuarioExpedicao,
                        request.Empresa,
                        request.Revenda,
                        request.Contato,
                        request.Romaneio,
                        request.NumeroLancamento,
                        request.ItemEstoque
                    }, transaction);

                    var fatMovimentoItemBaseModel = modulo.ObtemDadosNfExpedicaoBalcao(request.Empresa, request.Revenda, request.ItemEstoque, request.Contato);
                    // When in balcão mode and a nota item exists for this contato and item, the
                    // expedition data goes to FAT_MOVIMENTO_ITEM keyed by that nota; in every
                    // other case it goes to PEC_PECA_BALCAO.
                    if ((request.ExibeExpedicaoBalcao ?? 'N') == 'S' && fatMovimentoItemBaseModel != null)
                    {
                        DbContext.Execute(modulo.SqlUpdateExpedicaoItem(),
                            new
                            {
                                Expedidor = request.CodigoUsuarioExpedicao,
                                QuantidadeExpedicao = quantidadeExpedida,
                                DataEnvio = dataEnvio,
                                Permissao = usuarioAprovadorFuncao,
                                request.Empresa,
                                request.Revenda,
                                fatMovimentoItemBaseModel.NumeroNotaFiscal,
                                fatMovimentoItemBaseModel.SerieNotaFiscal,
                                fatMovimentoItemBaseModel.TipoTransacao,
                                fatMovimentoItemBaseModel.Contador,
                                request.ItemEstoque
                            }, transaction);
                    }
                    else
                    {
                        DbContext.Execute(SqlUpdatePecPecaBalcao(), new
                        {
                            request.CodigoUsuarioExpedicao,
                            QuantidadeExpedicao = quantidadeExpedida,
                            Data = dataEnvio,
                            usuarioAprovadorFuncao,
                            request.Empresa,
                            request.Revenda,
                            request.Contato,
                            request.Romaneio,
                            request.NumeroLancamento,
                            request.ItemEstoque
                        }, transaction);
                    }
                        

                    // Both updates become visible together only at commit.
                    DbContext.FazCommit(transaction);

                }
                catch (Exception) {
                    // Any failure inside the block, including a failed lookup, is rolled back and
                    // reported as item/barcode not found with status 412; the original exception
                    // message is not passed on.
                    DbContext.FazRollback(transaction);
                    throw new BeltaroException("Item/Código de Barras não encontrado!", null, 412);
                }
            }
        }

        /// <summary>
        /// Requests or checks authorization to expedite a quantity different from the attendance.
        /// Action 1 requires a target approver. The approver defaults to the requesting user, and
        /// the approval text carries the item's public code, which UsuarioAprovadorFuncao later
        /// searches in OBS_IDA with LIKE.
        /// </summary>
        public string AutorizaQuantidade(ExpedicaoAutorizaRequest request)
        {
            if (request.AcaoAutorizaQuantidade == 1)
            {
                if (request.UsuarioAprovador == null)
                    throw new BeltaroException("Para envio da solicitação é necessário selecionar um usuário destino.", null, 412);
            }

            string texto = "Aprovação de expedição diferente da quantidade do atendimento. Item: " + request.ItemEstoquePub + " - " + request.DescricaoItemEstoque;

            // The remaining arguments are fixed values passed straight to GerAprovacaoModulo, and
            // its returned string is handed back unchanged.
            return GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                request.Empresa,
                request.Revenda,
                request.Contato,
                request.Usuario,
                request.Funcao,
                null,
                true,
                request.UsuarioAprovador ?? request.Usuario,
                -1,
                'P',
                0.00,
                0.00,
                0,
                0,
                texto,
                false,
                null,
                request.ItemEstoquePub,
                request.AcaoAutorizaQuantidade
                );
        }

        /// <summary>
        /// Returns 'E' when the chosen existence query finds the attendance. In balcão mode that
        /// query needs a FAT_EXPEDICAO balcão row; otherwise it needs a balcão line in an
        /// expedition department that has not yet gone to the checkout. In any other case the type
        /// comes from ExpedicaoEstoquistaModulo.ObterTipo, the only place where romaneio is used.
        /// </summary>
        private char ListaContatos(int empresa, int revenda, long contato, long romaneio, char? exibeExpedicaoBalcao)
        {
            string sql = "";

            if ((exibeExpedicaoBalcao ?? 'N') == 'S')
                sql = SQL_LISTA_CONTATOS_EXPEDICAO_BALCAO;
            else
                sql = SqlListaContatos();

            // Any non-null scalar counts as found; the value itself, always 1, is never inspected.
            var resultado = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato });
            if (resultado != null)
                return 'E';

            var moduloEstoquista = new ExpedicaoEstoquistaModulo();
            return moduloEstoquista.ObterTipo(empresa, revenda, romaneio);
        }

        /// <summary>
        /// Returns the item-grid query for a type. All variants select the same columns, bind
        /// Empresa, Revenda, Contato and Romaneio, and end in a WHERE condition so callers can
        /// append AND clauses. Motivo and DescricaoMotivo come from the PEC_PECA_BALCAO line whose
        /// ORDEM equals the romaneio's NRO_LANCAMENTO.
        /// </summary>
        private string GravaCadastroGrid(char tipo)
        {
            // Type 'E' joins only romaneio, item and unit tables, and its USUARIO is the highest
            // PEC_PECA_BALCAO user of the attendance rather than the conferring user.
            if (tipo == 'E')
            {
                return @"SELECT
                            ROM.ITEM_ESTOQUE AS ItemEstoque,
                            ROM.NRO_LANCAMENTO AS NumeroLancamento,
                            PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub,
                            PIE.DES_ITEM_ESTOQUE AS DescricaoItemEstoque,
                            coalesce(PIE.QTD_EMBALAGEM, 0) QtdEmbalagem,
                            coalesce(PIE.PESO_ITEM, 0) PESO_ITEM,
                            (
                              SELECT
                                max(USUARIO)
                              FROM
                                PEC_PECA_BALCAO
                              WHERE
                                EMPRESA = ROM.EMPRESA
                                AND REVENDA = ROM.REVENDA
                                AND ATENDE_BALCAO = ROM.CONTATO
                            ) USUARIO,
                            coalesce(ROM.QUANTIDADE, 0) Quantidade,
                            coalesce(ROM.QTD_CONFERIDA, 0) ItemQuantidadeExpedicao,
                            ROM.ROMANEIO AS Romaneio,
                            ROM.CONTATO,
                            ROM.DIRECAO AS Tipo,
                            USU.NOME AS Conferente,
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
                            ) DescricaoMotivo,
                            PUM.MULTIPLO_VENDA,
                            ROM.MOTIVO_PROBLEMA,
                            PIE.COD_BARRA AS CodBarra, 
                  		    PIE.COD_BARRA_CAIXA AS CodBarraCaixa
                          FROM
                            PEC_ROMANEIO ROM
                            LEFT OUTER JOIN GER_USUARIO USU ON (ROM.USUARIO_CONFERENCIA = USU.USUARIO),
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

            // Type 'N' additionally requires a FAT_MOVIMENTO_CAPA for the contato whose
            // transaction type has TIPO 'S' and whose department is flagged for expedition; the
            // capa is matched on contato alone.
            if (tipo == 'N')
            {
                return @"SELECT
                           ROM.ITEM_ESTOQUE AS ItemEstoque,
                           ROM.NRO_LANCAMENTO AS NumeroLancamento,
                           PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub,
                           PIE.DES_ITEM_ESTOQUE AS DescricaoItemEstoque,
                           coalesce(PIE.QTD_EMBALAGEM, 0) QtdEmbalagem,
                           coalesce(PIE.PESO_ITEM, 0) PESO_ITEM,
                           ROM.USUARIO_CONFERENCIA USUARIO,
                           coalesce(ROM.QUANTIDADE, 0) Quantidade,
                           coalesce(ROM.QTD_CONFERIDA, 0) ItemQuantidadeExpedicao,
                           ROM.ROMANEIO AS Romaneio,
                           ROM.CONTATO,
                           ROM.DIRECAO AS Tipo,
                           USU.NOME AS Conferente,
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
                            ) DescricaoMotivo,
                           PUM.MULTIPLO_VENDA,
                           ROM.MOTIVO_PROBLEMA,
                           PIE.COD_BARRA AS CodBarra, 
                  		   PIE.COD_BARRA_CAIXA AS CodBarraCaixa
                         FROM
                           PEC_ROMANEIO ROM
                           LEFT OUTER JOIN GER_USUARIO USU ON (ROM.USUARIO_CONFERENCIA = USU.USUARIO),
                           PEC_ITEM_ESTOQUE PIE,
                           FAT_MOVIMENTO_CAPA FMC,
                           FAT_TIPO_TRANSACAO FTT,
                           GER_DEPARTAMENTO GDP,
                           PEC_UNIDADE_MEDIDA PUM
                         WHERE
                           PIE.EMPRESA = ROM.EMPRESA
                           AND PIE.ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                           AND FMC.EMPRESA = ROM.EMPRESA
                           AND FMC.REVENDA = ROM.REVENDA
                           AND FMC.CONTATO = ROM.CONTATO
                           AND FMC.EMPRESA = GDP.EMPRESA
                           AND FMC.REVENDA = GDP.REVENDA
                           AND FMC.DEPARTAMENTO = GDP.DEPARTAMENTO
                           AND PIE.UNIDADE_MEDIDA = PUM.UNIDADE_MEDIDA
                           AND GDP.EXPEDICAO = 'S'
                           AND FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO
                           AND FTT.TIPO = 'S'
                           AND ROM.EMPRESA = :Empresa
                           AND ROM.REVENDA = :Revenda
                           AND ROM.CONTATO = :Contato
                           AND ROM.ROMANEIO = :Romaneio";
            }

            // Any other type requires a FAT_FRENTE_CAIXA row for the contato and an active
            // CAC_CONTATO in an expedition department.
            return @"SELECT
                           ROM.ITEM_ESTOQUE AS ItemEstoque,
                           ROM.NRO_LANCAMENTO AS NumeroLancamento,
                           PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub,
                           PIE.DES_ITEM_ESTOQUE AS DescricaoItemEstoque,
                           coalesce(PIE.QTD_EMBALAGEM, 0) QtdEmbalagem,
                           coalesce(PIE.PESO_ITEM, 0) PESO_ITEM,
                           ROM.USUARIO_CONFERENCIA USUARIO,
                           coalesce(ROM.QUANTIDADE, 0) Quantidade,
                           coalesce(ROM.QTD_CONFERIDA, 0) ItemQuantidadeExpedicao,
                           ROM.ROMANEIO AS Romaneio,
                           ROM.CONTATO,
                           ROM.DIRECAO AS Tipo,
                           USU.NOME AS Conferente,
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
                            ) DescricaoMotivo,
                           PUM.MULTIPLO_VENDA,
                           ROM.MOTIVO_PROBLEMA,
                           PIE.COD_BARRA AS CodBarra, 
                  		   PIE.COD_BARRA_CAIXA AS CodBarraCaixa
                         FROM
                           PEC_ROMANEIO ROM
                           LEFT OUTER JOIN GER_USUARIO USU ON (ROM.USUARIO_CONFERENCIA = USU.USUARIO),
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
        /// Yields 1 when the attendance has balcão lines, a client and an expedition-flagged
        /// department, and has no FAT_FRENTE_CAIXA row of origin 'P' yet. The left join on
        /// FAT_DADO_ADICIONAL does not remove any rows.
        /// </summary>
        private string SqlListaContatos()
        {
            return @"SELECT
                       1
                     FROM
                       CAC_CONTATO CAC
                       INNER JOIN GER_DEPARTAMENTO GDD ON(
                         CAC.EMPRESA = GDD.EMPRESA
                         AND CAC.REVENDA = GDD.REVENDA
                         AND CAC.DEPARTAMENTO = GDD.DEPARTAMENTO
                         AND GDD.EXPEDICAO = 'S'
                       ),
                       FAT_CLIENTE CLI,
                       PEC_PECA_BALCAO PPB
                       LEFT OUTER JOIN FAT_DADO_ADICIONAL FDA ON(
                         FDA.EMPRESA = PPB.EMPRESA
                         AND FDA.REVENDA = PPB.REVENDA
                         AND FDA.CONTATO = PPB.ATENDE_BALCAO
                         AND FDA.ORIGEM = 'P'
                       )
                     WHERE
                       PPB.EMPRESA = CAC.EMPRESA
                       AND PPB.REVENDA = CAC.REVENDA
                       AND PPB.ATENDE_BALCAO = CAC.CONTATO
                       AND CAC.CLIENTE = CLI.CLIENTE
                       AND PPB.EMPRESA = :Empresa
                       AND PPB.REVENDA = :Revenda
                       AND PPB.ATENDE_BALCAO = :Contato
                       AND NOT EXISTS (
                         SELECT
                           CONTATO
                         FROM
                           FAT_FRENTE_CAIXA
                         WHERE
                           EMPRESA = CAC.EMPRESA
                           AND REVENDA = CAC.REVENDA
                           AND CONTATO = CAC.CONTATO
                           AND ORIGEM = 'P'
                       )";
        }

        /// <summary>
        /// Targets exactly one romaneio line through the full key, including NRO_LANCAMENTO and
        /// ITEM_ESTOQUE.
        /// </summary>
        private string SqlUpdatePecRomaneio()
        {
            return @"UPDATE
                          PEC_ROMANEIO
                        SET
                          QTD_CONFERIDA = :QuantidadeConferida,
                          USUARIO_CONFERENCIA = :CodigoUsuarioExpedicao
                        WHERE
                          EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND CONTATO = :Contato
                          AND ROMANEIO = :Romaneio
                          AND NRO_LANCAMENTO = :NumeroLancamento
                          AND ITEM_ESTOQUE = :ItemEstoque";
        }

        /// <summary>
        /// Matches on contato and item only, so every balcão line of that item in the attendance
        /// receives the same user, quantity, date and approver. Clearing MOTIVO removes the problem
        /// mark that GravaCadastroGrid reads back as Motivo.
        /// </summary>
        private string SqlUpdatePecPecaBalcao()
        {
            return @"UPDATE
                          PEC_PECA_BALCAO
                        SET
                          USUARIO_EXPEDICAO = :CodigoUsuarioExpedicao,
                          QTD_EXPEDICAO = :QuantidadeExpedicao,
                          DTA_EXPEDICAO = :Data,
                          USUARIO_EXP_AUTO = :usuarioAprovadorFuncao,
                          MOTIVO = NULL
                        WHERE
                          EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND ATENDE_BALCAO = :Contato
                          AND ITEM_ESTOQUE = :ItemEstoque";
        }

        /// <summary>
        /// Builds the header query bound with Empresa, Revenda, Contato and Romaneio. The quantity
        /// totals sum all romaneios of the contato by direcao ('R' requested, 'D' returned), not
        /// only the requested romaneio. Address fields use the billing columns when ENDERECO_MALA =
        /// 2 and the delivery columns otherwise; the ENDERECO CASE body comes from
        /// ExpedicaoEstoquistaModulo.SqlEndereco.
        /// </summary>
        public string SqlExpedicao(char exibeExpedicaoBalcao)
        {
            string sql = "";

            if (exibeExpedicaoBalcao == 'S')
            {
                // In the balcão variant the expedition start and expeditor come from
                // FAT_MOVIMENTO_ITEM of capas with status 'F'. A FAT_EXPEDICAO balcão row is
                // required, LiberadoExpedicao is 'S' once a joined capa has a nota number, and
                // DtaExpedicaoFim is always null.
                sql = @"SELECT
                          CAC.CONTATO AS Contato,
                          CAC.DTA_CONTATO AS DataAtendimento,
                          CLI.NOME AS Cliente,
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
                          SELECT DISTINCT MIN(fmi.dta_expedicao)
                                            FROM fat_movimento_capa fmc
                                            inner join fat_movimento_item fmi ON (
                        	                    fmi.EMPRESA= fmc.EMPRESA
							                    AND fmi.REVENDA= fmc.REVENDA
							                    AND fmi.NUMERO_NOTA_FISCAL=fmc.NUMERO_NOTA_FISCAL
							                    AND fmi.SERIE_NOTA_FISCAL=fmc.SERIE_NOTA_FISCAL
							                    AND fmi.TIPO_TRANSACAO=fmc.TIPO_TRANSACAO
							                    AND fmi.CONTADOR=fmc.CONTADOR
                                              )
                                            WHERE
                                              fmc.empresa = :Empresa
                                              AND fmc.revenda = :Revenda
                                              AND fmc.CONTATO = :Contato
                                              AND fmc.status = 'F'
                          ) DtaExpedicaoInicio,
                          (
                            SELECT
                              DISTINCT gu.NOME
                            FROM
                              PEC_ROMANEIO pr
                              INNER JOIN GER_USUARIO gu ON(gu.USUARIO = pr.USUARIO_SEPARACAO) WHERE
                              pr.EMPRESA = :Empresa
                              AND pr.REVENDA = :Revenda
                              AND pr.CONTATO = :Contato
                              AND pr.ROMANEIO = :Romaneio
                          ) NomeSeparador,
                          (
		                    SELECT DISTINCT MIN(gu2.NOME)
                                            FROM fat_movimento_capa fmc
                                            inner join fat_movimento_item fmi ON (
                        	                    fmi.EMPRESA= fmc.EMPRESA
							                    AND fmi.REVENDA= fmc.REVENDA
							                    AND fmi.NUMERO_NOTA_FISCAL=fmc.NUMERO_NOTA_FISCAL
							                    AND fmi.SERIE_NOTA_FISCAL=fmc.SERIE_NOTA_FISCAL
							                    AND fmi.TIPO_TRANSACAO=fmc.TIPO_TRANSACAO
							                    AND fmi.CONTADOR=fmc.CONTADOR
                                              )
                                              INNER JOIN GER_USUARIO gu2 ON(gu2.USUARIO = fmi.usuario_expedicao)
                                            WHERE
                                              fmc.empresa = :Empresa
                                              AND fmc.revenda = :Revenda
                                              AND fmc.CONTATO = :Contato
                                              AND fmc.status = 'F'
                          ) NomeExpedidor,
                          (
                            SELECT
                              DISTINCT gu2.NOME
                            FROM
                              pec_romaneio pr
                              INNER JOIN GER_USUARIO gu2 ON(gu2.USUARIO = PR.SOLICITANTE) WHERE
                              pr.EMPRESA = :Empresa
                              AND pr.REVENDA = :Revenda
                              AND pr.CONTATO = :Contato
                              AND pr.ROMANEIO = :Romaneio
                          ) NomeVendedor,
                          null DtaExpedicaoFim,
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
                              DISTINCT gu.LOGIN
                            FROM
                              PEC_ROMANEIO pr
                              INNER JOIN GER_USUARIO gu ON(gu.USUARIO = pr.USUARIO_CONFERENCIA) WHERE
                              EMPRESA = :Empresa
                              AND pr.REVENDA = :Revenda
                              AND pr.CONTATO = :Contato
                              AND pr.ROMANEIO = :Romaneio
                          ) UsuarioExpedicao,
                          (
                            SELECT
                              DISTINCT gu.USUARIO
                            FROM
                              PEC_ROMANEIO pr
                              INNER JOIN GER_USUARIO gu ON(gu.USUARIO = pr.USUARIO_CONFERENCIA) WHERE
                              EMPRESA = :Empresa
                              AND pr.REVENDA = :Revenda
                              AND pr.CONTATO = :Contato
                              AND pr.ROMANEIO = :Romaneio
                          ) CodigoUsuarioExpedicao,
                          (
                            SELECT
                              DISTINCT pr.OBSERVACAO
                            FROM
                              PEC_ROMANEIO pr
                              INNER JOIN GER_USUARIO gu ON(gu.USUARIO = pr.USUARIO_SEPARACAO) WHERE
                              EMPRESA = :Empresa
                              AND pr.REVENDA = :Revenda
                              AND pr.CONTATO = :Contato
                              AND pr.ROMANEIO = :Romaneio
                          ) Observacao,
                          CASE
                            " + new ExpedicaoEstoquistaModulo().SqlEndereco() + @"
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
                              EMPRESA = CAC.EMPRESA
                              AND REVENDA = CAC.REVENDA
                              AND USUARIO = CAC.USUARIO_ENCAMINHADO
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
                                empresa = CAC.EMPRESA
                                AND revenda = CAC.REVENDA
                                AND contato = CAC.CONTATO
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
                                empresa = CAC.empresa
                                AND revenda = CAC.revenda
                                AND contato = CAC.CONTATO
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
                                empresa = CAC.empresa
                                AND revenda = CAC.revenda
                                AND contato = CAC.CONTATO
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
                                empresa = CAC.empresa
                                AND revenda = CAC.revenda
                                AND contato = CAC.CONTATO
                                AND direcao = 'D'
                            ),
                            0
                          ) QuantidadeItensConferidoDev,
                          CASE
						        WHEN FMC.NUMERO_NOTA_FISCAL IS NULL THEN 'N'
						        ELSE 'S'
						    END AS LiberadoExpedicao
                        FROM
                          CAC_CONTATO CAC
                          LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON (
							    FMC.EMPRESA = CAC.EMPRESA
							    AND FMC.REVENDA = CAC.REVENDA
							    AND FMC.CONTATO = CAC.CONTATO
							    AND FMC.CLIENTE = CAC.CLIENTE
						    )
                          inner join FAT_EXPEDICAO FE on (FE.EMPRESA  = CAC.EMPRESA and FE.REVENDA = CAC.REVENDA and FE.CONTATO = CAC.CONTATO and FE.EXPEDICAO_BALCAO = 'S')
                          INNER JOIN GER_DEPARTAMENTO GDD ON(CAC.EMPRESA = GDD.EMPRESA)
                          AND (CAC.REVENDA = GDD.REVENDA)
                          AND (CAC.DEPARTAMENTO = GDD.DEPARTAMENTO)
                          AND (GDD.EXPEDICAO = 'S')
                          inner join FAT_CLIENTE CLI on (CAC.CLIENTE = CLI.CLIENTE)
                          LEFT OUTER JOIN FAT_DADO_ADICIONAL FDA ON (FDA.EMPRESA = cac.EMPRESA 
                          AND FDA.REVENDA = CAC.REVENDA
                          AND FDA.CONTATO = CAC.CONTATO
                          AND FDA.ORIGEM = 'P')
                        WHERE
                           CAC.EMPRESA = :Empresa
                          AND CAC.REVENDA = :Revenda
                          AND CAC.CONTATO = :Contato";
            }
            else
            {
                // In the non-balcão variant the start and end dates and the expeditor come from
                // PEC_PECA_BALCAO, and LiberadoExpedicao is 'S' once any fat_expedicao row exists.
                // FROM is driven by PEC_PECA_BALCAO, so the query yields one row per balcão line,
                // and Vendedor follows each line's USUARIO.
                sql = @"SELECT
                          CAC.CONTATO AS Contato,
                          CAC.DTA_CONTATO AS DataAtendimento,
                          CLI.NOME AS Cliente,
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
                              DISTINCT MIN (dta_expedicao)
                            FROM
                              pec_peca_balcao
                            WHERE
                              EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND ATENDE_BALCAO = :Contato
                          ) DtaExpedicaoInicio,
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
                          (
                            SELECT
                              DISTINCT gu2.NOME
                            FROM
                              pec_peca_balcao pb
                              INNER JOIN GER_USUARIO gu2 ON gu2.USUARIO = pb.usuario_expedicao
                            WHERE
                              pb.EMPRESA = :Empresa
                              AND pb.REVENDA = :Revenda
                              AND pb.ATENDE_BALCAO = :Contato
                          ) NomeExpedidor,
                          (
                            SELECT
                              DISTINCT gu2.NOME
                            FROM
                              pec_romaneio pr
                              INNER JOIN GER_USUARIO gu2 ON gu2.USUARIO = PR.SOLICITANTE
                            WHERE
                              pr.EMPRESA = :Empresa
                              AND pr.REVENDA = :Revenda
                              AND pr.CONTATO = :Contato
                              AND pr.ROMANEIO = :Romaneio
                          ) NomeVendedor,
                          (
                            SELECT
                              DISTINCT MIN (dta_expedicao_fim)
                            FROM
                              pec_peca_balcao
                            WHERE
                              EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND ATENDE_BALCAO = :Contato
                          ) DtaExpedicaoFim,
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
                              DISTINCT gu.LOGIN
                            FROM
                              PEC_ROMANEIO pr
                              INNER JOIN GER_USUARIO gu ON gu.USUARIO = pr.USUARIO_CONFERENCIA
                            WHERE
                              EMPRESA = :Empresa
                              AND pr.REVENDA = :Revenda
                              AND pr.CONTATO = :Contato
                              AND pr.ROMANEIO = :Romaneio
                          ) UsuarioExpedicao,
                          (
                            SELECT
                              DISTINCT gu.USUARIO
                            FROM
                              PEC_ROMANEIO pr
                              INNER JOIN GER_USUARIO gu ON gu.USUARIO = pr.USUARIO_CONFERENCIA
                            WHERE
                              EMPRESA = :Empresa
                              AND pr.REVENDA = :Revenda
                              AND pr.CONTATO = :Contato
                              AND pr.ROMANEIO = :Romaneio
                          ) CodigoUsuarioExpedicao,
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
                          CASE
                            " + new ExpedicaoEstoquistaModulo().SqlEndereco() + @"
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
                          ) LiberadoExpedicao
                        FROM
                          CAC_CONTATO CAC
                          INNER JOIN GER_DEPARTAMENTO GDD ON (CAC.EMPRESA = GDD.EMPRESA)
                          AND (CAC.REVENDA = GDD.REVENDA)
                          AND (CAC.DEPARTAMENTO = GDD.DEPARTAMENTO)
                          AND (GDD.EXPEDICAO = 'S'),
                          FAT_CLIENTE CLI,
                          PEC_PECA_BALCAO PPB
                          LEFT OUTER JOIN FAT_DADO_ADICIONAL FDA ON (FDA.EMPRESA = PPB.EMPRESA)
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
                          AND PPB.ATENDE_BALCAO = :Contato
                          AND NOT EXISTS (
                            SELECT
                              CONTATO
                            FROM
                              FAT_FRENTE_CAIXA
                            WHERE
                              EMPRESA = CAC.EMPRESA
                              AND REVENDA = CAC.REVENDA
                              AND CONTATO = CAC.CONTATO
                              AND ORIGEM = 'P'
                          )";
            }

            return sql;
        }

        /// <summary>
        /// Hands the attendance to the checkout. For flag 'N' it inserts the FAT_FRENTE_CAIXA row
        /// and closes the balcão lines. For any flag it deletes the FAT_EXPEDICAO data, all in one
        /// transaction, and after the commit it stores the balcão items. Any other flag value, 'S'
        /// included, skips the insert and close steps.
        /// </summary>
        public void EnviaFrenteCaixa(DadosIdentificacaoAtendimentoModel dados, char exibeExpedicaoBalcao)
        {
            var transaction = DbContext.IniciaTransacao();
            try
            {
                if (exibeExpedicaoBalcao == 'N')
                {
                    // Must run before Deletar below, because InsereFatFrenteCaixa copies its
                    // values from the FAT_EXPEDICAO row that Deletar removes.
                    InsereFatFrenteCaixa(dados, transaction);
                    AtualizaPecPecaBalcao(dados, transaction);
                }

                var fatExpedicaoModulo = new FatExpedicaoModulo(DbContext);
                fatExpedicaoModulo.Deletar(dados, transaction);

                DbContext.FazCommit(transaction);

                // GuardaItensBalcao runs after the commit and receives no transaction.
                if (exibeExpedicaoBalcao == 'N')
                {
                    var compartilhadoPecasFaturamentoModulo = new CompartilhadoPecasFaturamentoModulo();
                    compartilhadoPecasFaturamentoModulo.GuardaItensBalcao(dados.Empresa, dados.Revenda, dados.Contato);
                }
            }
            catch (Exception e)
            {
                DbContext.FazRollback(transaction);
                // The inner message is appended directly after the fixed text, with no separator.
                throw new BeltaroException("Erro ao atualizar os itens como enviados ao frente de caixa" + e.Message, null, 412);
            }
        }

        /// <summary>
        /// Closes every balcão line of the attendance with SITUACAO 'F' and the current time as
        /// DTA_EXPEDICAO_FIM. The non-balcão header later reads that date as DtaExpedicaoFim, which
        /// triggers the nota fiscal status lookup.
        /// </summary>
        private void AtualizaPecPecaBalcao(DadosIdentificacaoAtendimentoModel dados, IDbTransaction transaction = null)
        {
            var sql = "UPDATE PEC_PECA_BALCAO SET SITUACAO = 'F', DTA_EXPEDICAO_FIM = " + CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados) + " WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato";
            DbContext.Execute(sql, dados, transaction);
        }

        /// <summary>
        /// Reads the FAT_EXPEDICAO data of the attendance inside the caller's transaction, so it
        /// sees the state before Deletar runs.
        /// </summary>
        private FatExpedicaoModel ObterDadosFatExpedicao(DadosIdentificacaoAtendimentoModel dados, IDbTransaction transaction = null)
        {
            var sql = @"SELECT CAIXA Caixa, 
                        CONTATO Contato,
                        CLIENTE_EMISSAO_NF ClienteEmissaoNF,
                        DIMINUI_IPI_DO_TOTAL DiminuiIPIDoTotal,
                        NRO_ORCAMENTO NumeroOrcamento,
                        TIPO_TRANSACAO TipoTransacao,
                        TIPO_VENDA TipoVenda
                        from FAT_EXPEDICAO
                WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";
            return DbContext.Obter<FatExpedicaoModel>(sql, dados, transaction);
        }

        /// <summary>
        /// Fills the checkout record from FAT_EXPEDICAO plus fixed codes, then logs an
        /// EnvioFrenteCaixaAtendimentoBalcao event with the contato. If no FAT_EXPEDICAO row is
        /// found, accessing its fields throws, and EnviaFrenteCaixa rolls the transaction back.
        /// </summary>
        private void InsereFatFrenteCaixa(DadosIdentificacaoAtendimentoModel dados, IDbTransaction transaction = null)
        {
            var fatExpedicao = ObterDadosFatExpedicao(dados, transaction);

            var fatFrenteCaixa = new FatFrenteCaixaModel()
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Contato = dados.Contato,
                Origem = 'P',
                Situacao = 'P',
                TipoTransacao = fatExpedicao.TipoTransacao,
                Caixa = fatExpedicao.Caixa,
                TipoOperacao = 'S',
                NroOrcamento = fatExpedicao.NumeroOrcamento,
                TipoOs = "X",
                TipoVenda = fatExpedicao.TipoVenda,
                DiminuiIpiDoTotal = fatExpedicao.DiminuiIPIDoTotal,
                ClienteEmissaoNf = fatExpedicao.ClienteEmissaoNF,
                EnviadoSefaz = 'N',
            };

            var fatFrenteCaixaModulo = new FatFrenteCaixaModulo(DbContext);
            fatFrenteCaixaModulo.CriaRegistroFatFrenteCaixa(fatFrenteCaixa, transaction);

            var metadata = new Dictionary<string, string>()
            {
                {"Contato", dados.Contato.ToString() },
            };
            SisLogSingleton.GravaEvento(dados.Empresa, dados.Revenda, "EnvioFrenteCaixaAtendimentoBalcao", metadata);
        }

        /// <summary>
        /// In balcão mode ValidaLiberacaoExpedicaoBalcao runs first and may throw. Afterwards a
        /// ready attendance is sent to the checkout. A not-ready one returns quietly unless
        /// enviarFrenteCaixa is true, in which case it fails with status 412.
        /// </summary>
        public void ValidaFinalizacaoExpedicao(DadosIdentificacaoAtendimentoModel identificador, long romaneio, bool enviarFrenteCaixa = false)
        {
            var fatExpedicaoModulo = new FatExpedicaoModulo();

            var expedicaoBalcao = fatExpedicaoModulo.VerificaExpedicaoBalcao(identificador.Empresa, identificador.Revenda, identificador.Contato);

            if (expedicaoBalcao == 'S')
            {
                ValidaLiberacaoExpedicaoBalcao(identificador, romaneio);
            }



            if (LiberaAtendimento(identificador, romaneio, expedicaoBalcao) )
            {
                EnviaFrenteCaixa(identificador, expedicaoBalcao);
            }
            else if (enviarFrenteCaixa)
            {
                throw new BeltaroException("Contato não disponível para enviar para frente de caixa!", null, 412);
            }
        }

        /// <summary>
        /// True only when all four hold: the type is 'E', liberado is 'S', requested equals
        /// conferred, and returned equals returned-conferred. Example: totals 5/5 and 1/1 pass,
        /// while 5/4 or 1/0 fail. The header comes from SqlExpedicao for the given flag.
        /// </summary>
        public bool LiberaAtendimento(DadosIdentificacaoAtendimentoModel dados, long romaneio, char exibeExpedicaoBalcao)
        {
            var vTotalContatoTipo = ListaContatos(dados.Empresa, dados.Revenda, dados.Contato, romaneio, exibeExpedicaoBalcao);

            var dadosExpedicao = DbContext.Obter<ExpedicaoResult>(SqlExpedicao(exibeExpedicaoBalcao), new
            {
                dados.Empresa,
                dados.Revenda,
                dados.Contato,
                romaneio
            });

            if (vTotalContatoTipo == 'E' &&
                dadosExpedicao.LiberadoExpedicao == 'S' &&
                dadosExpedicao.QuantidadeItensRequisitados == dadosExpedicao.QuantidadeItensConferido &&
                dadosExpedicao.QuantidadeItensDevolvido == dadosExpedicao.QuantidadeItensConferidoDev)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Balcão precondition for finishing: a nota must exist (liberado not 'N') and conferred
        /// must not fall short of requested. Only a shortfall is rejected here, so 5/4 fails and
        /// 5/5 passes; returned quantities are not checked.
        /// </summary>
        public void ValidaLiberacaoExpedicaoBalcao(DadosIdentificacaoAtendimentoModel identificador, long romaneio)
        {
            var dadosExpedicao = DbContext.Obter<ExpedicaoResult>(SqlExpedicao('S'), new
            {
                identificador.Empresa,
                identificador.Revenda,
                identificador.Contato,
                romaneio
            });

            if (dadosExpedicao.LiberadoExpedicao == 'N')
                throw new BeltaroException("Necessário emissão da nota para finalizar a expedição!", null, 412);

            if (dadosExpedicao.QuantidadeItensRequisitados > dadosExpedicao.QuantidadeItensConferido)
                throw new BeltaroException("Quantidade de itens conferidos difere da quantidade de itens requisitados!", null, 412);
        }

        /// <summary>
        /// Finds the approving user of an approved function-133 record for the contato whose
        /// OBS_IDA contains the item's public code. It is a substring match, so code "123" also
        /// matches an observation that mentions "1234". Null means no approval, and the value is
        /// written as the expedition approver.
        /// </summary>
        private int? UsuarioAprovadorFuncao(ExpedicaoAtualizaQuantidadeRequest request, string itemEstoquePub)
        {
            var sql = @"SELECT
                                           USUARIO_APROV
                                         FROM
                                           GER_APROVACAO
                                         WHERE
                                           EMPRESA = :Empresa
                                           AND REVENDA = :Revenda
                                           AND FUNCAO = 133
                                           AND CONTATO = :Contato
                                           AND APROVADO = 'S'
                                           AND OBS_IDA LIKE :ItemEstoquePub";

            return DbContext.ObterScalar<int?>(sql, new
            {
                request.Empresa,
                request.Revenda,
                request.Contato,
                ItemEstoquePub = "%" + itemEstoquePub + "%"
            });
        }

        /// <summary>
        /// Without both UF and city, lists every transporter client linked in
        /// FAT_TRANSPORTADORA_CIDADE with a null collection time and the client's own delivery city
        /// and UF. With both, filters on the link's UF and city, doubling single quotes so
        /// "D'Oeste" is written as 'D''Oeste' inside the literal.
        /// </summary>
        private string ListaTransportadores(string uf, string cidade)
        {
            var sql = "";
            if (String.IsNullOrEmpty(uf) || String.IsNullOrEmpty(cidade))
            {
                sql =
                    @"select distinct (CLI.CLIENTE) Cliente, 
                                CLI.NOME NomeCliente, 
                                NULL HorarioColeta,
                                CLI.MUNICIPIO_ENTREGA Cidade, 
                                CLI.UF_ENTREGA Uf 
                                from FAT_TRANSPORTADORA_CIDADE FAT , FAT_CLIENTE CLI WHERE FAT.CLIENTE = CLI.CLIENTE AND CLI.TRANSPORTADORA = 'S'";
            }
            else
            {
                sql =
                    $@"select CLI.CLIENTE Cliente, 
                                CLI.NOME NomeCliente, 
                                CLI.HORARIO_COLETA HorarioColeta,
                                CLI.MUNICIPIO_ENTREGA Cidade, 
                                FAT.UF Uf 
                        from FAT_TRANSPORTADORA_CIDADE FAT , FAT_CLIENTE CLI 
                        WHERE FAT.CLIENTE = CLI.CLIENTE AND FAT.UF = '{uf.Replace("'", "''")}' AND FAT.CIDADE = '{cidade.Replace("'", "''")}' AND CLI.TRANSPORTADORA = 'S'";
            }

            return sql;
        }

        /// <summary>
        /// Column labels follow the SELECT order: Cliente, NomeCliente, HorarioColeta, Cidade, Uf.
        /// Cliente is the key of a single-choice list, and execute runs the query before the
        /// selection is returned.
        /// </summary>
        public SelRegistro SelRegistroTransportadores(string uf, string cidade)
        {
            var sel = new SelRegistro
            {
                fMultiplaEscolha = false,
                Colunas = new string[] { "Cliente", "Nome Transportadora", "Horario Coleta", "Cidade", "UF" },
                fCampoChave = "Cliente",
                fCampoDescricao = "Nome Transportadora",
                fCommandText = ListaTransportadores(uf, cidade),
            };

            sel.execute();
            return sel;
        }

        /// <summary>
        /// Barcode entry for conference. It loads the item line by ItemEstoque using the type 'E'
        /// grid query, accepts input that contains the public code or equals either barcode,
        /// converts it to a quantity, and passes it to AtualizarQuantidade. Blank input, a
        /// non-matching code or a quantity of 0 all fail with status 412.
        /// </summary>
        public void AtualizarQuantidadeCodigoItem(ExpedicaoAtualizaQuantidadeRequest request, string codEntrada)
        {
            if (string.IsNullOrWhiteSpace(codEntrada))
                throw new BeltaroException("Item/Código de Barras não encontrado!", null, 412);

            var sql = GravaCadastroGrid('E');
            sql += @" AND PIE.ITEM_ESTOQUE = :ItemEstoque";

            var dados = DbContext.Obter<ExpedicaoItemModel>(sql, request);

            // The containment test uses the trimmed input, while the barcode comparisons are exact
            // and case-sensitive on the untrimmed input.
            if (codEntrada.Trim().Contains(dados.ItemEstoquePub) || string.Equals(dados.CodBarra, codEntrada) || string.Equals(dados.CodBarraCaixa, codEntrada))
            {
                // request.Quantidade is passed in as qtdAtendimento and then replaced by the
                // computed quantity, which AtualizarQuantidade adds or subtracts.
                var itemEstoque = QuantidadeItemEstoque(dados, request.Empresa, request.Revenda, codEntrada, request.Quantidade);
                request.Quantidade = itemEstoque.Quantidade;
                if (request.Quantidade.Equals(0))
                {
                    throw new BeltaroException("Não foi possível alterar a quantidade do item.", null, 412);
                }
                AtualizarQuantidade(request);
            }
            else
            {
                throw new BeltaroException("Item/Código de Barras não encontrado!", null, 412);
            }
        }

        /// <summary>
        /// Turns a scanned code into a quantity, starting at 0, which the caller rejects. An exact
        /// public-code match, after trimming, counts as 1. In the brand branch, input without the
        /// public code counts 1, and input containing it goes to ContabilizaQtdCodBarras when a
        /// letter-stripped barcode comparison matches; otherwise it stays 0. Other brands require a
        /// registered barcode and count 1 only on an exact barcode match.
        /// </summary>
        private static TItemEstoque QuantidadeItemEstoque(ExpedicaoItemModel dados, int empresa, int revenda, string codEntrada, decimal qtdAtendimento)
        {
            var result = new TItemEstoque()
            {
                Quantidade = 0
            };

            if (dados.ItemEstoquePub.Equals(codEntrada.Trim()))
            {
                result.Quantidade = 1;
                return result;
            }

            // The brand is looked up per call from the company and revenda and compared by its
            // enum name.
            var revendaModulo = new GerRevendaModulo();
            var marca = revendaModulo.ObterMarca(empresa, revenda);
            if (marca == Marcas.RENNOTIA.ToString()) // regra para forçar padrão lê apenas caixa na RENNOTIA
            {

                if (!codEntrada.Trim().Contains(dados.ItemEstoquePub))
                {
                    result.Quantidade = 1;
                }
                else if (PecItemEstoqueModulo.ComparaCodItemCodBarraSemLetra(codEntrada, dados.CodBarra) ||
                         PecItemEstoqueModulo.ComparaCodItemCodBarraSemLetra(codEntrada, dados.CodBarraCaixa))
                    {
                        result = ContabilizaQtdCodBarras(dados, result, codEntrada, qtdAtendimento);
                    }
            }
            else
            {
                // Other brands need at least one registered barcode; without one, the scan fails
                // even when the input contains the public code.
                if (dados.CodBarra == null && dados.CodBarraCaixa == null)
                {
                    throw new BeltaroException("Item/Código de Barras não encontrado!", null, 412);
                }
                                                                     
                if (string.Equals(dados.CodBarra, codEntrada) || string.Equals(dados.CodBarraCaixa, codEntrada))
                {
                    result.Quantidade = 1;
                }

            }

            return result;
        }

        /// <summary>
        /// A code containing ",00" carries its own quantity in its last 8 characters, provided all
        /// are digits or commas. Example: "...00005,00" yields "00005,00", and a culture with comma
        /// decimals reads that as 5. A failed match or parse leaves the incoming quantity
        /// unchanged. A zero or negative value, or a code without ",00", falls back to the line's
        /// whole Quantidade when qtdAtendimento is 1, and to 1 otherwise.
        /// </summary>
        private static TItemEstoque ContabilizaQtdCodBarras(ExpedicaoItemModel dados, TItemEstoque result, string codEntrada, decimal qtdAtendimento)
        {
            if (codEntrada.Contains(",00"))
            {
                // Bounds the regex evaluation; if matching takes longer than this, .NET throws
                // RegexMatchTimeoutException.
                var timeOut = TimeSpan.FromSeconds(1);

                var qtd = new Regex(@"[\d,]{8}$", RegexOptions.None, timeOut);
                var verificaQtd = qtd.Match(codEntrada).Value;
                // decimal.TryParse uses the current culture, so the comma counts as the decimal
                // separator only where that culture defines it; under other cultures it may be
                // read as a group separator.
                var success = decimal.TryParse(verificaQtd, out decimal myDecimal);
                if (success)
                {
                    result.Quantidade = myDecimal;
                    if (result.Quantidade <= 0)
                        result.Quantidade = qtdAtendimento == 1 ? dados.Quantidade : 1;
                }
            }
            else
                result.Quantidade = qtdAtendimento == 1 ? dados.Quantidade : 1;

            return result;
        }
    }
}
