/*
 * Screen settings made of two grid-visibility flags and one permission flag. All three are plain
 * bools that default to false.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ResumoVeiVendidosFITelaParamResponseModel
    {
        public bool GrdRetornoLevel1Visible { get; set; }
        public bool GrdRetornoLevel2Visible { get; set; }
        public bool PermissaoFuncao284 { get; set; }
    }
}
