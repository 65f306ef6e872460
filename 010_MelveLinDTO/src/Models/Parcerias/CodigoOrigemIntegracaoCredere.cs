/*
 * Origin codes 1 to 6: values 1 to 3 come from MntNegociacao and 4 to 6 from MntProposta, each as
 * Principal, Vendas and VendasFAA in that order.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Parcerias;

public enum CodigoOrigemIntegracaoCredere
{
    [Description("Principal - MntNegociacao")]
    MntNegociacaoPrincipal = 1,

    [Description("Vendas - MntNegociacao")]
    MntNegociacaoVendas = 2,

    [Description("VendasFAA - MntNegociacao")]
    MntNegociacaoVendasFAA = 3,

    [Description("Principal - MntProposta")]
    MntPropostaPrincipal = 4,

    [Description("Vendas - MntProposta")]
    MntPropostaVendas = 5,

    [Description("VendasFAA - MntProposta")]
    MntPropostaVendasFAA = 6
}
