/*
 * Optional target Empresa and Revenda for a shift lookup; both may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Geral.Models
{
    public class BuscaTurnoModel
    {
        public int? EmpresaDestino { get; set; }
        public int? RevendaDestino { get; set; }
    }
}
