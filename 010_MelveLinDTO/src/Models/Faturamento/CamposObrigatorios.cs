/*
 * Pairs a field's name with its description for required-field lists.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class CamposObrigatorios
    {
        public string NomeCampo { get; set; }
        public string DescricaoCampo { get; set; }
    }
}
