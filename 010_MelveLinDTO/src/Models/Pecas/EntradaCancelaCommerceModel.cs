/*
 * Identifies one stock item within a contact by Empresa, Revenda and a long Contato.
 */
namespace MelveLin.DTO.Models.Pecas;

public class EntradaCancelaCommerceModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int ItemEstoque { get; set; }
}
