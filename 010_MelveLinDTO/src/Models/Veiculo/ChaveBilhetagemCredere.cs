/*
 * Three-level inheritance chain, where each level passes every parent property on. A key of
 * Empresa, Revenda, Proposta, Contato and Cnpj comes first. An integration model adds vehicle,
 * financing and invoice data, and a query type adds nullable status chars and a string.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ChaveBilhetagemCredere
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Proposta { get; set; }
        public long Contato { get; set; }
        public string Cnpj { get; set; }

    }

    public class BilhetagemCredereIntegracaoModel : ChaveBilhetagemCredere
    {
        public string RazaoSocial { get; set; }
        public string IdCredere { get; set; }
        public string IdPropostaCredere { get; set; }
        public string Chassi { get; set; }
        /// <summary>
        /// Money values here are double rather than decimal; only ValFinanciado may be null.
        /// </summary>
        public double ValVeiculo { get; set; }
        public double? ValFinanciado { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime DataProposta { get; set; }
        public char SituacaoProposta { get; set; }
        public double TotNotaFiscal { get; set; }
        public string NfeChaveAcesso { get; set; }

    }
    public class BilhetagemCredereIntegracaoConsulta : BilhetagemCredereIntegracaoModel 
    {
        public char? StatusNotaFiscal { get; set; }
        public char? AprFinanciamento { get; set; }
        public string BarramentoIntegracao { get; set; }
    }
}
