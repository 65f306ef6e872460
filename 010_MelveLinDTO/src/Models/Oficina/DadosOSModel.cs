/*
 * Header data for one work order: its number and contact, customer and vehicle details, delivery
 * schedule, seller, prisma, and the start and end of its CQ stage.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DadosOSModel
    {
        public int NroOs { get; set; }
        public long Contato { get; set; }
        public DateTime DtaEmissao { get; set; }
        public string NomeCliente { get; set; }
        public string Placa { get; set; }
        public string Modelo { get; set; }
        /// <summary>
        /// Ano is a string, not a number.
        /// </summary>
        public string Ano { get; set; }
        public string Chassi { get; set; }
        public DateTime? DataAgendaEntrega { get; set; }
        public int Kilometragem { get; set; }
        public string NomeVendedor { get; set; }
        public string Prisma { get; set; }
        public string CorPrisma { get; set; }
        public char VeiculoRR { get; set; }
        /// <summary>
        /// The nullable CQ timestamps let an order be shown before its CQ stage has started or
        /// ended.
        /// </summary>
        public DateTime? DtaInicioCQ { get; set; }
        public DateTime? DtaFinalCQ { get; set; }
        public string UsuarioInicioCQ { get; set; }
    }
}
