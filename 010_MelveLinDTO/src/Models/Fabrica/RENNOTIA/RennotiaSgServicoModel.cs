/*
 * Models for service rows keyed by Empresa, Revenda, NroOs, Linha and Sequencia. The base holds
 * the validated key, and the full model adds Servico, Tempo, Valor and NroLancamento. The update
 * model keeps old and new keys side by side, and the wrapper pairs new data with the record's
 * identifier.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Five-part key. Linha and Sequencia each accept 0 to 99, so 100 fails with the two-digit
    /// message, while an omitted int arrives as 0 and passes.
    /// </summary>
    public class RennotiaSgServicoBaseModel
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

        /// <summary>
        /// Sequencia, INT
        /// Required
        /// Range(0, 99)
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }
    }

    /// <summary>
    /// Every added field is nullable, so a row can omit any of them. Tempo is double and Valor
    /// decimal, so a rate such as Valor / Tempo needs an explicit cast.
    /// </summary>
    public class RennotiaSgServicoModel : RennotiaSgServicoBaseModel
    {
        /// <summary>
        /// Servico, INT(7)
        /// </summary>
        [Column("SERVICO")]
        public int? Servico { get; set; }

        /// <summary>
        /// Tempo, DOUBLE PRECISION(17,2)
        /// </summary>
        [Column("TEMPO")]
        public double? Tempo { get; set; }

        /// <summary>
        /// Valor, DECIMAL(17,2)
        /// </summary>
        [Column("VALOR")]
        public decimal? Valor { get; set; }

        /// <summary>
        /// NroLancamento, INT(2)
        /// </summary>
        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }
    }

    public class RennotiaSgServicoUpdateModel : RennotiaSgServicoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalLinha { get; set; }
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// Original* values come only from registroOriginal and all other properties from
        /// registroBase. Changing Sequencia from 2 to 5 therefore leaves OriginalSequencia 2 and
        /// Sequencia 5. A null argument throws NullReferenceException on its first read.
        /// </summary>
        public RennotiaSgServicoUpdateModel(RennotiaSgServicoModel registroBase, RennotiaSgServicoBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalNroOs = registroOriginal.NroOs;
            this.NroOs = registroBase.NroOs;
            this.OriginalLinha = registroOriginal.Linha;
            this.Linha = registroBase.Linha;
            this.OriginalSequencia = registroOriginal.Sequencia;
            this.Sequencia = registroBase.Sequencia;
            this.Servico = registroBase.Servico;
            this.Tempo = registroBase.Tempo;
            this.Valor = registroBase.Valor;
            this.NroLancamento = registroBase.NroLancamento;
        }
    }

    /// <summary>
    /// Holds new data and identifier with the types of the update model's registroBase and
    /// registroOriginal parameters.
    /// </summary>
    public class RennotiaSgServicoEstruturaUpdateModel
    {
        public RennotiaSgServicoModel NovosDadosRegistro { get; set; }

        public RennotiaSgServicoBaseModel IdentificadorRegistro { get; set; }
    }
}
