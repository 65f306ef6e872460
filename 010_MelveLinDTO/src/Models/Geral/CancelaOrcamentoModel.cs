/*
 * Holds four identifier values, Empresa, Revenda, Usuario and Contato, with no validation
 * attributes.
 */
namespace MelveLin.DTO.Models.Geral;

public class CancelaOrcamentoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }
    public long Contato { get; set; }
}
