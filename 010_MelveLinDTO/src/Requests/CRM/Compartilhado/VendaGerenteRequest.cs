/*
 * Holds the Empresa, Revenda and Usuario numbers for a request, with no validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.CRM.Compartilhado
{
    public class VendaGerenteRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }
    }
}
