/*
 * Seven [Key] properties, from Empresa to DataEmissao, form the key, followed by DataValidade, a
 * double ValPacote and five Alt-prefixed fields that mirror AnoModelo, VersaoVeiculo, TipoPintura,
 * TipoPreco and DataEmissao. No attribute validates any value, so unset dates stay
 * DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiPacoteAnoRequest
    {
        [Key]
        public int Empresa { get; set; }
        [Key]
        public string Pacote { get; set; }
        [Key]
        public int AnoModelo { get; set; }
        [Key]
        public string VersaoVeiculo { get; set; }
        [Key]
        public string TipoPintura { get; set; }
        [Key]
        public string TipoPreco { get; set; }
        [Key]
        public DateTime DataEmissao { get; set; }
        public DateTime DataValidade { get; set; }
        public double ValPacote { get; set; }
        public int AltAnoModelo { get; set; }
        public string AltVersaoVeiculo { get; set; }
        public string AltTipoPintura { get; set; }
        public string AltTipoPreco { get; set; }
        public DateTime AltDataEmissao { get; set; }
    }
}
