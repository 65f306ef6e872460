/*
 * Pairs a Cnpj string with a product list; ListaDeProdutos stays null until assigned.
 */
using MelveLin.DTO.Model;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Ecommerce;

public class AtualizaIntegracaoEcommerceRequest
{
    public string Cnpj { get; set; }
    public IList<AtualizaIntegracaoEcommerceModel> ListaDeProdutos { get; set; }
}
