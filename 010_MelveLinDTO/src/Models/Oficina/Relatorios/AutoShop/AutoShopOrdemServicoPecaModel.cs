/*
 * One part line read through IPeca. Compared with AutoShopOrcamentoPecaModel, it adds Localizacao
 * and ValDescontoFranquia.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrdemServicoPecaModel : IPeca
    {
        public int Item { get; set; }

        public string? CodPeca { get; set; }

        public string? DesPeca { get; set; }

        public string? Localizacao { get; set; }

        public double Quantidade { get; set; }

        public double ValUnitario { get; set; }

        public double ValTotal { get; set; }

        public string? UnidadeMedida { get; set; }

        /// <summary>
        /// ValDesconto is a plain double here, so a missing discount reads as 0, whereas
        /// AutoShopOrcamentoPecaModel keeps it nullable.
        /// </summary>
        public double ValDesconto { get; set; }

        public double ValDescontoFranquia { get; set; }

        public char Aprovado { get; set; }
    }
}
