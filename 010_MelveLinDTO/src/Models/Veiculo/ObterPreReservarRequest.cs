/*
 * Filter with the EstadoVeiculo, Tipo, Modelo, Chassi, Placa and CodVeiculo strings plus int and
 * char values; the int and char fields cannot be null, so an unset one holds 0 or '\0' instead of
 * being absent.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterPreReservarRequest
    {
        public string EstadoVeiculo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Tipo { get; set; }
        public string Modelo { get; set; }
        public int Cliente { get; set; }
        public int Proposta { get; set; }
        public char Situacao { get; set; }
        public int Vendedor { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string CodVeiculo { get; set; }
    }
}
