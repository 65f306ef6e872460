/*
 * Holds report totals in two mirrored sections, one with suffix N and one with suffix U. Each
 * section has a Total group and a TotalG group of decimal amounts with an int TotalQtdParcelas
 * count, plus TotalN/TotalGN/MediaN or their U forms. ParametroTotalizadores pairs one such totals
 * object with a list of rows of the same type.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ResumoVeiVendidosFIRelTotalModel
    {
        // Novo
        public decimal TotalLiquidoN { get; set; }
        public decimal TotalRetornoN { get; set; }
        public decimal TotalComissaoN { get; set; }
        public decimal TotalIrrfN { get; set; }
        public decimal TotalVlFinanciadoN { get; set; }
        /// <summary>
        /// Unlike the decimal fields around it, this count is an int, so it holds whole numbers
        /// only.
        /// </summary>
        public int TotalQtdParcelasN { get; set; }

        public decimal TotalGLiquidoN { get; set; }
        public decimal TotalGRetornoN { get; set; }
        public decimal TotalGComissaoN { get; set; }
        public decimal TotalGIrrfN { get; set; }
        public decimal TotalGVlFinanciadoN { get; set; }
        public int TotalGQtdParcelasN { get; set; }

        public decimal TotalN { get; set; }

        public decimal TotalGN { get; set; }
        public decimal MediaN { get; set; }

        // Usado
        public decimal TotalLiquidoU { get; set; }
        public decimal TotalRetornoU { get; set; }
        public decimal TotalComissaoU { get; set; }
        public decimal TotalIrrfU { get; set; }
        public decimal TotalVlFinanciadoU { get; set; }
        public int TotalQtdParcelasU { get; set; }

        public decimal TotalGLiquidoU { get; set; }
        public decimal TotalGRetornoU { get; set; }
        public decimal TotalGComissaoU { get; set; }
        public decimal TotalGIrrfU { get; set; }
        public decimal TotalGVlFinanciadoU { get; set; }
        public int TotalGQtdParcelasU { get; set; }

        public decimal TotalU { get; set; }

        public decimal TotalGU { get; set; }
        public decimal MediaU { get; set; }

        // Descrição
        public string Descricao { get; set; }
    }

    public class ParametroTotalizadores
    {
        /// <summary>
        /// Uses the same type as the list rows, so one model serves both for the summary line and
        /// for each entry.
        /// </summary>
        public ResumoVeiVendidosFIRelTotalModel Totalizadores { get; set; }

        public List<ResumoVeiVendidosFIRelTotalModel> ListaResumo { get; set; }
    }
}
