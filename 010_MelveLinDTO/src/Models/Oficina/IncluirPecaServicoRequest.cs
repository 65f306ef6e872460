/*
 * Request payload of plain identifiers and optional vehicle data. It carries no validation
 * attributes, so any value, including zero or a negative number, is accepted at this level. The
 * nullable members, such as Departamento, Kit and Empresakit, tell an absent value apart from
 * zero.
 */
namespace MelveLin.DTO.Models.Oficina;

public class IncluirPecaServicoRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }
    public int Cliente { get; set; }
    public long Contato { get; set; }
    public int? Departamento { get; set; }
    public int NroSolicitacao { get; set; }
    public long ContatoReparoPendente { get; set; }
    public int NroSolicitacaoPendente { get; set; }
    public int? TipoRevisaoServico { get; set; }
    public string? Placa { get; set; }
    public string? Chassi { get; set; }
    public int? Kit { get; set; }
    public int? Empresakit { get; set; }
}
