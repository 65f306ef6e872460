/*
 * Carries keys, five dates and user fields with no validation. Unlike
 * FiltroDadosPrevisaoEntregaModel, every date here is non-nullable, so each omitted date binds as
 * DateTime.MinValue rather than null; UsuarioBox is the only nullable member.
 */
using System;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroDadosPropostaModel
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long Ficha { get; set; }
        
        public long Contato { get; set; }
        
        public int Proposta { get; set; }
        
        public DateTime DataEntrega { get; set; }
        
        public DateTime DataCheckListEntrega { get; set; }
        
        public DateTime DataConfirmacaoEntrega { get; set; }
        
        public DateTime DataPrevisaoEmplacamento { get; set; }
        
        public DateTime DataPrevisaoFaturamento { get; set; }
        
        public int? UsuarioBox { get; set; }

        public int FormaContato { get; set; }

        public int Usuario { get; set; }
        
        public int Cliente { get; set; }
    }
}
