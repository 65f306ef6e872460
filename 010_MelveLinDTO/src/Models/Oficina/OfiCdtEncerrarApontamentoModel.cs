/*
 * Data to close an entry: sequence, start and end dates, and optional standard and real hours.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCdtEncerrarApontamentoModel
    {
        public DateTime DataEncerramento { get; set; }
        public DateTime DataInicio { get; set; }
        public double? HoraPadrao { get; set; }
        public double? HoraReal { get; set; }
        public int Sequencia { get; set; }
    }
}
