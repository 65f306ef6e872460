/*
 * Holds a condensed evaluation row and serves as the base of ConsultaAvaliacaoPlacaModel. Its
 * values are non-nullable ints, doubles, dates and a plain char, so unlike VeiAvaliacaoModel only
 * the strings here can be null.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiAvaliacaoSimplificadoModel
    {
        public int Avaliacao { get; set; }
        public string Placa { get; set; }
        public string Veiculo { get; set; }
        public string Combustivel { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public double ValAvaliacao { get; set; }
        public double ValBaseCliente { get; set; }
        public int Kilometragem { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public string Marca { get; set; }
        public DateTime DtaAvaliacao { get; set; }
        public DateTime DataValidade { get; set; }
        public string AvaliacaoSelrozo { get; set; }
        public string Tipo { get; set; }
        public string Avaliador { get; set; }
        /// <summary>
        /// AP defaults to '\0' when unset, and that value cannot be told apart from a missing one.
        /// </summary>
        public char AP { get; set; }
    }
}
