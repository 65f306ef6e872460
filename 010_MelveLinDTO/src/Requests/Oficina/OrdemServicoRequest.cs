/*
 * Two order-line requests that share one key: user, company, dealership, contact, NroOs,
 * NroLancamento and NroSolicitacao. One removes a service line, and the other changes its
 * description and quantity.
 */
namespace MelveLin.DTO.Requests.Oficina
{
    public class OrdemServicoExcluirServicoRequest
    {
        public int Usuario { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int NroOs { get; set; }

        public int NroLancamento { get; set; }

        public int NroSolicitacao { get; set; }
    }

    public class OrdemServicoAlterarDescricaoServicoRequest
    {
        public int Usuario { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int NroOs { get; set; }

        public int NroLancamento { get; set; }

        public int NroSolicitacao { get; set; }

        public string Descricao { get; set; }

        /// <summary>
        /// Quantidade is a double, so fractional amounts such as 1.5 are accepted.
        /// </summary>
        public double Quantidade { get; set; }
    }
}
