/*
 * Models a service-rate parts sheet. Each row holds a product with its demand quantity and
 * percentage, their running accumulated values and a status, and a copy constructor can clone it.
 * The filter class carries the rate, empresa, revenda and week period, and it can be built only
 * with all four.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyPlanilhaPecasEstoqueTaxaServicoModel
    {
        public int sequencia { get; set; }

        public decimal percentual { get; set; }

        public string produto { get; set; }

        public string descrProdut { get; set; }

        public string icc { get; set; }

        public decimal quantidadeDemanda { get; set; }

        public decimal quantidadeDemandaAcumulada { get; set; }

        public decimal percentualDemanda { get; set; }

        public decimal percentualDemandaAcumulada { get; set; }

        public string status { get; set; }

        public ToyPlanilhaPecasEstoqueTaxaServicoModel()
        {
        }

        /// <summary>
        /// Copies all ten properties by value. Decimals and strings can't change in place, so later
        /// edits to either row don't reach the other. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public ToyPlanilhaPecasEstoqueTaxaServicoModel(ToyPlanilhaPecasEstoqueTaxaServicoModel pecasEstoqueTaxaServicoItem)
        {
            this.sequencia = pecasEstoqueTaxaServicoItem.sequencia;
            this.percentual = pecasEstoqueTaxaServicoItem.percentual;
            this.produto = pecasEstoqueTaxaServicoItem.produto;
            this.descrProdut = pecasEstoqueTaxaServicoItem.descrProdut;
            this.icc = pecasEstoqueTaxaServicoItem.icc;
            this.quantidadeDemanda = pecasEstoqueTaxaServicoItem.quantidadeDemanda;
            this.quantidadeDemandaAcumulada = pecasEstoqueTaxaServicoItem.quantidadeDemandaAcumulada;
            this.percentualDemanda = pecasEstoqueTaxaServicoItem.percentualDemanda;
            this.percentualDemandaAcumulada = pecasEstoqueTaxaServicoItem.percentualDemandaAcumulada;
            this.status = pecasEstoqueTaxaServicoItem.status;
        }
    }
    public class ToyPlanilhaPecasEstoqueTaxaServicoFiltros
    {
        /// <summary>
        /// This is a double, unlike the decimal percentages in the rows. [Required] on it is always
        /// met, so an unset rate is simply 0.
        /// </summary>
        [Required]
        public double taxa { get; set; }

        [Required]
        public int empresa { get; set; }

        [Required]
        public int revenda { get; set; }

        [Required]
        public PeriodoSemanas periodoSemanas { get; set; }

        public ToyPlanilhaPecasEstoqueTaxaServicoFiltros(double taxa, int empresa, int revenda, PeriodoSemanas periodoSemanas)
        {
            this.taxa = taxa;
            this.empresa = empresa;
            this.revenda = revenda;
            this.periodoSemanas = periodoSemanas;
        }
    }
}
