/*
 * A result row per mecanico. Its horas and vlr doubles come in matching pairs for FatAcu, FatDia,
 * FatTot, Parada, Agendada and Emservico. It also has horasTrabalhada, vlrHoraFat, vlrPeca, an
 * integer qtdTotal and two ticket figures.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaMecanicoModel 
    {
        /// <summary>
        /// tipo is an int and _Ordemlinha is a string, the same pair of types found on the other
        /// Oficina rows such as OficinaTipoDeOsAbertasModel.
        /// </summary>
        public int tipo { get; set; }
        public string mecanico { get; set; }
        public double horasFatAcu { get; set; }
        public double horasFatDia { get; set; }
        public double horasFatTot { get; set; }
        public double horasTrabalhada { get; set; }
        public double horasParada { get; set; }
        public double horasAgendada { get; set; }
        public double horasEmservico { get; set; }
        public double vlrFatAcu { get; set; }
        public double vlrFatDia { get; set; }
        public double vlrFatTot { get; set; }
        public double vlrHoraFat { get; set; }
        public double vlrParada { get; set; }
        public double vlrAgendada { get; set; }
        public double vlrEmservico { get; set; }
        public string _Ordemlinha { get; set; }
        public double vlrPeca { get; set; }
        public double ticketMedio { get; set; }
        public int qtdTotal { get; set; }
        public double ticketMediop { get; set; }
    }
}
