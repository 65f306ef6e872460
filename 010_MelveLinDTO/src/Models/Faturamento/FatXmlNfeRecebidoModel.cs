/*
 * Holds the shared fields of a received NF-e record in a base class, with two subclasses that each
 * add XmlNota in a different form: one as an array of nullable bytes, the other as a plain byte
 * array. CNPJs are held as long integers.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatXmlNfeRecebidoBaseModel
    {
        public int Sequencia { get; set; }
        public string ChaveNfe { get; set; }
        public long CnpjEmissor { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public DateTime DtaEmissao { get; set; }
        public long CnpjDestinatario { get; set; }
        public decimal ValNota { get; set; }
        public char? Importado { get; set; }
        public char? ConhecimentoFrete { get; set; }
    }

    public class FatXmlNfeRecebidoModel : FatXmlNfeRecebidoBaseModel
    {
        public Byte?[] XmlNota { get; set; }
    }

    public class FatXmlNfeRecebidoBelrorixModel : FatXmlNfeRecebidoBaseModel
    {

        public Byte[] XmlNota { get; set; }
    }
}
