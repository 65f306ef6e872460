/*
 * Request sent to obtain general permissions, carrying the state of an invoice: its identity, the
 * user, modality, total, fiscal operation, supplier and S/N option flags. Every field is Required
 * except TotalNotaFiscal, EhSimplesFaturamento and PerguntaOkModalidade.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ObterPermissoesGeraisRequestModel : NotaComissaoFIBaseModel
    {
        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        /// <summary>
        /// Unlike the other requests, the invoice number here binds to NUMERO_NOTA_FISCAL_INICIAL.
        /// </summary>
        [Required]
        [Column("NUMERO_NOTA_FISCAL_INICIAL")]
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// Series of the invoice number above, mapped to its own column.
        /// </summary>
        [Required]
        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao{ get; set; }

        [Required]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        /// <summary>
        /// One uppercase letter from the listed set passes. "AB", 'a' or the default '\0' fail,
        /// because the pattern must cover the whole value.
        /// </summary>
        [Required]
        [Column("MODALIDADE")]
        [RegularExpression("[ACDGILORSTVPMNUXZ]", ErrorMessage = "(Apenas valor (A -> Atacado  C -> Complemento ICMS  D -> Nota Fiscal de Despesa  G -> Garantia  I -> O.S. Interna  L -> Descrição Livre  O -> Nota fiscal de Locação de Veículos (Sistema de Controle de Locações)  R -> Recebimento de garantia  S -> Garantia Fornecedor  T -> Nota Fiscal Retroativa  V -> Varejo  P -> Complemento de IPI  M -> Complemento de Preço  N -> Nota de Débito  U -> Nota Data Passada  X -> Retorno Físico Operação Cliente  Z -> Retorno/Remessa Operação Cliente))")]
        public char Modalidade { get; set; }

        [Column("TOT_NOTA_FISCAL")]
        public decimal TotalNotaFiscal { get; set; }

        /// <summary>
        /// Nullable and not Required, so null skips the S/N check entirely.
        /// </summary>
        [Column("EH_SIMPLES_FATURAMENTO"), RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char? EhSimplesFaturamento { get; set; }

        [Required]
        [Column("CALCULA_PIS_COFINS")]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char CalculaPisCofins { get; set; }

        [Required]
        [Column("UTILIZA_DESPESAS")]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char UtilizaDespesas { get; set; }

        [Required]
        [Column("FATOPERACAO")]
        public long FatOperacao { get; set; }

        /// <summary>
        /// Uses a letter set distinct from Modalidade's. 'V' passes in both, while 'A' passes only
        /// Modalidade.
        /// </summary>
        [Required]
        [Column("VENDA_A_ORDEM")]
        [RegularExpression("[PSVLZ]", ErrorMessage = "(Apenas valor (P -> Peças S -> Serviços V -> Veículos L -> Desc.Livre Z -> Sem tipo))")]
        public char VendaAOrdem { get; set; }

        [Required]
        [Column("FORNECEDOR")]
        public int Fornecedor { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char NotaComissaoFI { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char NotaFerramenta { get; set; }
        
        /// <summary>
        /// A plain bool here, whereas the import, totalize and verify requests carry the same name
        /// as an 'S'/'N' char.
        /// </summary>
        [Required]
        public bool ChkAjusteEstorno { get; set; }

        /// <summary>
        /// Same ten-letter set as the totalize request: 'N' passes and 'X' fails.
        /// </summary>
        [Required]
        [Column("SUBTIPO_TRANSACAO")]
        [RegularExpression("[NTSLDAIPZR]", ErrorMessage = "(Apenas valor (N –> Normal  T –> Transferência  S –> Terceiros  L –> Litígio  D –> Devolução  A –> Ajuste  I -> Venda Interna  P -> Pertence a Terceiros  Z -> Propriedade da Revenda armazenados em terceiros (Armazéns Gerais)  R -> Transferência de Itens de Estoque de Terceiros))")]
        public char SubTipoTransacao { get; set; }

        /// <summary>
        /// Optional, and false when omitted.
        /// </summary>
        public bool PerguntaOkModalidade { get; set; }
    }
}
