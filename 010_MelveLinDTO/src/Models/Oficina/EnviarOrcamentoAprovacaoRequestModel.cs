/*
 * Request and response DTOs for sending an orcamento to approval. The request adds Contato, an
 * optional approving user and NroOrcamento to the Empresa and Revenda fields it inherits.
 */
using MelveLin.DTO.Models.Geral.Cadastro;

namespace MelveLin.DTO.Models.Oficina
{
    public class EnviarOrcamentoAprovacaoRequestModel : EmpresaRevendaModel
    {
        public long Contato { get; set; }
        public int? UsuarioAprovador { get; set; }
        public int NroOrcamento { get; set; }
    }

    public class EnviarOrcamentoAprovacaoResponseModel
    {
        /// <summary>
        /// Starts at -1, so a response that never had Aprovacao set is distinguishable from any
        /// nonnegative value.
        /// </summary>
        public long Aprovacao { get; set; } = -1;
        public bool Aprovado { get; set; }
        public string Mensagem { get; set; }
    }
}
