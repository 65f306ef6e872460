/*
 * Pairs a NomeCampo with a DescricaoCampo; both are plain strings.
 */
namespace MelveLin.DTO.Models.Telefonia
{
    public class CamposObrigatoriosModel
    {
        public string DescricaoCampo { get; set; }
        public string NomeCampo { get; set; }
    }
}
