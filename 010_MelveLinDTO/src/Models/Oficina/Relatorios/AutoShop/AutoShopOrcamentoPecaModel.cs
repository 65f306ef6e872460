/*
 * One part line read through IPeca, with its money values as doubles and a one-character Aprovado
 * flag.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoPecaModel : IPeca
    {
        public int Item { get; set; }

        public string? CodPeca { get; set; }

        public string? DesPeca { get; set; }

        public double Quantidade { get; set; }

        public double ValUnitario { get; set; }

        public double ValTotal { get; set; }

        public string? UnidadeMedida { get; set; }

        /// <summary>
        /// ValDesconto is nullable here, so a missing discount is null rather than 0.
        /// </summary>
        public double? ValDesconto { get; set; }

        public char Aprovado { get; set; }
    }
}
