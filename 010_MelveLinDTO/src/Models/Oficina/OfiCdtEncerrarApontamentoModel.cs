namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCdtEncerrarApontamentoModel
    {
        public DateTime DataEncerramento { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime HoraPadrao { get; set; }
        public DateTime HoraReal { get; set; }
        public int Sequencia { get; set; }
    }
}
