/*
 * Holds two nullable one-character flags for printing vehicle invoices on service orders.
 */
namespace MelveLin.DTO.Models.Oficina
    {
    public class ValorNFVeiculosOSModel
        {

        public char? ImpNfVeiculosOs { get; set; }

        public char? ImpNfVeiculosOsPj { get; set; }
        }
    }
