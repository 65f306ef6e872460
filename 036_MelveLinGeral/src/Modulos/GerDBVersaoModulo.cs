/*
 * Reads and writes the script-run bookkeeping kept in GER_DBVERSAO: the last run time, a running
 * flag and a restricted time window. It also builds two picker lists from constant selects against
 * that table. The window is always stored as hour and minute on the Unix epoch date, so
 * HorarioRestrito can spot bad stored values by comparing dates and then compare only times of
 * day. The running flag and the last-run stamp work as a pair: ExecutandoScripts and
 * DeveExecutarScriptsRelease both measure elapsed hours against the stamp written by
 * AtualizaDtaUltimaExecucaoGerDbVersao. All queries go through the base class DbContext, which
 * picks SQL Server or Oracle syntax where the two differ.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Methods use the DbContext given to the constructor, or the one the base class supplies when
    /// null is passed.
    /// </summary>
    public class GerDBVersaoModulo : BaseModulo
    {
        /// <summary>
        /// Shared by DeveExecutarScriptsRelease and ExecutandoScripts, which both read the last-run
        /// stamp as a DateTime.
        /// </summary>
        private const string SELECT_ULTIMA_EXECUCAO = "select DTA_ULTIMA_EXECUCAO_SCRIPTS from GER_DBVERSAO";
        public GerDBVersaoModulo(IMelveLinDbContext? dbContext = null) : base(dbContext)
        {

        }

        /// <summary>
        /// Stamps the local current time. The dialect name passed to CNPUtils.DataHoraPSql is
        /// chosen from IsSqlServer, so the literal matches the connected database.
        /// </summary>
        public void AtualizaDtaUltimaExecucaoGerDbVersao()
        {
            DbContext.Execute($"update GER_DBVERSAO set DTA_ULTIMA_EXECUCAO_SCRIPTS = {CNPUtils.DataHoraPSql(DateTime.Now, DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")}");
        }

        /// <summary>
        /// Any character other than 'S' writes 'N', so only 'S' and 'N' ever reach the column.
        /// Database errors are swallowed, so callers get no signal that the write failed.
        /// </summary>
        public void DefineExecutandoScriptsGerDbVersao(char flag)
        {
            try
            {
                string sql = @$"update GER_DBVERSAO
                                   set EXECUTANDO_SCRIPTS = '{(flag == 'S' ? 'S' : 'N')}'";

                DbContext.Execute(sql);
            }
            catch { }
        }

        /// <summary>
        /// The default window runs from 20:00 to 04:00 on the epoch date, with zero minutes and
        /// seconds because UnixEpoch has none. It passes validation, since the overnight span works
        /// out to 8 hours.
        /// </summary>
        public void DefineHorarioRestritoPadrao()
        {
            DefineHorarioRestritoScripts(new HorarioRestritoScriptsModel() { IniHorarioRestritoScripts = new DateTime(DateTime.UnixEpoch.Year, DateTime.UnixEpoch.Month, DateTime.UnixEpoch.Day, 20, DateTime.UnixEpoch.Minute, DateTime.UnixEpoch.Second), FimHorarioRestritoScripts = new DateTime(DateTime.UnixEpoch.Year, DateTime.UnixEpoch.Month, DateTime.UnixEpoch.Day, 04, DateTime.UnixEpoch.Minute, DateTime.UnixEpoch.Second) });
        }

        /// <summary>
        /// Null model or a missing start or end is rejected with code 412 before anything is
        /// written.
        /// </summary>
        public void DefineHorarioRestritoScripts(HorarioRestritoScriptsModel model)
        {
            if (model == null || !model.IniHorarioRestritoScripts.HasValue || !model.FimHorarioRestritoScripts.HasValue)
            {
                throw new BeltaroException("Início ou fim do intervalo não foi preenchido.", null, 412);
            }

            // Only hour and minute are kept, and seconds are zeroed. For example, 2024-05-03
            // 21:15:42 becomes 1970-01-01 21:15:00, which gives both bounds the same date for the
            // check in HorarioRestrito.
            DateTime IniTime = new DateTime(DateTime.UnixEpoch.Year, DateTime.UnixEpoch.Month, DateTime.UnixEpoch.Day, model.IniHorarioRestritoScripts.Value.Hour, model.IniHorarioRestritoScripts.Value.Minute, DateTime.UnixEpoch.Second);
            DateTime FimTime = new DateTime(DateTime.UnixEpoch.Year, DateTime.UnixEpoch.Month, DateTime.UnixEpoch.Day, model.FimHorarioRestritoScripts.Value.Hour, model.FimHorarioRestritoScripts.Value.Minute, DateTime.UnixEpoch.Second);

            // Overnight windows are allowed; only the span length matters. 22:00 to 01:00 spans 3
            // hours and is rejected, while 20:00 to 04:00 spans 8 and is accepted.
            if (IntervaloMenorQue(IniTime, FimTime, 4))
            {
                throw new BeltaroException("Intervalo deve possuir ao menos 4 horas.", null, 412);
            }

            // Both bounds are written in one statement, so a valid start is never saved without
            // its matching end.
            DbContext.Execute(@$"update GER_DBVERSAO
                                    set INI_HORARIO_RESTRITO_SCRIPTS = {CNPUtils.DataHoraPSql(IniTime, DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")},
                                        FIM_HORARIO_RESTRITO_SCRIPTS = {CNPUtils.DataHoraPSql(FimTime, DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")}");
        }

        /// <summary>
        /// True once at least 20 hours have passed since the last stamped run. For example, a run
        /// at 08:00 yesterday makes this true from 04:00 today.
        /// </summary>
        public bool DeveExecutarScriptsRelease()
        {
            DateTime now = DateTime.Now;
            return now.Subtract(DbContext.ObterScalar<DateTime>(SELECT_ULTIMA_EXECUCAO)).TotalHours >= 20;
        }

        /// <summary>
        /// A stored 'S' counts as running only while the last stamp is under 6 hours old. An older
        /// 'S' is treated as stale: the flag is reset to 'N' and false is returned. Any exception
        /// also gives false.
        /// </summary>
        public bool ExecutandoScripts()
        {
            try
            {
                string sql = @"select EXECUTANDO_SCRIPTS from GER_DBVERSAO";
                bool temExecucao = DbContext.ObterScalar<char>(sql) == 'S';
                if (temExecucao)
                {
                    DateTime now = DateTime.Now;
                    if (now.Subtract(DbContext.ObterScalar<DateTime>(SELECT_ULTIMA_EXECUCAO)).TotalHours >= 6)
                    {
                        DefineExecutandoScriptsGerDbVersao('N');
                        return false;
                    }
                }

                return temExecucao;
            }
            catch { return false; }
        }

        /// <summary>
        /// Reads the stored window and reports whether the current local time of day falls inside
        /// it, with both ends inclusive.
        /// </summary>
        public bool HorarioRestrito()
        {
            string sqlIni = @"select INI_HORARIO_RESTRITO_SCRIPTS from GER_DBVERSAO";
            DateTime iniTimeDb = DbContext.ObterScalar<DateTime>(sqlIni);

            string sqlFim = @"select FIM_HORARIO_RESTRITO_SCRIPTS from GER_DBVERSAO";
            DateTime fimTimeDb = DbContext.ObterScalar<DateTime>(sqlFim);

            // Both bounds should sit on the epoch date. Different dates mean the values were not
            // written by DefineHorarioRestritoScripts. The default is restored before throwing, so
            // the next call finds a valid window.
            if (iniTimeDb.Date != fimTimeDb.Date)
            {
                DefineHorarioRestritoPadrao();
                throw new BeltaroException("Um intervalo inconsistente está definido no banco de dados. O processo será abortado e será restaurado o intervalo padrão (20h as 04h).", null, 412);
            }

            // Same span rule as on save, with the same reset to the default before the exception.
            if (IntervaloMenorQue(iniTimeDb, fimTimeDb, 4))
            {
                DefineHorarioRestritoPadrao();
                throw new BeltaroException("Um intervalo de menos de 4 horas está definido nos parâmetros. O processo será abortado e será restaurado o intervalo padrão (20h as 04h).", null, 412);
            }

            // End before start means the window crosses midnight. With 20:00 to 04:00: at 02:00,
            // the time is before 20:00 and at or before 04:00, so this returns true. At 12:00 it
            // returns false, and at 21:00 it returns true.
            if (fimTimeDb.Subtract(iniTimeDb).TotalHours < 0)
            {
                if (DateTime.Now.TimeOfDay < iniTimeDb.TimeOfDay)
                {
                    return DateTime.Now.TimeOfDay <= fimTimeDb.TimeOfDay;
                }

                return true;
            }
            else
            {
                // Same-day window such as 08:00 to 18:00: restricted only between the two bounds.
                // Times before the start drop through to the final false.
                if (DateTime.Now.TimeOfDay >= iniTimeDb.TimeOfDay)
                {
                    return DateTime.Now.TimeOfDay <= fimTimeDb.TimeOfDay;
                }
            }

            return false;
        }

        /// <summary>
        /// A negative difference means the end is on the next day, so 24 hours are added before
        /// comparing. With 22:00 to 01:00, that is -21 + 24 = 3 hours. Equal start and end give 0
        /// and are always too short.
        /// </summary>
        private bool IntervaloMenorQue(DateTime inicio, DateTime fim, int horas)
        {
            if (fim.Subtract(inicio).TotalHours < 0)
            {
                return fim.AddHours(24).Subtract(inicio).TotalHours < horas;
            }
            else
            {
                return fim.Subtract(inicio).TotalHours < horas;
            }
        }

        /// <summary>
        /// Returns a user-facing sentence rather than a date, and it never throws: errors are
        /// logged and replaced by a fixed message.
        /// </summary>
        public string ObterDataUltimaExecucaoScripts()
        {
            string sql = string.Empty;

            try
            {
                string sqlNulo = @"select 1 from GER_DBVERSAO where DTA_ULTIMA_EXECUCAO_SCRIPTS is null";
                // A result other than 1 means the stamp is filled in, and the formatted query
                // below runs.
                if (DbContext.ObterScalar<int>(sqlNulo) == 1)
                {
                    return "Não há registro da última data de execução dos scripts de atualização.";

                }

                sql = "select ";
                if (DbContext.IsSqlServer())
                {
                    // Style 103 gives dd/mm/yyyy and style 108 gives hh:mi:ss. The first five
                    // characters of the latter keep hours and minutes, so both dialects produce
                    // the same "dd/mm/yyyy HH:MM" text.
                    sql += "concat(convert(varchar, DTA_ULTIMA_EXECUCAO_SCRIPTS, 103), ' ', substring(convert(varchar, DTA_ULTIMA_EXECUCAO_SCRIPTS, 108), 1, 5)) ";

                }
                else
                {
                    sql += "to_char(DTA_ULTIMA_EXECUCAO_SCRIPTS, 'dd/mm/yyyy') || ' ' || to_char(DTA_ULTIMA_EXECUCAO_SCRIPTS, 'HH24:MI') ";
                }

                sql += "as UltimaExecucao from GER_DBVERSAO";

                return "Última execução dos scripts de atualização - " + DbContext.ObterScalar<string>(sql);
            }
            catch (Exception e)
            {
                string mensagem = "Erro ao consultar a última execução dos scripts do Release";
                // The SQL text is logged only if the formatted query was built. A failure in the
                // null check leaves sql empty, and null is logged instead.
                new FuncoesGerais().GravaLogErro(null, null, mensagem, "GerDbVersaoModulo", e.Message, string.IsNullOrEmpty(sql) ? null : sql, null);
                return mensagem;
            }
        }

        /// <summary>
        /// Column aliases map the two window columns onto the model's property names.
        /// </summary>
        public HorarioRestritoScriptsModel ObterHorarioRestritoScripts()
        {
            return DbContext.Obter<HorarioRestritoScriptsModel>(@"select INI_HORARIO_RESTRITO_SCRIPTS as IniHorarioRestritoScripts,
                                                                         FIM_HORARIO_RESTRITO_SCRIPTS as FimHorarioRestritoScripts
                                                                    from GER_DBVERSAO");
        }

        public string ObterVersaoBancoDados()
        {
            return DbContext.ObterScalar<string>($@"select VERSAO from GER_DBVERSAO");
        }

        /// <summary>
        /// Formats the database server's own clock as dd/mm/yyyy hh:mi:ss, using SQL Server convert
        /// styles and + concatenation. The WHERE clause limits the rows to those with a version
        /// set.
        /// </summary>
        public string ObterCurrentTime()
        {
            string sql = @"SELECT convert(varchar, CURRENT_TIMESTAMP, 103) + ' ' + convert(varchar, CURRENT_TIMESTAMP, 108) Campo1 
                               FROM GER_DBVERSAO 
                               WHERE VERSAO is not null";

            return DbContext.Obter<string>(sql);
        }
        /// <summary>
        /// Builds a single-choice Sim/Não picker with string keys. Each half of the union selects a
        /// constant, so distinct and union reduce it to exactly two rows whenever the table has at
        /// least one row.
        /// </summary>
        public SelRegistro SelRegistroDestaqueSiteCarClick()
        {
            SelRegistro selRegistro = new();
            selRegistro.fChaveTipoString = true;
            selRegistro.fCampoChave = "Opção";
            selRegistro.fCampoDescricao = "Opção";
            selRegistro.fCommandText = @"select distinct('Sim') as Opcao from ger_dbversao 
                                   union 
                                   select distinct('Não') as Opcao from ger_dbversao";

            selRegistro.Colunas = new string[] { "Opção" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            // The selector is executed here, so callers receive it already loaded.
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Builds the picker's rows from the fixed code list in CriaDicionarioDivisionCode, one
        /// select per entry joined by union. For example, two entries give "select '0C' CODIGO, ...
        /// group by VERSAO union select '1C' CODIGO, ...".
        /// </summary>
        public SelRegistro SelRegistroDivisionCode(SelRegistroDivisionCodeRequest filtro)
        {
            string sql = string.Empty;
            List<SelRegistroDivisionCodeModel> dic = CriaDicionarioDivisionCode();

            for (int i = 0; i < dic.Count; i++)
            {
                // Grouping by VERSAO yields one row per distinct version, and union then folds
                // duplicates into a single row per code. Entries that share a description stay
                // separate because their codes differ.
                sql += $@" select '{dic[i].Codigo}' CODIGO, cast('{dic[i].Nome}' as VARCHAR(34)) DESCRICAO
                   from GER_DBVERSAO 
                   group by VERSAO";

                // Union is added between entries only, so the text never ends with a dangling
                // union.
                if (i != dic.Count - 1)
                {
                    sql += " union ";
                }
            }

            // Selections already chosen come in through filtro.Selecionados. Fields within a
            // record are separated by "." and records by ",".
            var selRegistro = new SelRegistro()
            {
                fCampoChave = "Cód.",
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Cód.", "Descrição" },
                fCommandText = sql,
                fMultiplaEscolha = false,
                fCampoDescricao = "Descrição",
                fSelecionados = filtro.Selecionados
            };
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// A new list is built on each call. Its order is the order in which the union branches are
        /// written.
        /// </summary>
        private List<SelRegistroDivisionCodeModel> CriaDicionarioDivisionCode()
        {
            return new List<SelRegistroDivisionCodeModel>()
            {
                new SelRegistroDivisionCodeModel() { Codigo ="0C", Nome = "All"},
                new SelRegistroDivisionCodeModel() { Codigo ="1C", Nome = "Car / Van"},
                new SelRegistroDivisionCodeModel() { Codigo ="3C", Nome = "Car / Truck"},
                new SelRegistroDivisionCodeModel() { Codigo ="4C", Nome = "Car / Bus"},
                new SelRegistroDivisionCodeModel() { Codigo ="7C", Nome = "Car / Smat"},
                new SelRegistroDivisionCodeModel() { Codigo ="8C", Nome = "Van / Smat"},
                new SelRegistroDivisionCodeModel() { Codigo ="9C", Nome = "Truck / Smart"},
                new SelRegistroDivisionCodeModel() { Codigo ="CC", Nome = "Car"},
                new SelRegistroDivisionCodeModel() { Codigo ="DC", Nome = "Car / G-Class"},
                new SelRegistroDivisionCodeModel() { Codigo ="GC", Nome = "G-Class"},
                new SelRegistroDivisionCodeModel() { Codigo ="HC", Nome = "Car / Truck / Van / Bus / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="KC", Nome = "Car / Van / Bus"},
                new SelRegistroDivisionCodeModel() { Codigo ="MC", Nome = "Car / Truck / Van"},
                new SelRegistroDivisionCodeModel() { Codigo ="PC", Nome = "Car / Van / Smart"},
                new SelRegistroDivisionCodeModel() { Codigo ="QC", Nome = "Car / Van / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="RC", Nome = "Car / Van / Bus / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="SC", Nome = "Smart"},
                new SelRegistroDivisionCodeModel() { Codigo ="YC", Nome = "Car / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="0T", Nome = "All"},
                new SelRegistroDivisionCodeModel() { Codigo ="2T", Nome = "Truck / Van"},
                new SelRegistroDivisionCodeModel() { Codigo ="3T", Nome = "Car / Truck"},
                new SelRegistroDivisionCodeModel() { Codigo ="4T", Nome = "Car / Bus"},
                new SelRegistroDivisionCodeModel() { Codigo ="5T", Nome = "Truck / Bus"},
                new SelRegistroDivisionCodeModel() { Codigo ="6T", Nome = "Van / Bus"},
                new SelRegistroDivisionCodeModel() { Codigo ="9T", Nome = "Truck / Smart"},
                new SelRegistroDivisionCodeModel() { Codigo ="AT", Nome = "Trucks Accessories All Makes"},
                new SelRegistroDivisionCodeModel() { Codigo ="BT", Nome = "EvoBus"},
                new SelRegistroDivisionCodeModel() { Codigo ="ET", Nome = "Truck / Van / Bus / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="FT", Nome = "Daimer Trucks Asia"},
                new SelRegistroDivisionCodeModel() { Codigo ="HT", Nome = "Car / Truck / Van / Bus / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="KT", Nome = "Car / Van / Bus"},
                new SelRegistroDivisionCodeModel() { Codigo ="LT", Nome = "Daimler Truck  /Bus Latin America"},
                new SelRegistroDivisionCodeModel() { Codigo ="MT", Nome = "Car / Truck / Van"},
                new SelRegistroDivisionCodeModel() { Codigo ="NT", Nome = "Daimler Trucks North America"},
                new SelRegistroDivisionCodeModel() { Codigo ="QT", Nome = "Car / Van / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="RT", Nome = "Car / Van / Bus / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="TT", Nome = "Truck"},
                new SelRegistroDivisionCodeModel() { Codigo ="UT", Nome = "Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="WT", Nome = "Car / Truck / Van / Smart"},
                new SelRegistroDivisionCodeModel() { Codigo ="XT", Nome = "Truck / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="YT", Nome = "Car / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="ZT", Nome = "Van / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="0V", Nome = "All"},
                new SelRegistroDivisionCodeModel() { Codigo ="1V", Nome = "Car / Van"},
                new SelRegistroDivisionCodeModel() { Codigo ="2V", Nome = "Truck / Van"},
                new SelRegistroDivisionCodeModel() { Codigo ="6V", Nome = "Van / Bus"},
                new SelRegistroDivisionCodeModel() { Codigo ="8V", Nome = "Van / Smat"},
                new SelRegistroDivisionCodeModel() { Codigo ="EV", Nome = "Truck / Van / Bus / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="HV", Nome = "Car / Truck / Van / Bus / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="KV", Nome = "Car / Van / Bus"},
                new SelRegistroDivisionCodeModel() { Codigo ="MV", Nome = "Car / Truck / Van"},
                new SelRegistroDivisionCodeModel() { Codigo ="PV", Nome = "Car / Van / Smart"},
                new SelRegistroDivisionCodeModel() { Codigo ="QV", Nome = "Car / Van / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="RV", Nome = "Car / Van / Bus / Unimog"},
                new SelRegistroDivisionCodeModel() { Codigo ="VV", Nome = "Van"},
                new SelRegistroDivisionCodeModel() { Codigo ="WV", Nome = "Car / Truck / Van / Smart"},
                new SelRegistroDivisionCodeModel() { Codigo ="ZV", Nome = "Van / Unimog"}
            };
        }
    }
}
