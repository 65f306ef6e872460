/*
 * Pairs a company code with a Marca string; neither carries validation attributes.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloDadosAdicionais
    {
        #region Propriedades
        public int Empresa { get; set; }
        public string Marca { get; set; }
        #endregion //Propriedades
    }
}
