/*
 * Holds eleven strings for a report header. Six of them are month names in separate properties,
 * NomeMes01 to NomeMes06, not a collection, so a seventh month would need a new property.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioEmiteOrdemCompraDadosIniciaisModel
    {
        public string NomeRazaoSocial { get; set; }
        public string NomeEmpresa { get; set; }
        public string NomeUsuario { get; set; }
        public string TituloRelatorio { get; set; }
        public string DescricaoRelatorio { get; set; }
        public string NomeMes01 { get; set; }
        public string NomeMes02 { get; set; }
        public string NomeMes03 { get; set; }
        public string NomeMes04 { get; set; }
        public string NomeMes05 { get; set; }
        public string NomeMes06 { get; set; }
    }
}
