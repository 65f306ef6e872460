/*
 * Consent row plus an optional RazaoSocial text without a Column mapping.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class FatClienteLgpdRazaoSocialModel : FatClienteLgpdModel
{
    public string? RazaoSocial { get; set; }
}
