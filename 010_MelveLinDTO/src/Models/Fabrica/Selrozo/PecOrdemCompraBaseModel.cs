/*
 * Purchase order key of Empresa, Revenda and OrdemCompra, built either empty for object
 * initializers or with all three values at once.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class PecOrdemCompraBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int OrdemCompra { get; set; }

        public PecOrdemCompraBaseModel()
        {
        }

        public PecOrdemCompraBaseModel(int empresa, int revenda, int ordemCompra)
        {
            Empresa = empresa;
            Revenda = revenda;
            OrdemCompra = ordemCompra;
        }
    }
}
