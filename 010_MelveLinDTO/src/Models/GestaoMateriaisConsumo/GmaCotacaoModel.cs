/*
 * Extends the integer COTACAO key with buyer, status flags, opening date, solicitation number and
 * more. Properties carrying a Column attribute map to that column name, and the rest declare none.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaCotacaoModel : GmaCotacaoBaseModel
    {

        [Column("COMPRADOR")]
        public int Comprador { get; set; }

        /// <summary>
        /// The char flags default to '\0' when unset. Situacao is a char here but a string in
        /// GmaCotacaoMaterialModel.
        /// </summary>
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Column("OBRIGATORIEDADE")]
        public char Obrigatoriedade { get; set; }

        [Column("DTA_ABERTURA")]
        public DateTime DtaAbertura { get; set; }

        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }

        [Column("CRIADO_APOLLO")]
        public char CriadoApollo { get; set; }
        /// <summary>
        /// These dates are non-nullable DateTime values with no Column attribute, so an unset one
        /// reads as DateTime.MinValue.
        /// </summary>
        public DateTime DtaEnvioAprovacao { get; set; }
        public DateTime DtaFinalizada { get; set; }
        public string Observacao { get; set; }
        public string TipoCotacaoSelecionada { get; set; }
    }
}
