/*
 * Returns the work order number together with a boolean screen flag.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DevolverPecaResult
    {
        public bool AbrirTelaRequisicaoPecaOs { get; set; }
        public int NroOs { get; set; }
    }
}
