/*
 * TaxaCartaoModel carries three values as strings, while ReturnTaxaCartaoModel holds a bool flag
 * and a decimal TaxaCartao.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class TaxaCartaoModel
    {
        public string Condicao { get; set; }
        public string UtilizarTaxaCartaoCusto { get; set; }
        public string TaxaAdministradora { get; set; }
    }

    public class ReturnTaxaCartaoModel
    {
        public bool UtilizaTaxaCartaoCusto { get; set; }
        public decimal TaxaCartao { get; set; }
    }
}
