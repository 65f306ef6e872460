/*
 * Holds the answer on whether a service may be deleted: optional validation and confirmation
 * messages, plus flags for automatic lost-sale registration and e-commerce.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PermissaoExcluirAtendimentoModel
{
    public string? MensagemValidacao { get; set; }
    public bool RegistrarVendaPerdidaAuto { get; set; }
    public string? MensagemConfirmacao { get; set; }
    public bool EhECommerce { get; set; }
}
