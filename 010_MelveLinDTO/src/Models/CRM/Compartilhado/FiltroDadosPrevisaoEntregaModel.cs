/*
 * Carries keys and dates for one request with no validation. DataEntrega is the only non-nullable
 * date, so an omitted value binds as DateTime.MinValue, while the other dates and the three
 * optional ints stay null.
 */
using System;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroDadosPrevisaoEntregaModel
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long Ficha { get; set; }
        
        public long Contato { get; set; }
        
        public DateTime DataEntrega { get; set; }
        
        public DateTime? DataCheckListEntrega { get; set; }
        
        public DateTime? DataConfirmacaoEntrega { get; set; }
        
        public int? MotivoAlteracaoEntrega { get; set; }
        
        public int? UsuarioLogado { get; set; }
        
        public int? UsuarioBox { get; set; }
    }
}
