/*
 * Models the quotation header. A key holds company, dealer and quotation, and a record adds
 * maximum term, description, notes, link number, link status and user. An update form's
 * constructor takes the new values plus the stored key, the same pair that
 * PecCotacaoEstruturaUpdateModel holds.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas.Cotacao
{
    public class PecCotacaoBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("COTACAO")]
        public int Cotacao { get; set; }
    }

    public class PecCotacaoModel : PecCotacaoBaseModel
    {
        [Required]
        [Column("PRAZO_MAXIMO")]
        public int PrazoMaximo { get; set; }

        /// <summary>
        /// Required rejects null, empty or whitespace text and MaxLength rejects more than 20
        /// characters, each with its own message.
        /// </summary>
        [Required]
        [MaxLength(20, ErrorMessage = "máximo 20 caracteres permitido")]
        [Column("DES_COTACAO")]
        public string DesCotacao { get; set; }

        /// <summary>
        /// Optional; up to 200 characters are allowed, and null passes.
        /// </summary>
        [MaxLength(200, ErrorMessage = "máximo 200 caracteres permitido")]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [Column("NUMERO_COMLINK")]
        public long? NumeroComlink { get; set; }

        [Column("STATUS_COMLINK")]
        public char? StatusComlink { get; set; }

        [Column("USUARIO")]
        public int? Usuario { get; set; }
    }

    public class PecCotacaoUpdateModel : PecCotacaoModel
    {
        #region Campos originais
        
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalCotacao { get; set; }

        #endregion

        /// <summary>
        /// Copies every PecCotacaoModel field and splits the keys between the Original and normal
        /// fields: renumbering quotation 10 to 12 gives OriginalCotacao 10 and Cotacao 12. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public PecCotacaoUpdateModel(PecCotacaoModel registroBase, PecCotacaoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalCotacao = registroOriginal.Cotacao;
            Cotacao = registroBase.Cotacao;
            PrazoMaximo = registroBase.PrazoMaximo;
            DesCotacao = registroBase.DesCotacao;
            Observacao = registroBase.Observacao;
            NumeroComlink = registroBase.NumeroComlink;
            StatusComlink = registroBase.StatusComlink;
            Usuario = registroBase.Usuario;
        }
    }

    public class PecCotacaoEstruturaUpdateModel
    {
        public PecCotacaoModel NovosDadosRegistro { get; set; }

        public PecCotacaoBaseModel IdentificadorRegistro { get; set; }
    }

}
