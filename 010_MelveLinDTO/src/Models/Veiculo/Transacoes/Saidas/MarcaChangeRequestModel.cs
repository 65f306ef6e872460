/*
 * Carries a validated Modalidade, StatusCadastro and TipoTransacao, plus optional CodigoFornecedor
 * and Marca and a GeraEntVei flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class MarcaChangeRequestModel
    {
        public bool GeraEntVei { get; set; }

        /// <summary>
        /// The character class admits exactly the seventeen letters listed. This includes X and Z,
        /// which ModalidadeClickRequestModel does not accept for the same field.
        /// </summary>
        [Required]
        [Column("MODALIDADE")]
        [RegularExpression("[ACDGILORSTVPMNUXZ]", ErrorMessage = "(Apenas valor (A -> Atacado  C -> Complemento ICMS  D -> Nota Fiscal de Despesa  G -> Garantia  I -> O.S. Interna  L -> Descrição Livre  O -> Nota fiscal de Locação de Veículos (Sistema de Controle de Locações)  R -> Recebimento de garantia  S -> Garantia Fornecedor  T -> Nota Fiscal Retroativa  V -> Varejo  P -> Complemento de IPI  M -> Complemento de Preço  N -> Nota de Débito  U -> Nota Data Passada  X -> Retorno Físico Operação Cliente  Z -> Retorno/Remessa Operação Cliente))")]
        public char Modalidade { get; set; }
        [Column("CODIGO_FORNECEDOR")]
        public string? CodigoFornecedor { get; set; }
        /// <summary>
        /// Only a single uppercase I, A or E passes. A lowercase letter, any other letter or an
        /// unset '\0' fails.
        /// </summary>
        [Required]
        [RegularExpression("[IAE]", ErrorMessage = "(Apenas valor (I -> Incluir A --> Alterar --> Excluir))")]
        public char StatusCadastro { get; set; }
        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }
        public string? Marca { get; set; }
    }
}
