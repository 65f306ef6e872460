/*
 * Reads, creates, changes and removes reception-schedule rows in OFI_HORARIO_RECEPCAO, each
 * identified by the triple empresa, revenda and HORARIO_RECEPCAO. The list read, and the
 * single-row reads done before an update or delete, share one column list from GetSelectString,
 * whose aliases match the model's property names. Insert and update first cut every time field
 * down to hour and minute on a fixed date. They then write the row and record a change-log entry
 * through FuncoesGerais with an operation code of I, A or E. An update on a revenda whose Marca is
 * "HOND" also adds one HON_EVENTO_DIGITAL row per active seller tied to the schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public class OfiHorarioRecepcaoModulo : BaseModulo
    {
        /// <summary>
        /// Logging helper used by every write method. After its SQL runs, each write calls
        /// GravaLogAlteracao with the table name, a key text built as "empresa-revenda-horario"
        /// (for example 1-3-7) and the before and after records.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Returns the schedules of one empresa and revenda, ordered by HORARIO_RECEPCAO. The
        /// mapping works because the aliases in GetSelectString equal the model's property names.
        /// </summary>
        public List<OfiHorarioRecepcaoModel> GetOfiHorarioRecepcao(int empresa, int revenda)
        {
            string sSql = $"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} order by HORARIO_RECEPCAO";

            return DbContext.ObterLista<OfiHorarioRecepcaoModel>(sSql);
        }

        /// <summary>
        /// Callers append their own where clause to this text. Each alias equals an
        /// OfiHorarioRecepcaoModel property, so a new column has to be added here and in the insert
        /// and update statements to round-trip.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                    EMPRESA	as Empresa,
                    REVENDA	as Revenda,
                    HORARIO_RECEPCAO	as HorarioRecepcao,
                    DES_HORARIO	as DesHorario,
                    HORA_INICIO	as HoraInicio,
                    HORA_FIM	as HoraFim,
                    TEMPO_ATENDIMENTO	as TempoAtendimento,
                    INTERVALO1_INI	as Intervalo1Ini,
                    INTERVALO1_FIM	as Intervalo1Fim,
                    INTERVALO2_INI	as Intervalo2Ini,
                    INTERVALO2_FIM	as Intervalo2Fim,
                    INTERVALO3_INI	as Intervalo3Ini,
                    INTERVALO3_FIM	as Intervalo3Fim
                    from OFI_HORARIO_RECEPCAO";
        }

        /// <summary>
        /// Stores a new schedule: normalizes the times on the model itself, inserts it, then logs
        /// it. The model passed in is changed, so the caller sees the normalized values afterwards.
        /// </summary>
        public void PostOfiHorarioRecepcao(OfiHorarioRecepcaoModel model)
        {
            // Each time is rebuilt on 1899-12-30, keeping only hour and minute. For example,
            // 14:37:52 on any day becomes 1899-12-30 14:37:00, so seconds and the original date
            // never reach the table.
            model.HoraInicio        = new DateTime(1899, 12, 30, model.HoraInicio.Hour, model.HoraInicio.Minute, 0, 0);
            model.HoraFim           = new DateTime(1899, 12, 30, model.HoraFim.Hour, model.HoraFim.Minute, 0, 0);
            model.TempoAtendimento  = new DateTime(1899, 12, 30, model.TempoAtendimento.Hour, model.TempoAtendimento.Minute, 0, 0);
            // The interval fields are nullable: a missing interval stays null, and only a given
            // one is normalized like the required times.
            model.Intervalo1Ini     = model.Intervalo1Ini == null ? model.Intervalo1Ini : new DateTime(1899, 12, 30, model.Intervalo1Ini.Value.Hour, model.Intervalo1Ini.Value.Minute, 0, 0);
            model.Intervalo1Fim     = model.Intervalo1Fim == null ? model.Intervalo1Fim : new DateTime(1899, 12, 30, model.Intervalo1Fim.Value.Hour, model.Intervalo1Fim.Value.Minute, 0, 0);
            model.Intervalo2Ini     = model.Intervalo2Ini == null ? model.Intervalo2Ini : new DateTime(1899, 12, 30, model.Intervalo2Ini.Value.Hour, model.Intervalo2Ini.Value.Minute, 0, 0);
            model.Intervalo2Fim     = model.Intervalo2Fim == null ? model.Intervalo2Fim : new DateTime(1899, 12, 30, model.Intervalo2Fim.Value.Hour, model.Intervalo2Fim.Value.Minute, 0, 0);
            model.Intervalo3Ini     = model.Intervalo3Ini == null ? model.Intervalo3Ini : new DateTime(1899, 12, 30, model.Intervalo3Ini.Value.Hour, model.Intervalo3Ini.Value.Minute, 0, 0);
            model.Intervalo3Fim     = model.Intervalo3Fim == null ? model.Intervalo3Fim : new DateTime(1899, 12, 30, model.Intervalo3Fim.Value.Hour, model.Intervalo3Fim.Value.Minute, 0, 0);
            // The :Name placeholders are bound from the model's properties of the same names.
            var sSql = @"insert into OFI_HORARIO_RECEPCAO 
                                     ( EMPRESA, REVENDA, HORARIO_RECEPCAO, DES_HORARIO, HORA_INICIO, HORA_FIM, TEMPO_ATENDIMENTO,
                                        INTERVALO1_INI, INTERVALO1_FIM, INTERVALO2_INI, INTERVALO2_FIM, INTERVALO3_INI, INTERVALO3_FIM )
                                    values
                                     (:Empresa, :Revenda, :HorarioRecepcao, :DesHorario, :HoraInicio, :HoraFim, :TempoAtendimento,
                                      :Intervalo1Ini, :Intervalo1Fim, :Intervalo2Ini, :Intervalo2Fim, :Intervalo3Ini, :Intervalo3Fim)";

            DbContext.Execute(sSql, model);

            // There is no earlier row for an insert, so operation "I" logs the model as both the
            // before and after record.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "OFI_HORARIO_RECEPCAO", $"{model.Empresa}-{model.Revenda}-{model.HorarioRecepcao}", model, model);
        }

        /// <summary>
        /// Finds the row by the empresa, revenda and horarioRecepcao arguments, not by the model's
        /// key fields. This lets the SET list move the row to the HORARIO_RECEPCAO value held in
        /// the model.
        /// </summary>
        public void PutOfiHorarioRecepcao(OfiHorarioRecepcaoModel model, int empresa, int revenda, int horarioRecepcao)
        {
            // Built from the model's Empresa and Revenda before any write. Its Marca decides at
            // the end whether digital events are added.
            var revendaModulo = new GerRevendaModulo(model.Empresa, model.Revenda);
            DbContext.IsSqlServer();

            // Same hour-and-minute normalization as in PostOfiHorarioRecepcao, applied before the
            // model is bound to the update.
            model.HoraInicio = new DateTime(1899, 12, 30, model.HoraInicio.Hour, model.HoraInicio.Minute, 0, 0);
            model.HoraFim = new DateTime(1899, 12, 30, model.HoraFim.Hour, model.HoraFim.Minute, 0, 0);
            model.TempoAtendimento = new DateTime(1899, 12, 30, model.TempoAtendimento.Hour, model.TempoAtendimento.Minute, 0, 0);
            model.Intervalo1Ini     = model.Intervalo1Ini == null ? model.Intervalo1Ini : new DateTime(1899, 12, 30, model.Intervalo1Ini.Value.Hour, model.Intervalo1Ini.Value.Minute, 0, 0);
            model.Intervalo1Fim     = model.Intervalo1Fim == null ? model.Intervalo1Fim : new DateTime(1899, 12, 30, model.Intervalo1Fim.Value.Hour, model.Intervalo1Fim.Value.Minute, 0, 0);
            model.Intervalo2Ini     = model.Intervalo2Ini == null ? model.Intervalo2Ini : new DateTime(1899, 12, 30, model.Intervalo2Ini.Value.Hour, model.Intervalo2Ini.Value.Minute, 0, 0);
            model.Intervalo2Fim     = model.Intervalo2Fim == null ? model.Intervalo2Fim : new DateTime(1899, 12, 30, model.Intervalo2Fim.Value.Hour, model.Intervalo2Fim.Value.Minute, 0, 0);
            model.Intervalo3Ini     = model.Intervalo3Ini == null ? model.Intervalo3Ini : new DateTime(1899, 12, 30, model.Intervalo3Ini.Value.Hour, model.Intervalo3Ini.Value.Minute, 0, 0);
            model.Intervalo3Fim     = model.Intervalo3Fim == null ? model.Intervalo3Fim : new DateTime(1899, 12, 30, model.Intervalo3Fim.Value.Hour, model.Intervalo3Fim.Value.Minute, 0, 0);
            // The current row is read before the update so the log can hold the old values. Read
            // afterwards, it would show the new values on both sides.
            var sSqlOrigem = $"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and HORARIO_RECEPCAO = {horarioRecepcao}";
            var registroOrigem = DbContext.Obter<OfiHorarioRecepcaoModel>(sSqlOrigem);
            // The WHERE key comes from the method arguments, while every SET value, including
            // HORARIO_RECEPCAO, comes from the model.
            var sQuery = $@"update OFI_HORARIO_RECEPCAO set
                                    HORARIO_RECEPCAO = :HorarioRecepcao,
                                    DES_HORARIO	= :DesHorario,
                                    HORA_INICIO	= :HoraInicio,
                                    HORA_FIM = :HoraFim,
                                    TEMPO_ATENDIMENTO	= :TempoAtendimento,
                                    INTERVALO1_INI	= :Intervalo1Ini,
                                    INTERVALO1_FIM	= :Intervalo1Fim,
                                    INTERVALO2_INI	= :Intervalo2Ini,
                                    INTERVALO2_FIM	= :Intervalo2Fim,
                                    INTERVALO3_INI	= :Intervalo3Ini,
                                    INTERVALO3_FIM	= :Intervalo3Fim
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    HORARIO_RECEPCAO = {horarioRecepcao}";

            DbContext.Execute(sQuery, model);

            // Logged as "A", with the pre-update row as before and the model as after. The key
            // text uses model.HorarioRecepcao, which is the new value when the key was changed.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "OFI_HORARIO_RECEPCAO", $"{model.Empresa}-{model.Revenda}-{model.HorarioRecepcao}", registroOrigem, model);

            Conexao.GetInstance().Execute(sQuery, model);

            // Runs only when the revenda's Marca equals "HOND" exactly; any other value skips the
            // event step.
            if (revendaModulo.Marca == "HOND")
            {
                // Sellers are looked up by the horarioRecepcao argument, the key the row was found
                // by, and not by model.HorarioRecepcao.
                var vendedores = ObterVendedoresHorario(horarioRecepcao, empresa, revenda);

                foreach (var vendedor in vendedores)
                {
                    // MAX(ID_EVENTO) is read again on each pass, so each insert sees the id
                    // written by the one before. With a current maximum of 40 and two sellers, the
                    // new rows get 41 and 42.
                    string sSqlIdEvento = $"SELECT MAX(ID_EVENTO) FROM HON_EVENTO_DIGITAL";
                    var resultadoIdEvento = DbContext.Obter<string>(sSqlIdEvento);

                    // Each event row is fixed as type 'CON', subtype 'U' and COD_RETORNO 1.
                    // CONTATO, DTA_ENVIO, PROTOCOLO and MENSAGEM are left null.
                    string sSql = $@"INSERT INTO HON_EVENTO_DIGITAL(EMPRESA, REVENDA, ID_EVENTO, TIPO_EVENTO, SUBTIPO_EVENTO, DTA_INCLUSAO,
                                            VENDEDOR, HORARIO_RECEPCAO, CONTATO, DTA_ENVIO, PROTOCOLO, COD_RETORNO, MENSAGEM)
                                      values(:empresa, :revenda, :resultadoIdEvento, 'CON', 'U', :dtaInclusao, 
                                            :vendedor, :horarioRecepcao, null, null, null, 1, null)";

                    // Empresa, revenda and the recorded horario come from the model, and the
                    // inclusion date is the local DateTime.Now. The event therefore carries the
                    // schedule's current key, while the seller list was chosen by the argument.
                    DbContext.Execute(sSql, new
                    {
                        empresa = model.Empresa,
                        revenda = model.Revenda,
                        resultadoIdEvento = resultadoIdEvento.ToInt() + 1,
                        dtaInclusao = DateTime.Now,
                        vendedor = vendedor,
                        horarioRecepcao = model.HorarioRecepcao
                    });
                }
            }

        }
        /// <summary>
        /// Lists the VENDEDOR codes of active sellers (ATIVO = 'S') of one empresa and revenda that
        /// are assigned this HORARIO_RECEPCAO. Their department must have IDENTIFICACAO 'O',
        /// matched on empresa, revenda and department code. The inner join leaves out sellers with
        /// no matching department row.
        /// </summary>
        public List<string> ObterVendedoresHorario(int horarioRecepcao, int empresa, int revenda)
        {
            string sSql = $@"  SELECT V.VENDEDOR
                                       FROM FAT_VENDEDOR V
                                      inner join GER_DEPARTAMENTO DP on (DP.EMPRESA = V.EMPRESA and
                                                                        DP.REVENDA = V.REVENDA and
                                                                        DP.DEPARTAMENTO = V.DEPARTAMENTO)
                                      where DP.IDENTIFICACAO = 'O'
                                        and V.HORARIO_RECEPCAO = :horarioRecepcao
                                        and V.EMPRESA = :empresa
                                        and V.REVENDA = :revenda
                                        and V.ATIVO = 'S'";

            return DbContext.ObterLista<string>(sSql, new
            {
                horarioRecepcao = horarioRecepcao,
                empresa = empresa,
                revenda = revenda
            });
        }

        /// <summary>
        /// Removes one schedule. The row is read first because the log needs its values. It is then
        /// passed as both before and after, with operation "E".
        /// </summary>
        public void DeleteOfiHorarioRecepcao(int empresa, int revenda, int horarioRecepcao)
        {
            var sSqlOrigem = $"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and HORARIO_RECEPCAO = {horarioRecepcao}";
            var registroOrigem = DbContext.Obter<OfiHorarioRecepcaoModel>(sSqlOrigem);
            var sQuery = $@"delete from OFI_HORARIO_RECEPCAO 
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    HORARIO_RECEPCAO = {horarioRecepcao}";

            DbContext.Execute(sQuery);

            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "OFI_HORARIO_RECEPCAO", $"{empresa}-{revenda}-{horarioRecepcao}", registroOrigem, registroOrigem);
        }

        /// <summary>
        /// True when OFI_HORARIO_RECEPCAO holds a row with this empresa, revenda and horario key,
        /// as judged by the base class's ExisteRegistro on the given table and condition.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int horarioRecepcao)
        {
            return ExisteRegistro("OFI_HORARIO_RECEPCAO", $"EMPRESA = {empresa} and REVENDA = {revenda} and HORARIO_RECEPCAO = {horarioRecepcao}");
        }

        /// <summary>
        /// Builds selection entries. The list starts with a placeholder whose HorarioRecepcao is
        /// null and whose text is "-- Selecione --", so index 0 is that entry and real schedules
        /// follow in key order from index 1.
        /// </summary>
        public List<SelecionaHorarioRecepcao> SelecionaHorarioRecepcao(int Empresa, int Revenda)
        {
            List<SelecionaHorarioRecepcao> retorno = 
                new List<SelecionaHorarioRecepcao>() {
                    new SelecionaHorarioRecepcao() {
                        Empresa =  Empresa,
                        Revenda =  Revenda,
                        HorarioRecepcao = null,
                        DesHorario = "-- Selecione --"
                    }
                };

            var sqlSelecao = $@"select      
                                    EMPRESA as Empresa,
                                    REVENDA as Revenda,
                                    HORARIO_RECEPCAO as HorarioRecepcao,
                                    DES_HORARIO as DesHorario
                                from OFI_HORARIO_RECEPCAO where EMPRESA = {Empresa} and REVENDA = {Revenda} order by HORARIO_RECEPCAO";
            // Only key and description columns are read here, through Conexao.GetInstance() rather
            // than DbContext, and appended after the placeholder.
            retorno.AddRange(Conexao.GetInstance().ObterLista<SelecionaHorarioRecepcao>(sqlSelecao, false));
            return retorno;
        }
    }
}
