/*
 * An omitted Empresa or Revenda binds as 0 and passes Required, since an int is never null; the
 * three nullable filters stay null when left out.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class MontaChecklistVerificacaoProcessoRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public int? CodigoProcesso { get; set; }

        public int? Mes { get; set; }

        public int? Ano { get; set; }
    }
}
