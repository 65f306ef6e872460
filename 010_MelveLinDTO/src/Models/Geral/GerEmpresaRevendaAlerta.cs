/*
 * Carries only the Empresa and Revenda pair, with no validation attributes.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerEmpresaRevendaAlerta
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
