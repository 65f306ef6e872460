/*
 * Holds the inputs for an ICMS desonerado calculation. Empresa and Revenda are plain ints that
 * default to 0, while the client, the amounts and ComboBoxTributaVeiculo may stay null.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class CalculaValorIcmsDesoneradoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Cliente { get; set; }
        public string Veiculo { get; set; }
        public string TipoTransacao { get; set; }
        public decimal? ValorVeiculo { get; set; }
        public decimal? ValorOpcionais { get; set; }
        public decimal? ValorDesconto { get; set; }
        public int? ComboBoxTributaVeiculo { get; set; }
    }

}
