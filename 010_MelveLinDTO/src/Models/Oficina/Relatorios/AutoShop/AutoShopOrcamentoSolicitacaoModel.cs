/*
 * Holds one request text, DesSolicitacao, which may be null.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoSolicitacaoModel
    {
        public string? DesSolicitacao { get; set; }
    }
}
