/*
 * Holds a note key with Ordem and stock item fields, a second key made of the ReferencialArmaz
 * fields, and the ValTotalNotaItem and QtdeItem values.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;

    public class LocalizaNotaOrigemArmazenagemModel
    {
        /// <summary>
        /// NumeroNotaFiscal and NotaFiscalReferencialArmaz are int here, so they top out at
        /// 2,147,483,647, below the 12 digits the long versions in other models allow.
        /// </summary>
        public int NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public string TipoTransacao { get; set; }

        public int Contador { get; set; }

        public int Ordem { get; set; }

        /// <summary>
        /// Quantidade and QtdeItem are int, so they cannot hold fractional quantities.
        /// </summary>
        public int Quantidade { get; set; }

        public int ItemEstoque { get; set; }

        public string DesItemEstoque { get; set; }

        public string ItemEstoquePub { get; set; }

        public int Prop { get; set; }

        public int RevendaReferencialArmaz { get; set; }

        public int NotaFiscalReferencialArmaz { get; set; }

        public string SerieReferencialArmaz { get; set; }

        public string TransacaoReferencialArmaz { get; set; }

        public int ContadorReferencialArmaz { get; set; }

        public decimal ValTotalNotaItem { get; set; }

        public int QtdeItem { get; set; }
    }
}
