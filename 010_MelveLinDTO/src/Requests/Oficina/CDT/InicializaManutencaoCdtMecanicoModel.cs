/*
 * Adds Usuario to Empresa and Revenda; base of OpcaoA, OpcaoF and several exclusion and validation
 * requests.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class InicializaManutencaoCdtMecanicoModel: BaseManutencaoCdtMecanicoModel
    {
        [Required]
        public int Usuario { get; set; }
    }
}
