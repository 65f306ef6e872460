/*
 * Holds one result row with vehicle, contact and seller text. DtaContato and CodFrota are
 * non-nullable, so unset values read as DateTime.MinValue and 0.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ProcurarAberturaOSResponse
    {
        public string Chassi { get; set; }
        public int CodFrota { get; set; }
        public string Contato { get; set; }
        public DateTime DtaContato { get; set; }
        public string Nome { get; set; }
        public string NomeVendedor { get; set; }
        public string Placa { get; set; }
    }
}
