/*
 * Carries Empresa and Revenda as plain integers that default to 0.
 */
namespace MelveLin.DTO.Requests.Ecommerce;

public class IntegracoesNomeRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
}
