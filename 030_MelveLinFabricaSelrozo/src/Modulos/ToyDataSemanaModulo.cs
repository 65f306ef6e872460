using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Reads the Selrozo week calendar, TOY_DATA_SEMANA: one row per date with its week number.
    /// A week is a run of consecutive dates with the same SEMANA; its yyyyww value is the year of
    /// the date times 100 plus SEMANA (as TOY_DEMANDA_SEMANA.ANO_SEMANA).
    /// </summary>
    public class ToyDataSemanaModulo : BaseModulo
    {
        public ToyDataSemanaModulo() : this(null) { }

        public ToyDataSemanaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Week of one week range, built from the calendar rows.
        /// </summary>
        public class SemanaCalendario
        {
            public DateTime DataIni { get; set; }
            public DateTime DataFim { get; set; }
            public int Semana { get; set; }
        }

        /// <summary>
        /// Period of qtdSemanas weeks ending at the week of dataReferencia (today when null). With
        /// semanaAtual false the period ends at the last week already over on that date, so a
        /// reference in the middle of a week ends it at the week before. Empresa and revenda name
        /// the dealer asking; the calendar is one for all. A calendar without those weeks comes
        /// back with temErro and msgErro, not an exception.
        /// </summary>
        public PeriodoSemanas RetornaPeriodoSemanas(int empresa, int revenda, int qtdSemanas = 24, bool semanaAtual = false, DateTime? dataReferencia = null)
        {
            DateTime referencia = (dataReferencia ?? DateTime.Now).Date;
            var semanas = AgrupaSemanas(BuscaDatas(referencia.AddDays(-7 * (qtdSemanas + 2)), referencia.AddDays(7)));

            return MontaPeriodo(semanas, referencia, qtdSemanas, semanaAtual);
        }

        /// <summary>
        /// Week number (SEMANA, without the year) of a date.
        /// </summary>
        public int RetornaSemanaPorData(DateTime data)
        {
            var datas = BuscaDatas(data.Date, data.Date);
            if (datas.Count == 0)
            {
                throw new BeltaroException($"Data {data:dd/MM/yyyy} não cadastrada no calendário de semanas (TOY_DATA_SEMANA).", 412);
            }
            return datas[0].semana;
        }

        /// <summary>
        /// First and last dates of the week given as yyyyww.
        /// </summary>
        public void RetornaDtIniFimDaSemana(int anoSemana, out DateTime dataIni, out DateTime dataFim)
        {
            int ano = anoSemana / 100;
            int semana = anoSemana % 100;
            var semanas = AgrupaSemanas(BuscaDatas(new DateTime(ano, 1, 1).AddDays(-7), new DateTime(ano, 12, 31).AddDays(7)));
            var encontrada = semanas.FirstOrDefault(s => s.Semana == semana && (s.DataIni.Year == ano || s.DataFim.Year == ano));
            if (encontrada == null)
            {
                throw new BeltaroException($"Semana {anoSemana} não cadastrada no calendário de semanas (TOY_DATA_SEMANA).", 412);
            }
            dataIni = encontrada.DataIni;
            dataFim = encontrada.DataFim;
        }

        /// <summary>
        /// First and last dates of the qtdSemanas weeks that end with the week of dataReferencia.
        /// </summary>
        public void RetornaDtIniFimSemanas(int qtdSemanas, DateTime dataReferencia, out DateTime dataIni, out DateTime dataFim)
        {
            DateTime referencia = dataReferencia.Date;
            var semanas = AgrupaSemanas(BuscaDatas(referencia.AddDays(-7 * (qtdSemanas + 2)), referencia.AddDays(7)));
            var periodo = MontaPeriodo(semanas, referencia, qtdSemanas, true);
            if (periodo.temErro)
            {
                throw new BeltaroException(periodo.msgErro, 412);
            }
            dataIni = periodo.dataIni;
            dataFim = periodo.dataFim;
        }

        private List<ToyDataSemanaModel> BuscaDatas(DateTime dataIni, DateTime dataFim)
        {
            string sql = @"select DATA as data,
                                  SEMANA as semana
                             from TOY_DATA_SEMANA
                            where DATA >= :dataIni
                              and DATA <= :dataFim
                            order by DATA";

            return DbContext.ObterLista<ToyDataSemanaModel>(sql, new { dataIni = dataIni.Date, dataFim = dataFim.Date.AddDays(1).AddTicks(-1) });
        }

        /// <summary>
        /// Joins the calendar rows, in date order, into weeks: a new week starts where SEMANA
        /// changes or a date is missing.
        /// </summary>
        public static List<SemanaCalendario> AgrupaSemanas(IEnumerable<ToyDataSemanaModel> datas)
        {
            var semanas = new List<SemanaCalendario>();
            SemanaCalendario atual = null;
            foreach (var linha in datas.OrderBy(d => d.data))
            {
                DateTime dia = linha.data.Date;
                if (atual == null || atual.Semana != linha.semana || dia != atual.DataFim.AddDays(1))
                {
                    atual = new SemanaCalendario { DataIni = dia, DataFim = dia, Semana = linha.semana };
                    semanas.Add(atual);
                }
                else
                {
                    atual.DataFim = dia;
                }
            }
            return semanas;
        }

        /// <summary>
        /// Period of qtdSemanas weeks ending at the week of referencia (or, with semanaAtual false
        /// and referencia before that week's last day, at the week before). semanaIni12 and
        /// semanaFim12 bound the last 12 weeks of the period.
        /// </summary>
        public static PeriodoSemanas MontaPeriodo(List<SemanaCalendario> semanas, DateTime referencia, int qtdSemanas, bool semanaAtual)
        {
            var periodo = new PeriodoSemanas { msgErro = "" };
            int fim = semanas.FindIndex(s => s.DataIni <= referencia.Date && s.DataFim >= referencia.Date);
            if (fim >= 0 && !semanaAtual && semanas[fim].DataFim > referencia.Date)
            {
                fim--;
            }
            int ini = fim - qtdSemanas + 1;
            if (fim < 0 || ini < 0 || qtdSemanas <= 0)
            {
                periodo.temErro = true;
                periodo.msgErro = $"Calendário de semanas (TOY_DATA_SEMANA) sem as {qtdSemanas} semanas anteriores a {referencia:dd/MM/yyyy}.";
                return periodo;
            }

            int ini12 = Math.Max(ini, fim - 11);
            periodo.dataIni = semanas[ini].DataIni;
            periodo.dataFim = semanas[fim].DataFim;
            periodo.semanaIni = AnoSemana(semanas[ini].DataIni, semanas[ini].Semana);
            periodo.semanaFim = AnoSemana(semanas[fim].DataFim, semanas[fim].Semana);
            periodo.semanaIni12 = AnoSemana(semanas[ini12].DataIni, semanas[ini12].Semana);
            periodo.semanaFim12 = periodo.semanaFim;
            return periodo;
        }

        private static int AnoSemana(DateTime data, int semana)
        {
            return (data.Year * 100) + semana;
        }
    }
}
