/*
 * Flattens a model with its family and brand: company, model code and description, numeric family
 * code, and family and brand descriptions.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloInfoFamiliaModel
    {
        #region Propriedades
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string Descricao { get; set; }
        public int Familia { get; set; }
        public string DescricaoFamilia { get; set; }
        public string DescricaoMarca { get; set; }
        #endregion
    }
}
