/*
 * Describes one Ferramenta movement row. Unlike the requisição model, Quantidade is a decimal and
 * DtaMovimento is a non-nullable DateTime, so values must be converted when mapping between the
 * two.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMovimentoFerramentaRequisitadaModel
    {
        public int? NroOs { get; set; }
        public string Ferramenta { get; set; }
        public string DesFerramenta { get; set; }
        public string Locacao { get; set; }
        public decimal Quantidade { get; set; }
        public string Observacao { get; set; }
        public DateTime DtaMovimento { get; set; }
    }
}
