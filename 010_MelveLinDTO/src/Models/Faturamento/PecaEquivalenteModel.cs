/*
 * Describes one item row, given by the note identifiers, Ordem and ItemEstoque. It also describes
 * a second item under the RecebTransf and Rt names, and each item has its own public code and
 * description.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PecaEquivalenteModel
    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long NumeroNotaFiscal { get; set; }  
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public int ItemEstoque { get; set; }
        public int Ordem { get; set; }
        public string? ItemEstoquePub { get; set; }
        public string? DesItemEstoque { get; set; }

        /// <summary>
        /// ItemEstoqueRecebTransf is a non-nullable int, so an absent second item reads as 0 rather
        /// than null.
        /// </summary>
        public int ItemEstoqueRecebTransf { get; set; }
        public string? ItemEstoqueRecebTransfDesc { get; set; }
        public string? ItemEstoquePubRt { get; set; }
        public string? DesItemEstoqueRt { get; set; }

    }

}
