/*
 * A tool movement record with int quantities, where the work order and the returned, prior real
 * and allocated amounts are nullable. The transaction, condition and packing-list codes are single
 * chars.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMovimentoFerramentaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Ferramenta { get; set; }
        public int? NroOs { get; set; }
        public int Quantidade { get; set; }
        public int? QtdDevolvida { get; set; }
        public DateTime DtaMovimento { get; set; }
        /// <summary>
        /// These char codes default to '\0' when unset.
        /// </summary>
        public char TipoTransacao { get; set; }
        public string Mecanico { get; set; }
        public char CondFerramenta { get; set; }
        public int? QtdRealAnt { get; set; }
        public int? QtdAlocadaAnt { get; set; }
        public char RomaneioEmitido { get; set; }
        public string Observacao { get; set; }
    }
}
