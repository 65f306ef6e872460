/*
 * Carries the parameters for saving items: company, revenda, NroOs, an optional contact, user and
 * approver, and separate percent and value discount pairs for Peca and for MO.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GravarItensModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int NroOs { get; set; }

        public long? Contato { get; set; }

        public char TipoServicoOs { get; set; }

        public int Usuario { get; set; }

        public int? UsuarioAprovador { get; set; }

        public int? ClienteEmissaoNfPecas { get; set; }

        /// <summary>
        /// All four discount members are non-nullable decimals that read 0 when unset, and no
        /// member relates a percent to its value.
        /// </summary>
        public decimal PerDescontoPeca { get; set; }

        public decimal VlrDescontoPeca { get; set; }

        public decimal PerDescontoMO { get; set; }

        public decimal VlrDescontoMO { get; set; }

        public char? LiberarDescontoDentroLimiteGrupo { get; set; }
    }
}
