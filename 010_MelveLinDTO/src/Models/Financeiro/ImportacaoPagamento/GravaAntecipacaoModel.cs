/*
 * Holds one advance entry. Identifiers such as ValEstabelecimento, ValNSU and ValResumoVenda are
 * strings, ValValor and ValDesconto are decimals, and IniDataEmissao, FimDataEmissao and IniNSU
 * are ints kept beside the DateTime fields.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class GravaAntecipacaoModel
    {
        public string ValEstabelecimento { get; set; }
        public string ValParcela { get; set; }
        public string ValNSU { get; set; }
        public string ValDocumento { get; set; }
        public decimal ValValor { get; set; }
        public int IniDataEmissao { get; set; }
        public int FimDataEmissao { get; set; }
        public DateTime ValDataEmissao { get; set; }
        public int IniNSU { get; set; }
        public decimal ValDesconto { get; set; }
        public DateTime ValData { get; set; }
        public string ValStatusResumoVenda { get; set; }
        public int Operacao { get; set; }
        public string ValResumoVenda { get; set; }
        public string ValStatus { get; set; }
    }

}
