/*
 * Request to totalize an FI commission invoice. It carries the invoice identity, client, modality,
 * transaction subtype and kind, a reference key, S/N answers, the calling menu code, a contact and
 * the shared Config. All fields except ChkUsarEstesVlrsICMSRetRecol are Required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class TotalizaNotaComissaoFIRequestModel : NotaComissaoFIBaseModel
    {
        [Required]
        public int Cliente { get; set; }

        /// <summary>
        /// Required on this nullable char rejects null; any letter is accepted.
        /// </summary>
        [Required]
        [Column("MODALIDADE")]
        public char? Modalidade { get; set; }

        [Required]
        [Column("SUBTIPO_TRANSACAO")]
        [RegularExpression("[NTSLDAIPZR]", ErrorMessage = "(Apenas valor (N –> Normal  T –> Transferência  S –> Terceiros  L –> Litígio  D –> Devolução  A –> Ajuste  I -> Venda Interna  P -> Pertence a Terceiros  Z -> Propriedade da Revenda armazenados em terceiros (Armazéns Gerais)  R -> Transferência de Itens de Estoque de Terceiros))")]
        public char SubTipoTransacao { get; set; }

        [Required]
        public bool chkNFAjusta { get; set; }

        [Required]
        [Column("NUMERO_NOTA_FISCAL_INICIAL")]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Required]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        /// <summary>
        /// Only 'E' or 'S' passes; 'e' fails.
        /// </summary>
        [Required]
        [RegularExpression("[ES]", ErrorMessage = "E - Entrada ou S - Saída")]
        public char Tipo { get; set; }

        /// <summary>
        /// Required rejects null, "" and whitespace-only text.
        /// </summary>
        [Required]
        public string NfeReferencia { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char ChkAjusteEstorno { get; set; }

        [Required]
        [Column("CONFIG")]
        public Config Configuracao { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char Perguntou { get; set; }

        [Required]
        public int CodigoMenuChamado { get; set; }

        /// <summary>
        /// Nullable but Required, so a contact must be sent even though the type allows null.
        /// </summary>
        [Required]
        public long? Contato { get; set; }

        /// <summary>
        /// Unlike Perguntou, this is a string with no pattern, so any non-blank text passes.
        /// </summary>
        [Required]
        public string PerguntouEmitiuNota { get; set; }

        public bool ChkUsarEstesVlrsICMSRetRecol { get; set; }
    }
}
