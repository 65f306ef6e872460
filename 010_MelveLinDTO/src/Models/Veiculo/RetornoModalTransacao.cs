/*
 * A plain property bag that CalculaValorICMST extends, so every field here also travels with that
 * calculation request. Nothing is validated, and Tributacao is the only nullable value type.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoModalTransacao
    {
        public string Codigo { get; set; }
        public string Transacao { get; set; }
        public string Uf { get; set; }
        public string Situacao { get; set; }
        public char Tipo { get; set; }
        public char Subtipo { get; set; }
        public int Categoria { get; set; }
        public int CFO { get; set; }
        public double? Tributacao { get; set; }
        public string Referencia { get; set; }

    }
}
