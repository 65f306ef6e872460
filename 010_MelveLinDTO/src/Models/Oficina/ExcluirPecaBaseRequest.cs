/*
 * Uses the same keys as DevolverPecaRequest, in a different order, to identify the work-order
 * entry to delete and the acting user.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ExcluirPecaBaseRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Usuario { get; set; }
    }
}
