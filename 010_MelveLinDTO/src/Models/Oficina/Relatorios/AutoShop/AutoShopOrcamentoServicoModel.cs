/*
 * One service line read through IServico, with Tempo and the money values as doubles and a
 * one-character Aprovado flag.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoServicoModel : IServico
    {
        public int Item { get; set; }

        public string? CodServico { get; set; }

        public string? DesServico { get; set; }

        public double Tempo { get; set; }

        public double ValUnitario { get; set; }

        public double ValTotal { get; set; }

        /// <summary>
        /// ValDesconto is a plain double, so a missing discount reads as 0.
        /// </summary>
        public double ValDesconto { get; set; }

        public char Aprovado { get; set; }
    }
}
