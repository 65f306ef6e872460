/*
 * Workflow parameter scope: integer Familia, Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyParametrosWorkflowModel
    {
        public int Familia { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
