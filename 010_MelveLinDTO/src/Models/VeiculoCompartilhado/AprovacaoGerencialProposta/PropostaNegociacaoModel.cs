/*
 * Flat data shape for a proposal's negotiation: text flags, financing fields and monetary values.
 * Amounts are double, so they are binary floating point and can carry rounding error. Most are
 * nullable, so null tells an absent value apart from zero.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class PropostaNegociacaoModel
    {
        public string Veiculo { get; set; }
        
        public string Status { get; set; }
        
        public string AceiteCliente { get; set; }
        
        public string Alienacao { get; set; }
        
        public string Observacao { get; set; }
        
        public int? Financeira { get; set; }
        
        public double? ValFinanciado { get; set; }
        
        public string AprFinanciamento { get; set; }
        
        public string Formula { get; set; }
        
        /// <summary>
        /// ValVeiculo is the only non-nullable amount here, so a missing value reads as 0 rather
        /// than null.
        /// </summary>
        public double ValVeiculo { get; set; }
        
        public double? ValDesconto { get; set; }
        
        public double? ValFrete { get; set; }
        
        public double? ValSeguro { get; set; }
        
        public string NovoUsado { get; set; }
        
        public double? ValVenda { get; set; }
        
        public double? ValOpcional { get; set; }
        
        public double? ValOpcionalVd { get; set; }
        
        public string Chassi { get; set; }
    }
}
