/*
 * Every date, BoxUsuario and Proposta are nullable, so an unset value stays null rather than
 * becoming DateTime.MinValue or 0. BoxUsuarioNome is separate text beside BoxUsuario and nothing
 * here keeps the two in step.
 */
using System;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class DadosPropostaEntrega
    {
        public DateTime? DataEntrega { get; set; }
        
        public DateTime? DataEntregaRealizada { get; set; }
        
        public DateTime? DataCheckListEntrega { get; set; }
        
        public DateTime? DataConfirmacaoEntrega { get; set; }
        
        public DateTime? DataConfirmacaoEntregaRealizada { get; set; }
        
        public DateTime? DataPrevisaoEmplacamento { get; set; }
        
        public DateTime? DataEmplacamentoRealizado { get; set; }
        
        public DateTime? DataPrevisaoFaturamento { get; set; }
        
        public int? BoxUsuario { get; set; }
        
        public string BoxUsuarioNome { get; set; }
        
        public int? Proposta { get; set; }
    }
}
