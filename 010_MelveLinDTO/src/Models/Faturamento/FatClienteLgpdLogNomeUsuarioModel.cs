/*
 * Adds to the log row an optional NomeUsuario that has no Column attribute.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class FatClienteLgpdLogNomeUsuarioModel : FatClienteLgpdLogModel
{
    public string? NomeUsuario { get; set; }
}
