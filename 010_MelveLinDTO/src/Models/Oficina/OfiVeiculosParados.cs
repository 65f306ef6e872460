/*
 * Describe a stopped-vehicle record keyed by Empresa, Revenda and Placa, with an optional contact,
 * order number, stop date and reason. The update model keeps both the new key values and the
 * original ones. A record whose key fields change can then still be located by its old values.
 * OfiVeiculosParadosEstruturaUpdateModel pairs the same two parts that the update constructor
 * takes as arguments.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiVeiculosParadosBaseModel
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
    [MaxLength(7)]
    [Column("PLACA")]
    public string Placa { get; set; }
}

public class OfiVeiculosParadosModel : OfiVeiculosParadosBaseModel
{
    [Column("CONTATO")]
    public long? Contato { get; set; }

    [MaxLength(7)]
    [Column("NRO_OS")]
    public string NroOs { get; set; }

    [Column("DTA_PARADA")]
    public DateTime? DtaParada { get; set; }

    [MaxLength(1000)]
    [Column("MOTIVO")]
    public string Motivo { get; set; }
}

public class OfiVeiculosParadosUpdateModel : OfiVeiculosParadosModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public string OriginalPlaca { get; set; }
    /// <summary>
    /// Key fields are filled twice: the Original values come from the identifying record and the
    /// current ones from the new data. Contato, NroOs, DtaParada and Motivo come only from the new
    /// data. Both arguments are dereferenced, so a null one throws NullReferenceException.
    /// </summary>
    public OfiVeiculosParadosUpdateModel(OfiVeiculosParadosModel registroBase, OfiVeiculosParadosBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        OriginalPlaca = registroOriginal.Placa;
        Placa = registroBase.Placa;
        Contato = registroBase.Contato;
        NroOs = registroBase.NroOs;
        DtaParada = registroBase.DtaParada;
        Motivo = registroBase.Motivo;
    }
}

public class OfiVeiculosParadosEstruturaUpdateModel
{
    public OfiVeiculosParadosModel NovosDadosRegistro { get; set; }
    public OfiVeiculosParadosBaseModel IdentificadorRegistro { get; set; }
}
