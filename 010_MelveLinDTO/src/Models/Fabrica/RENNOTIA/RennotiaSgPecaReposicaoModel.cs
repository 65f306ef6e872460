/*
 * Models for PecaReposicao rows. A base model holds the key fields Empresa, Revenda, NroOs and
 * Linha, and a full model adds DescricaoPeca, DtaInstalacao, Quilometragem and ConcessTrocou. An
 * update model carries both old and new key values, and a wrapper holds the two records that the
 * update model's constructor takes. All validation comes from DataAnnotations attributes and
 * applies only when a validator runs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Key fields shared by the full and update models. Each is a non-nullable int, so a missing
    /// value arrives as 0, which passes Required and every lower bound. Only the upper Range bounds
    /// can fail, for example 100 for Linha or 1000000 for Empresa.
    /// </summary>
    public class RennotiaSgPecaReposicaoBaseModel
    {

        /// <summary>
        /// Empresa, INT
        /// Required
        /// Range(0, 999999)
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda, INT
        /// Required
        /// Range(0, 99)
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// NroOs, INT
        /// Required
        /// Range(0, 9999999)
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Linha, INT
        /// Required
        /// Range(0, 99)
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("LINHA")]
        public int Linha { get; set; }

    }

    /// <summary>
    /// DescricaoPeca fails Required when null, empty or white space, and fails MaxLength above 15
    /// characters. DtaInstalacao is a non-nullable DateTime, so an unset value is DateTime.MinValue
    /// and still passes Required. Quilometragem up to 999999999 fits inside int, and ConcessTrocou
    /// may be null.
    /// </summary>
    public class RennotiaSgPecaReposicaoModel : RennotiaSgPecaReposicaoBaseModel
    {
        /// <summary>
        /// DescricaoPeca, VARCHAR(15)
        /// Required
        /// MaxLength(15)
        /// </summary>
        [Required]
        [MaxLength(15)]
        [Column("DESCRICAO_PECA")]
        public string DescricaoPeca { get; set; }

        /// <summary>
        /// DtaInstalacao, DATE
        /// Required
        /// </summary>
        [Required]
        [Column("DTA_INSTALACAO")]
        public DateTime DtaInstalacao { get; set; }

        /// <summary>
        /// Quilometragem, INT
        /// Required
        /// Range(0, 999999999)
        /// </summary>
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        [Column("QUILOMETRAGEM")]
        public int Quilometragem { get; set; }

        /// <summary>
        /// ConcessTrocou, VARCHAR(24)
        /// MaxLength(24)
        /// </summary>
        [MaxLength(24)]
        [Column("CONCESS_TROCOU")]
        public string ConcessTrocou { get; set; }
    }

    public class RennotiaSgPecaReposicaoUpdateModel : RennotiaSgPecaReposicaoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalLinha { get; set; }

        /// <summary>
        /// Copies the four key fields from registroOriginal into the Original* properties, and
        /// everything else, keys included, from registroBase. With NroOs 120 in registroOriginal
        /// and 121 in registroBase, OriginalNroOs is 120 and NroOs is 121.
        /// </summary>
        public RennotiaSgPecaReposicaoUpdateModel(RennotiaSgPecaReposicaoModel registroBase, RennotiaSgPecaReposicaoBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalNroOs = registroOriginal.NroOs;
            this.NroOs = registroBase.NroOs;
            this.OriginalLinha = registroOriginal.Linha;
            this.Linha = registroBase.Linha;
            this.DescricaoPeca = registroBase.DescricaoPeca;
            this.DtaInstalacao = registroBase.DtaInstalacao;
            this.Quilometragem = registroBase.Quilometragem;
            this.ConcessTrocou = registroBase.ConcessTrocou;
        }
    }

    /// <summary>
    /// NovosDadosRegistro and IdentificadorRegistro have the types of the registroBase and
    /// registroOriginal parameters of the update model's constructor.
    /// </summary>
    public class RennotiaSgPecaReposicaoEstruturaUpdateModel
    {
        public RennotiaSgPecaReposicaoModel NovosDadosRegistro { get; set; }

        public RennotiaSgPecaReposicaoBaseModel IdentificadorRegistro { get; set; }
    }
}
