/*
 * A result row per tipoOs for OS faturadas. It is close to the abertas row but has no qtdMaior
 * counts, and instead adds vlrLiquido, qtdPassagens and three ticket fields.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaTipoDeOsFaturadasModel 
    {
        public string tipoOs { get; set; }
        public double vlrAcumulado { get; set; }
        public double vlrDia { get; set; }
        public double vlrTotal { get; set; }
        public int qtdAcumulado { get; set; }
        public int qtdDia { get; set; }
        public int qtdTotal { get; set; }
        public double vlrFranquiaAcu { get; set; }
        public double vlrFranquiaDia { get; set; }
        public double ticketMedio { get; set; }
        public string _Ordemlinha { get; set; }
        public int categoria { get; set; }
        public double vlrLiquido { get; set; }
        /// <summary>
        /// ticketMedio, ticketMedios and ticketMediop are three separate doubles, and nothing in
        /// this type computes them.
        /// </summary>
        public double ticketMedios { get; set; }
        public double ticketMediop { get; set; }
        public int qtdPassagens { get; set; }
    }
}
