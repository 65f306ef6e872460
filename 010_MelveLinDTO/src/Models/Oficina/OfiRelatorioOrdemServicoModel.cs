/*
 * Header texts for a service-order report: company name, legal name, title and user name, all
 * optional.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiRelatorioOrdemServicoModel
{
    public string? NomeEmpresa { get; set; }
    public string? RazaoSocial { get; set; }
    public string? Titulo { get; set; }
    public string? NomeUsuario { get; set; }
}
