/*
 * Carries keys, CodigoUsuario, FormaContato and Comentario, plus an optional DtaContatoAgendado
 * with its own ComentarioAgendamento; the date stays null when omitted, and nothing is validated.
 */
using System;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class RealizarConfirmacaoEntregaModel
    {
        public int CodigoUsuario { get; set; }
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long Contato { get; set; }
        
        public long Ficha { get; set; }
        
        public int FormaContato { get; set; }
        
        public string Comentario { get; set; }
        
        public DateTime? DtaContatoAgendado { get; set; }

        public string ComentarioAgendamento { get; set; }
    }
}
