/*
 * Bundles a RetornaDdxVW, a RetornaDdxVWLP and a caption string.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornoDadosDdxVW
    {
        public RetornaDdxVW DadosNegociacao { get; set; }
        public RetornaDdxVWLP DadosBeltaroPay { get; set; }
        public string Caption { get; set; }
    }
}
