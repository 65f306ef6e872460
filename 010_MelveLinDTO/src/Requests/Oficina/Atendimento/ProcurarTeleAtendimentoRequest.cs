/*
 * Identifies one contact by Empresa, Revenda and a long Contato, with no validation attributes on
 * any property.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class ProcurarTeleAtendimentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
