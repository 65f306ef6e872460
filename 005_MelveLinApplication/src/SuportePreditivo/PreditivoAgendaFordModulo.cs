/*
 * For each dealer from the predictive module whose brand is "FORD", counts its service
 * appointments in each month from September to December 2024 with one grouped query. It then posts
 * the result to "v1/agendamentoFord/create". IniciaAgendaFord runs the loop,
 * ProcessaAgendamentoFordAsync handles one dealer, GetAgendamentoFordAsync builds and runs the
 * query, and ObterIntervaloMes supplies the month bounds. The injected _preditivoModulo both lists
 * the dealers and does the post, while the query runs through the DbContext inherited from
 * BaseModulo.
 */
using System;
using MelveLin.DTO.Interfaces.SuportePreditivo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Threading.Tasks;
using MelveLin.DTO.Models.SuportePreditivo;

namespace MelveLin.Application.SuportePreditivo
{
    public class PreditivoAgendaFordModulo : BaseModulo, IPreditivoAgendaFordModulo
    {
        private readonly IPreditivoModulo _preditivoModulo;
        
        /// <summary>
        /// The database context goes to BaseModulo, which exposes the DbContext used by the
        /// appointment query.
        /// </summary>
        public PreditivoAgendaFordModulo(IPreditivoModulo preditivoModulo, IMelveLinDbContext dbContext) : base(dbContext)
        {
            _preditivoModulo = preditivoModulo;
        }

        public async Task IniciaAgendaFord()
        {
            // The whole dealer list is awaited first and filtered afterwards in memory.
            var revendas = await _preditivoModulo.ObterRevendasAsync();
            foreach (var revenda in revendas)
            {
                // The string comparison is ordinal and case-sensitive, so a brand stored as "Ford"
                // or "ford" is skipped.
                if (revenda.Marca == "FORD")
                {
                    // Each dealer is awaited before the next, so dealers run one at a time. An
                    // exception here leaves the rest of the list unprocessed.
                    await ProcessaAgendamentoFordAsync(revenda);
                }
            }
        }

        private async Task ProcessaAgendamentoFordAsync(DTO.Models.Geral.CodEmpresaRevendaModel empresaRevenda)
        {
            var agendamentoFord = await GetAgendamentoFordAsync(empresaRevenda.Empresa, empresaRevenda.Revenda);
            // A null result, for example when no row matches, means nothing is posted for this
            // dealer.
            if (agendamentoFord != null)
            {
                await _preditivoModulo.PostAsync(agendamentoFord, "v1/agendamentoFord/create");
            }
        }

        /// <summary>
        /// Only appointments with AGENDA_FORD_ENVIADA = 'S' and SITUACAO = 9 are read. Each SUM
        /// adds one for every row whose date falls in that month's bounds. Rows dated outside all
        /// four months still pass the filters but add zero to every count. The inner joins drop
        /// appointments that have no matching contact, dealer or FOR_PARAMETRO row.
        /// </summary>
        private async Task<AgendamentoFordModel> GetAgendamentoFordAsync(
            int empresa, 
            int revenda)
        {
            (DateTime inicioAgendaSetembro, DateTime fimAgendaSetembro) = ObterIntervaloMes(2024, 9);
            (DateTime inicioAgendaOutubro, DateTime fimAgendaOutubro) = ObterIntervaloMes(2024, 10);
            (DateTime inicioAgendaNovembro, DateTime fimAgendaNovembro) = ObterIntervaloMes(2024, 11);
            (DateTime inicioAgendaDezembro, DateTime fimAgendaDezembro) = ObterIntervaloMes(2024, 12);

            // BETWEEN includes both ends, so an end bound at the month's last second still counts
            // appointments made on the final day.
            const string sqlObterDadosAgendamentoFord = @"select GR.CNPJ Cnpj,
                                   FP.NUMERO_DN NumeroDn,
                                   sum(case 
                                           when OA.DTA_AGENDAMENTO between :iniSet and :fimSet
                                           then 1 else 0 
                                       end) QtdAgendamentosSet,
                                   sum(case 
                                           when OA.DTA_AGENDAMENTO between :iniOut and :fimOut
                                           then 1 else 0 
                                       end) QtdAgendamentosOut,
                                   sum(case 
                                           when OA.DTA_AGENDAMENTO between :iniNov and :fimNov
                                           then 1 else 0 
                                       end) QtdAgendamentosNov,
                                   sum(case 
                                           when OA.DTA_AGENDAMENTO between :iniDez and :fimDez
                                           then 1 else 0 
                                       end) QtdAgendamentosDez
                              from OFI_ATENDIMENTO OA
                             inner join CAC_CONTATO CC
                                     on (CC.EMPRESA = OA.EMPRESA 
                                    and CC.REVENDA = OA.REVENDA 
                                    and CC.CONTATO = OA.CONTATO)
                             inner join GER_REVENDA GR
                                     on (GR.EMPRESA = OA.EMPRESA 
                                    and GR.REVENDA = OA.REVENDA)
                             inner join FOR_PARAMETRO FP
                                     on (FP.EMPRESA = GR.EMPRESA 
                                    and FP.REVENDA = GR.REVENDA)
                             where OA.EMPRESA = :empresa
                               and OA.REVENDA = :revenda
                               and OA.AGENDA_FORD_ENVIADA = 'S'
                               and OA.SITUACAO = 9
                               group by GR.CNPJ, FP.NUMERO_DN";

            // Each :name placeholder in the SQL takes the value of the same-named property of this
            // anonymous object.
            return await DbContext.ObterAsync<AgendamentoFordModel>(sqlObterDadosAgendamentoFord, new
            {
                Empresa = empresa, 
                Revenda = revenda,
                iniSet = inicioAgendaSetembro,
                fimSet = fimAgendaSetembro,
                iniOut = inicioAgendaOutubro,
                fimOut = fimAgendaOutubro,
                iniNov = inicioAgendaNovembro,
                fimNov = fimAgendaNovembro,
                iniDez = inicioAgendaDezembro,
                fimDez = fimAgendaDezembro
            });
        }

        /// <summary>
        /// Returns (start, end) with DateTimeKind.Utc. For example, (2024, 10) gives 2024-10-01
        /// 00:00:00 to 2024-10-31 23:59:59.
        /// </summary>
        private (DateTime, DateTime) ObterIntervaloMes(int ano, int mes)
        {
            DateTime inicio = new DateTime(ano, mes, 1, 0, 0, 0, DateTimeKind.Utc);
            // The end is the last second of the month's last day (23:59:59, as a DATE column holds
            // whole seconds). For month 9 that gives day 1 to day 30. For month 12, AddMonths moves
            // to January 1 of the next year and AddSeconds(-1) brings it back to December 31.
            DateTime fim = inicio.AddMonths(1).AddSeconds(-1);
            return (inicio, fim);
        }
        
    }
}
