/*
 * A service line of a revision contract, shaped like the part line but with Servico in place of
 * Item. It has optional fields linking it to a solicitation's service line, and the alteration
 * subclass adds only Contato.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiContratoRevisaoServicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contrato { get; set; }
        public int NroSolicitacao { get; set; }
        public string Tipo { get; set; }
        public int Servico { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public int? Kit { get; set; }
        public string Status { get; set; }
        public DateTime? DtaUtilizacao { get; set; }
        /// <summary>
        /// The five ServicoSol fields together form a nullable reference to a solicitation service
        /// line, and any of them may be null.
        /// </summary>
        public int? ServicoSolEmpresa { get; set; }
        public int? ServicoSolRevenda { get; set; }
        public long? ServicoSolContato { get; set; }
        public int? ServicoSolNroSolicitacao { get; set; }
        public int? ServicoSolNroLancamento { get; set; }
    }

    /// <summary>
    /// Inherits every service-line field and adds a contact number.
    /// </summary>
    public class OfiContratoRevisaoServicoAlteracaoModel : OfiContratoRevisaoServicoModel
    {
        public long Contato { get; set; }
    }
}
