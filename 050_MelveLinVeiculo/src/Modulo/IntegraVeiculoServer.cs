/*
 * Schedules the delivery of a sold vehicle and then rebuilds the default checklist of its sales
 * proposal, with every DbContext call sharing the caller's optional transaction.
 * GravaAgendaEntrega reads the dealership rules in VEI_PARAMETRO, the vehicle's new/used flag and
 * the proposal's sale type, and picks the user to record. It walks the normal calendar days from
 * the delivery deadline onward and inserts one VEI_AGENDA_ENTREGA row on the first day still under
 * the daily limit. When no day qualifies, it inserts on the next normal day without checking that
 * limit, and then replaces the proposal's checklist rows with the items of the configured list.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data.Common;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using AuxiliarModel = MelveLin.Fabrica.Chrysler.Model.AuxiliarModel;

namespace MelveLin.Veiculo.Modulo
{
    public class IntegraVeiculoServer : BaseModulo
    {
        /// <summary>
        /// Returns without writing anything when proposta is 0, or when the deadline or daily limit
        /// read from VEI_PARAMETRO is 0 or no parameter row exists; those returns also skip the
        /// checklist. dataProcessamento supplies the day the deadline counts from, and bancoDados
        /// is handed to CNPUtils to format the dates written into the SQL text.
        /// </summary>
        public void GravaAgendaEntrega(int empresa, int revenda, int usuario, int proposta, string veiculo, string bancoDados ,DateTime dataProcessamento, DbTransaction transaction = null)
        {
            #region Definição das variáveis
            // Deadline in hours, since it is added to the processing moment with AddHours.
            var iPrazoEntregaVeiculo = 0;
            // Most deliveries allowed on one calendar day; compared against each candidate day's
            // count.
            var iQtdEntregaDia = 0;
            // Default checklist id; 0 skips the checklist rebuild at the end.
            var iListaCheckPadrao = 0;
            DateTime? dtaMaiorDtaGeracao;
            DateTime dtaAgendaAtual;
            var iExisteDataGer = false;
            var posAgendaAutoAtendidor = false;
            var agendaNovoUsado = false;
            var agendaTipoVenda = false;

            //"T"odos ou "N"ovo ou "U"sado
            string veiAgendaAutoNovoUsado = "T";
            //"T"odos ou "S"im ou "N"ão
            string veiAgendaAutoVendaDireta = "S";
            // Defaults that apply only when VEI_PARAMETRO has no row for the dealership.
            string veiAgendaAutoFrotista = "S";
            string veiAgendaAutoNormal = "S";
            // Both stay empty when the proposal query returns no row.
            string vpropNovoUsado = "";
            string vpropTipoVenda = "";
            #endregion
            if (proposta == 0)
                return;

            #region Obter as regras de agendamento e identificar o usuário e a data
            #region Obter regras de agendamento registradas em 'Parâmetros'
            string paramSQL = @"SELECT PRAZO_ENTREGA_VEICULO PrazoEntregaVeiculo, 
                                       QTD_ENTREGA_DIA QtdEntregaDia,
                                       LISTA_PADRAO_ENTREGA ListaPadraoEntrega, 
                                       AGENDA_AUTO_NOVO_USADO AgendaAutoNovoUsado,  
                                       AGENDA_AUTO_VENDA_DIRETA AgendaAutoVendaDireta, 
                                       AGENDA_AUTO_FROTISTA AgendaAutoFrotista,
                                       AGENDA_AUTO_NORMAL AgendaAutoNormal  
                                  FROM VEI_PARAMETRO 
                                 WHERE EMPRESA = :empresa
                                   AND REVENDA = :revenda";
            // A row found here overrides the defaults above; without one, the deadline and daily
            // limit stay 0, and the method returns at the deadline check after the user lookups.
            var paramModel = DbContext.Obter<AuxiliarModel>(paramSQL, new { empresa, revenda }, transaction);

            if (paramModel != null)
            {
                iPrazoEntregaVeiculo = paramModel.PrazoEntregaVeiculo.Value;
                iQtdEntregaDia = paramModel.QtdEntregaDia.Value;
                iListaCheckPadrao = paramModel.ListaPadraoEntrega.Value;
                veiAgendaAutoNovoUsado = paramModel.AgendaAutoNovoUsado.ToString();
                veiAgendaAutoVendaDireta = paramModel.AgendaAutoVendaDireta.ToString();
                veiAgendaAutoFrotista = paramModel.AgendaAutoFrotista.ToString();
                veiAgendaAutoNormal = paramModel.AgendaAutoNormal.ToString();
            }
            #endregion
            #region Obter regras de agendamento registradas em 'Proposta de venda'
            string propostaSQL = @"SELECT VV.NOVO_USADO NovoUsado, 
                                 VP.TIPO_VENDA TipoVenda
                         FROM VEI_VEICULO VV,
                              VEI_PROPOSTA VP
                        WHERE VV.EMPRESA = VP.EMPRESA
                          AND VV.VEICULO = VP.VEICULO
                          AND VV.EMPRESA = :empresa
                          AND VV.VEICULO = :veiculo
                          AND VP.PROPOSTA = :proposta";
            // Joins vehicle and proposal on company and vehicle, narrowed to the given proposal.
            var propostaModel = DbContext.Obter<AuxiliarModel>(propostaSQL, new { empresa, veiculo, proposta }, transaction);

            if (propostaModel != null)
            {
                vpropNovoUsado = propostaModel.NovoUsado;
                // TipoVenda is turned into an empty string when null so the Equals checks below
                // can run; NovoUsado is taken as is.
                vpropTipoVenda = propostaModel.TipoVenda ?? "";
            }
            #endregion

            // True when the rule is T, or when it matches the vehicle's flag: rule N with a used
            // vehicle marked U gives false. With no proposal row the flag is empty, so only T
            // passes.
            agendaNovoUsado = veiAgendaAutoNovoUsado.Equals("T") || (veiAgendaAutoNovoUsado.Equals("N") && vpropNovoUsado.Equals("N")) || (veiAgendaAutoNovoUsado.Equals("U") && vpropNovoUsado.Equals("U"));
            // True only for sale type D, F or N whose own rule is S. An empty sale type matches
            // none of the three, so this is false even though the type is later stored as N. Both
            // flags gate every insert and the checklist.
            agendaTipoVenda = (vpropTipoVenda.Equals("D") && veiAgendaAutoVendaDireta.Equals("S")) || (vpropTipoVenda.Equals("F") && veiAgendaAutoFrotista.Equals("S")) || (vpropTipoVenda.Equals("N") && veiAgendaAutoNormal.Equals("S"));

            #region Identificar usuário para o agendamento
            #region Identificar se 
            const string usuarioSQL = @"SELECT USUARIO Usuario,
                                ENTREGA Entrega
                           FROM FAT_VENDEDOR
                          WHERE USUARIO = :usuario
                            AND EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND HORARIO_RECEPCAO IS NOT NULL";
            // Only the fallback insert records usuarioAgenda; the capacity-based insert records
            // the caller's usuario.
            var usuarioAgenda = 0;
            // Only sellers with a reception time count. A caller who qualifies and is flagged for
            // delivery becomes the scheduler. One who qualifies but is not flagged is replaced by
            // the lowest-numbered active delivery seller. A caller not found leaves usuarioAgenda
            // at 0.
            var usuarioModel = DbContext.Obter<AuxiliarModel>(usuarioSQL, new { usuario, empresa, revenda }, transaction);

            if (usuarioModel != null)
                if (usuarioModel.Entrega.Equals("S"))
                {
                    usuarioAgenda = usuarioModel.Usuario;
                }
                else
                {
                    const string usuarioAgendaSQL = @"SELECT VEN.USUARIO Usuario
                                   FROM FAT_VENDEDOR VEN, GER_USUARIO USU
                                  WHERE VEN.USUARIO = USU.USUARIO
                                    AND VEN.ENTREGA = 'S'
                                    AND VEN.EMPRESA = :empresa
                                    AND VEN.REVENDA = :revenda
                                    AND COALESCE(VEN.ATIVO, 'S') = 'S'
                                    AND COALESCE(USU.ATIVO, 'S') = 'S'
                                    AND VEN.HORARIO_RECEPCAO IS NOT NULL
                                  ORDER BY VEN.USUARIO";
                    // The list comes back in USUARIO order, so index 0 is the lowest user number;
                    // an empty list leaves usuarioAgenda at 0.
                    var usuarioAgendaModel = DbContext.ObterListaScalar<int?>(usuarioAgendaSQL, new { empresa, revenda }, transaction, true);

                    if (usuarioAgendaModel.Count > 0)
                        usuarioAgenda = usuarioAgendaModel[0].Value;
                }
            #endregion
            #endregion
            #endregion

            #region Se a regra de prazo para gravar agenda = 0 ou dias por dia = 0, pode apenas ir embora
            if (iPrazoEntregaVeiculo == 0 || iQtdEntregaDia == 0)
                return;
            #endregion

            #region Caso tenha preenchimento na tabela de parâmetros, calcular se prazo < responsável pelo agendamento
            var dhoje = DateTime.Now;
            // Adds the current time of day to the processing date: for 10 March 00:00 and a clock
            // of 14:25:30, dhoje is 10 March 14:25:30. A time already in dataProcessamento is
            // added to, not replaced.
            dhoje = dataProcessamento.AddHours(dhoje.Hour).AddMinutes(DateTime.Now.Minute)
                .AddSeconds(DateTime.Now.Second);
            // With a 48-hour deadline this becomes 12 March 14:25:30; its date is the first
            // candidate day and its time of day is reused on the inserted row.
            dtaAgendaAtual = dhoje.AddHours(iPrazoEntregaVeiculo);
            dtaMaiorDtaGeracao = null;

            // The empty sale type is stored as N in TIPO_VENDA.
            if (string.IsNullOrEmpty(vpropTipoVenda))
                vpropTipoVenda = "N";

            #region Identifica a maior data da tabela de 'Calendário', sendo menor do que o dia atual calculado acima
            const string dataSQL = @"SELECT MAX(DTA_CALENDARIO) DTA_CALENDARIO FROM GER_CALENDARIO
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda";
            // Latest calendar date of the dealership, of any type; it is the upper bound of the
            // candidate days below.
            dtaMaiorDtaGeracao = DbContext.ExecuteScalar<DateTime?>(dataSQL, new { empresa, revenda }, transaction);
            #endregion

            #region Identificar a próxima data para agendar
            // Lists normal (TIPO_DA_DATA 'N') calendar days from the deadline's date through the
            // latest calendar date, ascending, with the deliveries already scheduled on each. The
            // subquery counts rows from that day's midnight up to, but not including, the next
            // day. Dates are written into the SQL text through CNPUtils.DataPSql.
            var dtaCallAgenda = $@"SELECT C.DTA_CALENDARIO DtaEntregaPrevista,
                                (SELECT COUNT(A.VEICULO)
                                   FROM VEI_AGENDA_ENTREGA A
                                  WHERE A.EMPRESA = C.EMPRESA
                                   AND A.REVENDA = C.REVENDA
                                   AND A.DTA_ENTREGA_PREVISTA >= C.DTA_CALENDARIO
                                   AND A.DTA_ENTREGA_PREVISTA < C.DTA_CALENDARIO + 1) NroVeiculos
                           FROM GER_CALENDARIO C
                          WHERE C.EMPRESA = :empresa
                            AND C.REVENDA = :revenda
                            AND C.TIPO_DA_DATA = 'N'
                            AND C.DTA_CALENDARIO BETWEEN
                                {CNPUtils.DataPSql(dtaAgendaAtual.Date, bancoDados)} AND
                                {CNPUtils.DataPSql(dtaMaiorDtaGeracao.Value.Date, bancoDados)}
                            ORDER BY C.DTA_CALENDARIO";
            var dtaCallAgendaModel = DbContext.ObterLista<AuxiliarModel>(dtaCallAgenda, new { empresa, revenda }, transaction, true);
            #endregion

            #region Gravar o agendamento pelo 'Responsável pela recepção'
            const string usuarioParamSQL = @"SELECT EMPRESA EmpresaUsuario,
                                                     REVENDA RevendaUsuario
                                                FROM GER_USUARIO_REVENDA
                                               WHERE USUARIO = :usuario
                                                 AND PADRAO = 'S'";
            // Default company and dealership of the caller, used as the delivery location when the
            // setting read next is 'V'.
            var usuarioParamModel = DbContext.Obter<AuxiliarModel>(usuarioParamSQL, new { usuario }, transaction);

            const string verificarConfigSQL = @"SELECT REVENDA_GRAVAR_AGENDA FROM VEI_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            var usuarioAgendaReceptor = DbContext.ExecuteScalar<char?>(verificarConfigSQL, new { empresa, revenda }, transaction);


            // Runs only when candidate days exist and both rules allow scheduling; the first day
            // that passes both checks gets the row and the loop stops.
            if (dtaCallAgendaModel.Count > 0 && agendaNovoUsado && agendaTipoVenda)
                foreach (var item in dtaCallAgendaModel)
                {
                    iExisteDataGer = false;
                    var iJaExistePrevisao = false;

                    // Capacity check: with a limit of 3, a day holding 2 deliveries passes and one
                    // holding 3 does not.
                    if (item.NroVeiculos < iQtdEntregaDia)
                        iJaExistePrevisao = true;

                    var verificarFeriadoSQL = $@"SELECT TIPO_DA_DATA FROM GER_CALENDARIO
                                       WHERE EMPRESA = :empresa
                                         AND REVENDA = :revenda
                                        AND DTA_CALENDARIO = {CNPUtils.DataPSql(item.DtaEntregaPrevista.Value, bancoDados)}";
                    // The day's type is read again by exact date; only 'N' makes it usable, and a
                    // missing row leaves it unusable.
                    var hasFeriado = DbContext.ExecuteScalar<string>(verificarFeriadoSQL, new { empresa, revenda }, transaction);

                    if (!string.IsNullOrEmpty(hasFeriado) && hasFeriado.Equals("N"))
                        iExisteDataGer = true;

                    if (iExisteDataGer && iJaExistePrevisao)
                    {
                        // Planned and original planned dates are the same: the candidate day plus
                        // the time of day of dtaAgendaAtual. The row starts with no real delivery
                        // date and status 'P'.
                        var insertSQL = $@"INSERT INTO VEI_AGENDA_ENTREGA ( EMPRESA,
                                                                           REVENDA,
                                                                           USUARIO,
                                                                           DTA_ENTREGA_PREVISTA,
                                                                           DTA_ENTREGA_PREVISTA_ORI,
                                                                           VEICULO,
                                                                           PROPOSTA,
                                                                           DTA_ENTREGA_REAL,
                                                                           SITUACAO,
                                                                           TIPO_VENDA,
                                                                           OBSERVACAO,
                                                                           EMPRESA_ENTREGA,
                                                                           REVENDA_ENTREGA )
                                                                  VALUES ( :empresa,
                                                                           :revenda,
                                                                           :usuario,
                                                                           {CNPUtils.DataHoraPSql(item.DtaEntregaPrevista.Value.AddHours(dtaAgendaAtual.Hour).AddMinutes(dtaAgendaAtual.Minute).AddSeconds(dtaAgendaAtual.Second), bancoDados)},
                                                                           {CNPUtils.DataHoraPSql(item.DtaEntregaPrevista.Value.AddHours(dtaAgendaAtual.Hour).AddMinutes(dtaAgendaAtual.Minute).AddSeconds(dtaAgendaAtual.Second), bancoDados)},
                                                                           :veiculo,
                                                                           :proposta,
                                                                           NULL,
                                                                           'P',
                                                                           :tipoVenda,
                                                                           NULL, ";
                        // With 'V' the delivery is recorded at the user's default company and
                        // dealership. This expects that user to have a default row; without one,
                        // usuarioParamModel is null and no value is passed for them.
                        if (usuarioAgendaReceptor.HasValue && usuarioAgendaReceptor.Value.Equals('V'))
                            insertSQL += @":EmpresaUsuario,
                                              :RevendaUsuario )";
                        else
                            insertSQL += @":empresa,
                                              :revenda )";

                        DbContext.Execute(insertSQL, new
                        {
                            empresa,
                            revenda,
                            usuario,
                            veiculo,
                            proposta,
                            tipoVenda = vpropTipoVenda,
                            EmpresaUsuario = usuarioParamModel?.EmpresaUsuario,
                            RevendaUsuario = usuarioParamModel?.RevendaUsuario
                        }, transaction);
                        // This flag keeps the fallback insert below from adding a second row.
                        posAgendaAutoAtendidor = true;
                        break;
                    }

                    // After a rejected day, dtaAgendaAtual moves to that day plus the current hour
                    // plus the deadline. For 12 March, a clock of 14:25:30 and a 48-hour deadline
                    // it becomes 14 March 14:25:30; with 10 hours it becomes 13 March 00:25:30,
                    // changing the time of day of later inserts. When every day is rejected, the
                    // last value feeds the fallback.
                    dtaAgendaAtual = item.DtaEntregaPrevista.Value.AddHours(DateTime.Now.Hour + iPrazoEntregaVeiculo)
                        .AddMinutes(DateTime.Now.Minute).AddSeconds(DateTime.Now.Second);
                }
            #endregion

            #region Caso ainda não tenha registro de AGENDA posicionar usuário para gravar a agenda
            // Reached when the loop inserted nothing, because no candidate day exists or each was
            // full or not normal. This path does not check the daily limit and records
            // usuarioAgenda, which may be 0.
            if (!posAgendaAutoAtendidor && agendaNovoUsado && agendaTipoVenda)
            {
                var byDayAgendaSQL = $@"SELECT DTA_CALENDARIO FROM GER_CALENDARIO
                                   WHERE EMPRESA = :empresa
                                     AND REVENDA = :revenda
                                     AND DTA_CALENDARIO >= {CNPUtils.DataPSql(dtaAgendaAtual.Date, bancoDados)}
                                     AND TIPO_DA_DATA = 'N'
                                  ORDER BY DTA_CALENDARIO";
                // The first normal day on or after dtaAgendaAtual's date, or null when none
                // exists, in which case dtaAgendaAtual is used unchanged.
                DateTime? ddataByDayAgenda = DbContext.ExecuteScalar<DateTime?>(byDayAgendaSQL, new { empresa, revenda }, transaction);

                // The comparison includes the time, so it differs whenever dtaAgendaAtual is not
                // at midnight. The date is then replaced and the time kept: 14 March 14:25:30 with
                // next normal day 16 March gives 16 March 14:25:30.
                if (ddataByDayAgenda.HasValue && DateTime.Compare(ddataByDayAgenda.Value, dtaAgendaAtual) != 0)
                    dtaAgendaAtual = ddataByDayAgenda.Value.Date.AddHours(dtaAgendaAtual.Hour).AddMinutes(dtaAgendaAtual.Minute).AddSeconds(dtaAgendaAtual.Second);

                var insertSQL = $@"INSERT INTO VEI_AGENDA_ENTREGA ( EMPRESA,
                                                                   REVENDA,
                                                                   USUARIO,
                                                                   DTA_ENTREGA_PREVISTA,
                                                                   DTA_ENTREGA_PREVISTA_ORI,
                                                                   VEICULO,
                                                                   PROPOSTA,
                                                                   DTA_ENTREGA_REAL,
                                                                   SITUACAO,
                                                                   TIPO_VENDA,
                                                                   OBSERVACAO,
                                                                   EMPRESA_ENTREGA,
                                                                   REVENDA_ENTREGA )
                                                          VALUES ( :empresa,
                                                                   :revenda,
                                                                   :iLcUsuario,
                                                                   {CNPUtils.DataHoraPSql(dtaAgendaAtual, bancoDados)},
                                                                   {CNPUtils.DataHoraPSql(dtaAgendaAtual, bancoDados)},
                                                                   :veiculo,
                                                                   :proposta,
                                                                   NULL,
                                                                   'P',
                                                                   :tipoVenda,
                                                                   NULL, ";
                if (usuarioAgendaReceptor.HasValue && usuarioAgendaReceptor.Value.Equals('V'))
                    insertSQL += @":EmpresaUsuario,
                                      :RevendaUsuario )";
                else
                    insertSQL += @":empresa,
                                      :revenda )";

                DbContext.Execute(insertSQL, new
                {
                    empresa,
                    revenda,
                    iLcUsuario = usuarioAgenda,
                    veiculo,
                    proposta,
                    tipoVenda = vpropTipoVenda,
                    usuario,
                    EmpresaUsuario = usuarioParamModel?.EmpresaUsuario,
                    RevendaUsuario = usuarioParamModel?.RevendaUsuario
                }, transaction);
            }
            #endregion

            #endregion

            #region Chamar rotina para criar CheckList padrão
            // The agenda row is already written when this returns.
            if (iListaCheckPadrao == 0)
                return;

            // Gated by the same two rules, so the checklist is rebuilt only for proposals
            // scheduled above.
            if (agendaNovoUsado && agendaTipoVenda)
            {
                const string removeCheckSQL = @"DELETE FROM VEI_PROPOSTA_CHECK_LIST
                              WHERE EMPRESA = :empresa 
                                AND REVENDA = :revenda
                                AND PROPOSTA = :proposta";

                // Existing checklist rows of the proposal go first, so a repeat call replaces them
                // instead of adding to them.
                DbContext.Execute(removeCheckSQL, new { empresa, revenda, proposta }, transaction);

                const string checkSQL = @"SELECT CHECKLIST FROM VEI_LISTA_VERIFICACAO_ITEM
                              WHERE EMPRESA =  :empresa
                               AND REVENDA = :revenda
                               AND LISTA_VERIFICACAO = :iLcCheckListPadrao";
                // Item ids of the configured list; an empty result leaves the proposal with no
                // checklist rows after the delete.
                var checkListPadrao = DbContext.ObterListaScalar<int?>(checkSQL, new { empresa, revenda, iLcCheckListPadrao = iListaCheckPadrao }, transaction, true);

                if (checkListPadrao.Count > 0)
                    foreach (var check in checkListPadrao)
                    {
                        var iLcChecklist = check.Value;

                        // SEQUENCIA and CHECKLIST both take the item id, with STATUS 'N' and TIPO
                        // 'E'. Values go into the SQL text through CNPUtils.AddSql, with type code
                        // N on the numeric values and A on the letters, instead of as bound
                        // parameters.
                        var insertSQL = $@"INSERT INTO VEI_PROPOSTA_CHECK_LIST ( EMPRESA,
                                                                            REVENDA,
                                                                            PROPOSTA,
                                                                            SEQUENCIA,
                                                                            CHECKLIST,
                                                                            STATUS,
                                                                            TIPO )
                                                                   VALUES ( {CNPUtils.AddSql(empresa.ToString(), "N")}
                                                                            {CNPUtils.AddSql(revenda.ToString(), "N")}
                                                                            {CNPUtils.AddSql(proposta.ToString(), "N")}
                                                                            {CNPUtils.AddSql(iLcChecklist.ToString(), "N")}
                                                                            {CNPUtils.AddSql(iLcChecklist.ToString(), "N")}
                                                                            {CNPUtils.AddSql("N", "A")}
                                                                            {CNPUtils.AddSql("E", "A")}";
                        insertSQL = CNPUtils.FiltroVirgula(insertSQL) + ")";

                        // The text carries no placeholders, so no parameter object is passed.
                        DbContext.Execute(insertSQL, null, transaction);
                    }
            }
            #endregion
        }
    }
}
