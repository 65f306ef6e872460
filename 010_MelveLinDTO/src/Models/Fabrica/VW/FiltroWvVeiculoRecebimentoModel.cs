/*
 * Vehicle receipt filter: nullable Situacao and arrival and transmission dates, Chassi text, and
 * required Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class FiltroWvVeiculoRecebimentoModel
    {
        public int? Situacao { get; set; }
        public DateTime? DataChegada { get; set; }
        public DateTime? DataTransmissao { get; set; }
        public string Chassi { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
