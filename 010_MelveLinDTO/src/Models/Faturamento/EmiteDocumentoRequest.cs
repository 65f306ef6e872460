/*
 * Extends the consent record FatClienteLgpdModel with separate EmpresaLogin and RevendaLogin
 * values.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class EmiteDocumentoRequest : FatClienteLgpdModel
{
    public int EmpresaLogin { get; set; }
    public int RevendaLogin { get; set; }
}
