/*
 * Details of a selected vehicle, returned inside SelecionaVeiculoPropostaResult; most value fields
 * are nullable, so absent data stays null rather than taking a default.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class InfoVeiculoSelecionadoResult
    {
        public string Veiculo { get; set; }
        public string Cor { get; set; }
        public string Modelo { get; set; }
        public string Chassi { get; set; }
        /// <summary>
        /// NovoUsado and CkbRevisaoEntregaRealizada are single-character codes, and null means no
        /// value was set.
        /// </summary>
        public char? NovoUsado { get; set; }
        public int? CategoriaVeiculo { get; set; }
        public int? TipoVenda { get; set; }
        public char? CkbRevisaoEntregaRealizada { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        public string Placa { get; set; }
        public string Pacote { get; set; }
        public string CodigoFipe { get; set; }
        public long? Renavam { get; set; }
        public int? Portas { get; set; }
        public string Combustivel { get; set; }
        public DateTime? DtaProducao { get; set; }
        /// <summary>
        /// ValorOpcionais is a non-nullable double that defaults to 0, so an unset value cannot be
        /// told apart from zero.
        /// </summary>
        public double ValorOpcionais { get; set; }
    }
}
