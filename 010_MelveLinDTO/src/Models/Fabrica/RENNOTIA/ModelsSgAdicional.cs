/*
 * Models for SG additional rows keyed by Empresa, Revenda, NroOs, Linha and Sequencia. The base
 * class holds that key with range checks, and the model adds a description and an optional value.
 * The update model merges the new record with the key of the existing one. The structure class
 * carries those same two parts, matching the update constructor's two parameters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaSgAdicionalBaseModel
{
    /// <summary>
    /// Each Range bound matches the digit count in its message, so Empresa 999999 passes, 1000000
    /// fails, and negatives fail.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("LINHA")]
    public int Linha { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("SEQUENCIA")]
    public int Sequencia { get; set; }
}

public class RennotiaSgAdicionalModel : RennotiaSgAdicionalBaseModel
{
    [MaxLength(100)]
    [Column("DESCRICAO")]
    public string Descricao { get; set; }


    [Column("VALOR")]
    public decimal? Valor { get; set; }
}

public class RennotiaSgAdicionalUpdateModel : RennotiaSgAdicionalModel
{
    /// <summary>
    /// Only constructor, so every update model is built from a pair of records. Key fields are
    /// taken twice: Original* from registroOriginal and the current values from registroBase.
    /// Descricao and Valor come only from registroBase. With original NroOs 100 and new NroOs 101,
    /// OriginalNroOs is 100 and NroOs is 101. A null argument throws NullReferenceException.
    /// </summary>
    public RennotiaSgAdicionalUpdateModel(RennotiaSgAdicionalModel registroBase, RennotiaSgAdicionalBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;

        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;

        OriginalNroOs = registroOriginal.NroOs;
        NroOs = registroBase.NroOs;

        OriginalLinha = registroOriginal.Linha;
        Linha = registroBase.Linha;

        OriginalSequencia = registroOriginal.Sequencia;
        Sequencia = registroBase.Sequencia;

        Descricao = registroBase.Descricao;

        Valor = registroBase.Valor;
    }

    /// <summary>
    /// These fields hold the key as it was, kept next to the current key so both travel in one
    /// object.
    /// </summary>
    public int OriginalEmpresa { get; set; }

    public int OriginalRevenda { get; set; }

    public int OriginalNroOs { get; set; }

    public int OriginalLinha { get; set; }

    public int OriginalSequencia { get; set; }
}

public class RennotiaSgAdicionalEstruturaUpdateModel
{
    public RennotiaSgAdicionalModel NovosDadosRegistro { get; set; }
    public RennotiaSgAdicionalBaseModel IdentificadorRegistro { get; set; } // Não é alterado
}
