using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Service tab status. [Required] cannot fail on the non-nullable int and long keys, because
    /// the default 0 is already a value. The Atendimento regex accepts only N or S.
    /// </summary>
    public class AbaAtendimentoModel
    {
        /// <summary>
        /// IDENTIFICAÇÃO DA EMPRESA (GERADA NO CADASTRO DE EMPRESAS, MÓDULO INICIAL DO SISTEMA).
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DA REVENDA (GERADA NO CADASTRO DE REVENDA, MÓDULO INICIAL DO SISTEMA).
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// NÚMERO SEQÜENCIAL DO ATENDIMENTO EXECUTADO.
        /// </summary>
        [Required]
        public long Contato { get; set; }

        /// <summary>
        /// ATENDIMENTO FEITO.
        /// </summary>
        [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? Atendimento { get; set; }

        /// <summary>
        /// USUÁRIO QUE EXECUTOU O ATENDIMENTO.
        /// </summary>
        [Range(0, 99999)]
        public int? UsuarioAtendimento { get; set; }

        /// <summary>
        /// USUARIO QUE SOLICITOU O ATENDIMENTO
        /// </summary>
        public int? UsuarioSolicitante { get; set; }

        /// <summary>
        /// Neither this field nor MensagemBloqueio carries validation.
        /// </summary>
        public string Nome { get; set; }

        public string MensagemBloqueio { get; set; }

    }
}
