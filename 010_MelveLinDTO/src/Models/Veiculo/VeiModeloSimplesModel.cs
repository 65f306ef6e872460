/*
 * Minimal model summary of company, code, description and Marca, and the base that
 * VeiModeloScaniaModel extends.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloSimplesModel
    {
        #region Propriedades
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string Descricao { get; set; }
        public string Marca { get; set; }
        #endregion //Propriedades
    }
}
