/*
 * A display row of a tool movement: tool and description, mechanic, work order, date, transaction,
 * condition, packing-list flag, note and decimal quantities.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMovimentoFerramentaListaModel
    {
        /// <summary>
        /// Unlike OfiMovimentoFerramentaModel, codes here are strings, quantities are decimal and
        /// NroOs is non-nullable, so mapping between the two needs conversion.
        /// </summary>
        public string CondFerramenta { get; set; }
        public string DesFerramenta { get; set; }
        public DateTime DtaMovimento { get; set; }
        public int Empresa { get; set; }
        public string Ferramenta { get; set; }
        public string Mecanico { get; set; }
        public int NroOs { get; set; }
        public string Observacao { get; set; }
        public decimal QtdAlocadaAnt { get; set; }
        public decimal QtdDevolvida { get; set; }
        public decimal QtdRealAnt { get; set; }
        public decimal Quantidade { get; set; }
        public int Revenda { get; set; }
        public string RomaneioEmitido { get; set; }
        public string TipoTransacao { get; set; }
    }
}
