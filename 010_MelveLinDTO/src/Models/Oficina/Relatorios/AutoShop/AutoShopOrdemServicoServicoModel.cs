/*
 * One service line read through IServico. Compared with AutoShopOrcamentoServicoModel, it adds
 * ValDescontoFranquia.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrdemServicoServicoModel : IServico
    {
        public int Item { get; set; }

        public string? CodServico { get; set; }

        public string? DesServico { get; set; }

        public double Tempo { get; set; }

        public double ValUnitario { get; set; }

        public double ValTotal { get; set; }

        /// <summary>
        /// Both discounts are plain doubles, so each reads as 0 when unset.
        /// </summary>
        public double ValDesconto { get; set; }

        public double ValDescontoFranquia { get; set; }

        public char Aprovado { get; set; }
    }
}
