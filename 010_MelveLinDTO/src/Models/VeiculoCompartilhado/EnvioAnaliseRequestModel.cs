/*
 * Two layered request shapes: EnvioAnaliseBaseModel holds the Empresa, Revenda, Proposta and
 * Negociacao keys, and EnvioAnaliseRequestModel adds Cliente, Usuario, Veiculo and a Valor.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class EnvioAnaliseBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
    }

    public class EnvioAnaliseRequestModel : EnvioAnaliseBaseModel
    {
        public int Cliente { get; set; }
        public int Usuario { get; set; }
        public string Veiculo { get; set; }
        /// <summary>
        /// Valor is a double, so amounts carry binary floating-point rounding.
        /// </summary>
        public double Valor { get; set; }
    }
}
