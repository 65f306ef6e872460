/*
 * Search criteria for vehicles. Only Empresa is [Required], and every other criterion is a
 * nullable type or a string that may be left null, including the two years, TipoVeiculo as a char?
 * and the DataInicial/DataFinal range.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ProcuraVeiculoRequest
    {
        [Required]
        public int Empresa { get; set; }
        public string Codigo { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Modelo { get; set; }
        public string Cor { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        public char? TipoVeiculo { get; set; }
        public string Combustivel { get; set; }
        public string PlacaAnterior { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        public string SituacaoVeiculo { get; set; }
        public string Identificacao { get; set; }
    }
}
