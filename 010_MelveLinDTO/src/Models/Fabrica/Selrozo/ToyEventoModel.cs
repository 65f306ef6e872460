/*
 * Holds event detail with non-nullable dates, QuantTransmissoes, XmlRecebido and XmlEnviado kept
 * as plain strings, and CodErro with DescErro.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyEventoModel
    {
        public char Status { get; set; }

        public DateTime DataGeracao { get; set; }

        public int QuantTransmissoes { get; set; }

        public DateTime DataPrimeiroEnvio { get; set; }

        public DateTime DataUltimoEnvio { get; set; }

        public string XmlRecebido { get; set; }

        public string XmlEnviado { get; set; }

        public string CodErro { get; set; }

        public string DescErro { get; set; }
    }
}
