/*
 * Bundles two option lists of CamposDropDownModel.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InicializaDropDownModel
    {
        /// <summary>
        /// Both lists start empty, and stay non-null unless a caller assigns null.
        /// </summary>
        public List<CamposDropDownModel> ListaTipoChavePix { get; set; } = new List<CamposDropDownModel>();
        public List<CamposDropDownModel> ListaTipoConta { get; set; } = new List<CamposDropDownModel>();
    }
}
