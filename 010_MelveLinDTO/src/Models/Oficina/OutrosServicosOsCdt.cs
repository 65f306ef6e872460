/*
 * Holds one service line with an optional NroLancamento and DtaAgendamento. Ativo is a char, so it
 * reads '\0' until set, and Quantidade is a double.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OutrosServicosOsCdt
    {
        public int? NroLancamento { get; set; }
        public string MaoDeObra { get; set; }
        public char Ativo { get; set; }
        public string Modelo { get; set; }
        public string Descricao { get; set; }
        public string TipoServico { get; set; }
        public double Quantidade { get; set; }
        public DateTime? DtaAgendamento { get; set; }
    }
}
