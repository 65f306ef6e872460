/*
 * Describes ScaTipoFaturamento rows keyed by Empresa and IdFaturamento in base, full and update
 * shapes; the update model carries the old key pair beside the new values and a required
 * DescFaturamento.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaTipoFaturamentoBaseModel
{
        /// <summary>
        /// Empresa allows 0..999999 and IdFaturamento 0..99, so IdFaturamento 100 fails with the
        /// two-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /////////////////////////////////////////////////////////////////
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("ID_FATURAMENTO")]
        public int IdFaturamento { get; set; }
}

public class ScaTipoFaturamentoModel : ScaTipoFaturamentoBaseModel
{
        /// <summary>
        /// Required rejects null, empty or whitespace text, and MaxLength rejects more than 30
        /// characters with its own message.
        /// </summary>
        [Required]
        [MaxLength(30, ErrorMessage = "Campo pode ter no máximo de 30 caracteres")]
        [Column("DESC_FATURAMENTO")]
        public string DescFaturamento { get; set; }
}

// UPDATE -----------------------------------------------

public class ScaTipoFaturamentoUpdateModel : ScaTipoFaturamentoModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalIdFaturamento { get; set; }

    /// <summary>
    /// Only the key pair is read from registroOriginal; the new Empresa, IdFaturamento and
    /// DescFaturamento come from registroBase. Null for either argument throws.
    /// </summary>
    public ScaTipoFaturamentoUpdateModel(
            ScaTipoFaturamentoModel registroBase,
            ScaTipoFaturamentoBaseModel registroOriginal
        )
    {
          OriginalEmpresa = registroOriginal.Empresa;
          Empresa = registroBase.Empresa;
          OriginalIdFaturamento = registroOriginal.IdFaturamento;
          IdFaturamento = registroBase.IdFaturamento;
          DescFaturamento = registroBase.DescFaturamento;
    }
}

public class ScaTipoFaturamentoEstruturaUpdateModel
{
    public ScaTipoFaturamentoModel? NovosDadosRegistro { get; set; }
    public ScaTipoFaturamentoBaseModel? IdentificadorRegistro { get; set; }
}
