/*
 * Four int codes, Empresa, Revenda, Usuario and Motivo, with no validation attributes.
 */
namespace MelveLin.DTO.Models.Oficina.GestaoPosVendas;
public class RegsitroContatoTelefonicoRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }
    public int Motivo { get; set; }
}
