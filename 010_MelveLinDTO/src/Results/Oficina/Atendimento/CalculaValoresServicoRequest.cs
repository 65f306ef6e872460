/*
 * Tempo is a plain decimal, while the unit and total values may be null.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class CalculaValoresServicoRequest
    {
        public decimal Tempo { get; set; }
        public decimal? ValUnitario { get; set; }
        public decimal? ValTotal { get; set; }
    }
}
