/*
 * Holds the optional header strings of the RelatorioEmissaoDespacho report: company, user, title
 * and carrier names.
 */
#nullable enable
namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioEmissaoDespachoModel
    {
        public string? NomeRazaoSocial { get; set; }
        public string? NomeEmpresa { get; set; }
        public string? NomeUsuario { get; set; }
        public string? TituloRelatorio { get; set; }
        public string? NomeTransportadora { get; set; }
    }
}
