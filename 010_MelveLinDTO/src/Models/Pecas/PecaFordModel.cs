/*
 * Groups a Dsh supplier record with a classified-ad record for one part.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecaFordModel
    {
        public PecaFornecedorDshModel FornecedorDsh { get; set; }        

        public PecaClassificadosModel ClassificadosPecas { get; set; }
    }
}
