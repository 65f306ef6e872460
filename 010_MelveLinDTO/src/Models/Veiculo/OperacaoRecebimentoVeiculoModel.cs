/*
 * Describes a receiving operation and constrains it with DataAnnotations, which are applied only
 * when the model is validated. The limits are required codes and descriptions, maximum lengths on
 * strings and digit ranges on numbers. The Utiliza* fields and the other nullable chars are
 * optional flags.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class OperacaoRecebimentoVeiculoModel
    {
        public char? UtilizaPecas { get; set; }
        public char? UtilizaVeiculos { get; set; }
        public char? ExcluirFcpBasePisCofins { get; set; }
        public char? UtilizaVeiculosNovos { get; set; }
        public char? UtilizaVeiculosUsados { get; set; }
        public char? UtilizaOficina { get; set; }
        public char? UtilizaDespesas { get; set; }
        public char? UtilizaDesclivre { get; set; }

        /// <summary>
        /// MaxLength(3) makes "ABCD" fail. [Required] also rejects an empty or whitespace-only
        /// string.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        [MaxLength(2)]
        public string Uf { get; set; }

        /// <summary>
        /// Range(0, 999) rejects both 1000 and -1. An int is never null, so [Required] passes even
        /// with 0.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Categoria { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoOri { get; set; } // buscaOperacao[qryBuscaOperacao_CONSUMIDORNORTE.SQLQuery]

        /// <summary>
        /// Here the field is nullable, so [Required] is what rejects null. Range skips null and
        /// accepts 0 to 9999: 1234 passes and 10000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int? CodfiscalOperacao { get; set; }

        /// <summary>
        /// This has no [Required], so null passes. MaxLength caps only a non-null value at 2
        /// characters.
        /// </summary>
        [MaxLength(2)]
        public string Situacao { get; set; }

        /// <summary>
        /// [Required] on a char is always met. When unset, the value is '\0'.
        /// </summary>
        [Required]
        public char OperacaoFiscal { get; set; }

        [Required]
        [MaxLength(80)]
        public string DesCodfiscalOperacao { get; set; }

        [Required]
        public char Tipo { get; set; }

        [Required]
        public char SubtipoTransacao { get; set; }
        public char? CalculaPisCofins { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesTipoTransacao { get; set; } // GrvRcFrmGerenciador.desTipoTransacao
        public char? GerarFichaIndividual { get; set; }
        public char? Armazenagem { get; set; }
        public char? ExcluirIcmsBasePisCofins { get; set; }

        /// <summary>
        /// This is the only int here without attributes, so it reads 0 when unset.
        /// </summary>
        public int Transacao { get; set; } // [VeiDespesaEntradaCrossRef.usp] [TrmGrvRcFrmGerenciador.EdAuxRecEdtDespChange] rVeiDespTransacao = GrvRcFrmGerenciador.qrynfveiDup.transacao;
    }
}
