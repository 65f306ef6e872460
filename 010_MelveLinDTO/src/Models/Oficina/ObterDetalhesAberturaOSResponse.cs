/*
 * Opening details of a work order: delivery, forecast and conclusion moments, chassis, mileage as
 * text, contract flag, emission moment, prism number and colour, and fuel level.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterDetalhesAberturaOSResponse
    {
        public DateTime? DtaEntrega { get; set; }
        public DateTime? DtaPrevista { get; set; }
        public DateTime? DataConclusao { get; set; }
        /// <summary>
        /// Dates and times sit in separate DateTime fields. Only the conclusion, delivery and
        /// forecast ones are nullable.
        /// </summary>
        public DateTime? HoraConclusao { get; set; }
        public string Chassi { get; set; }
        public string Kilometragem { get; set; }
        public bool ContratoManutencao { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime HoraEmissao { get; set; }
        public int NroPrisma { get; set; }
        public string CorPrisma { get; set; }
        public int? NivelCombustivel { get; set; }
    }
}
