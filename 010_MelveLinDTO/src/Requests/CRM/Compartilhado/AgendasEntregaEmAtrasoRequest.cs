/*
 * Carries the Empresa, Revenda and Usuario numbers as plain ints with no validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.CRM.Compartilhado
{
    public class AgendasEntregaEmAtrasoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
