/*
 * A part line of a revision contract, with optional fields linking it to a solicitation's part
 * line. The alteration subclass inherits every field and adds only Contato.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiContratoRevisaoPecaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contrato { get; set; }
        public int NroSolicitacao { get; set; }
        public string Tipo { get; set; }
        public int Item { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        /// <summary>
        /// Kit and DtaUtilizacao are nullable, so a line may have no kit and no use date.
        /// </summary>
        public int? Kit { get; set; }
        public string Status { get; set; }
        public DateTime? DtaUtilizacao { get; set; }
        /// <summary>
        /// The five PecaSol fields together form a nullable reference to a solicitation part line,
        /// and any of them may be null.
        /// </summary>
        public int? PecaSolEmpresa { get; set; }
        public int? PecaSolRevenda { get; set; }
        public long? PecaSolContato { get; set; }
        public int? PecaSolNroSolicitacao { get; set; }
        public int? PecaSolNroLancamento { get; set; }
    }

    /// <summary>
    /// Inherits every part-line field and adds a contact number.
    /// </summary>
    public class OfiContratoRevisaoPecaAlteracaoModel : OfiContratoRevisaoPecaModel
    {
        public long Contato { get; set; }
    }
}
