/*
 * Returns the discount type, the devolution flag and operation, the returned goods total, log text
 * and colour, and an int that selects a dialog.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ImportarItensNotaTransferenciaResult
    {

        public int TipoDesconto { get; set; }

        public bool NotaDevolvida { get; set; }

        public int? FatOperacaoOri { get; set; }

        public decimal TotMercadoriaDevol { get; set; }

        public string LogNfComplementarText { get; set; }

        public string LogNfComplementarColor { get; set; }

        /// <summary>
        /// A plain int, so the value 0 is what is sent when nothing sets it.
        /// </summary>
        public int AbrirModal { get; set; }
    }
}
