/*
 * Describes one table field and whether it is required, that flag kept as a string.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCamposObrigatoriosModel
    {
        public string NomeCampo { get; set; }
        public string Tabela { get; set; }
        public string DescricaoCampo { get; set; }
        public string Obrigatorio { get; set; }
    }
}
