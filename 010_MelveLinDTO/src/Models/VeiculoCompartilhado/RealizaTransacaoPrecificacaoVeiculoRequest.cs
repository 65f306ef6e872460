/*
 * Pricing transaction request that extends BuscaSelRegistro with the vehicle's Empresa, Revenda,
 * Veiculo, Chassi, Modelo and AnoModelo, plus two optional character flags, Edicao and NovoUsado.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RealizaTransacaoPrecificacaoVeiculoRequest : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Veiculo { get; set; }
        public char? Edicao { get; set; }
        public int AnoModelo { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public char? NovoUsado { get; set; }
    }
}
