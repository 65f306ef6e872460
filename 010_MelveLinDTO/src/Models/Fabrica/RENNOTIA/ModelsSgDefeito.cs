/*
 * Models for SG defect rows keyed by Empresa, Revenda, NroOs and Linha. The base class holds that
 * key with digit-range checks. The model adds a defect code, repair type, message flag and
 * free-text description. The update model joins a new record with the old key, and the structure
 * class carries both parts.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaSgDefeitoBaseModel
{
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
}

public class RennotiaSgDefeitoModel : RennotiaSgDefeitoBaseModel
{
    /// <summary>
    /// The code is required and limited to 7 characters. The description below is optional but
    /// capped at 4000 characters.
    /// </summary>
    [Required]
    [MaxLength(7)]
    [Column("DEFEITO")]
    public string Defeito { get; set; }

    [Required]
    [Column("TIPO_REPARO")]
    public char TipoReparo { get; set; }

    [Required]
    [Column("MSG_PRE_DEF")]
    public char MsgPreDef { get; set; }

    [MaxLength(4000)]
    [Column("DESCRICAO_DEFEITO")]
    public string DescricaoDefeito { get; set; }
}

public class RennotiaSgDefeitoUpdateModel : RennotiaSgDefeitoModel
{
    /// <summary>
    /// Each of the four key fields is kept twice, Original* from registroOriginal and the current
    /// value from registroBase. The defect fields come only from registroBase. Original Linha 1
    /// with new Linha 2 yields OriginalLinha 1 and Linha 2.
    /// </summary>
    public RennotiaSgDefeitoUpdateModel(RennotiaSgDefeitoModel registroBase, RennotiaSgDefeitoBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;

        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;

        OriginalNroOs = registroOriginal.NroOs;
        NroOs = registroBase.NroOs;

        OriginalLinha = registroOriginal.Linha;
        Linha = registroBase.Linha;

        Defeito = registroBase.Defeito;
        TipoReparo = registroBase.TipoReparo;
        MsgPreDef = registroBase.MsgPreDef;
        DescricaoDefeito = registroBase.DescricaoDefeito;
    }

    public int OriginalEmpresa { get; set; }

    public int OriginalRevenda { get; set; }

    public int OriginalNroOs { get; set; }

    public int OriginalLinha { get; set; }
}

public class RennotiaSgDefeitoEstruturaUpdateModel
{
    public RennotiaSgDefeitoModel NovosDadosRegistro { get; set; }
    public RennotiaSgDefeitoBaseModel IdentificadorRegistro { get; set; } // Não é alterado
}
