/*
 * Report request and result shapes. The request model carries company and reseller identifiers,
 * with range checks applied by DataAnnotations validation, and a wait-for-printing flag. The
 * parameters model extends the request with a report name and free-form parameters. Separate
 * models hold a returned file, a status with a Base64 report, and a queue entry.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral;

public class RelatorioBeltaroAutoIntegradorRequestModel
{
    /// <summary>
    /// The range accepts 0 to 999999, so 123456 passes and 1234567 fails with this message.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
    public int Empresa { get; set; }

    /// <summary>
    /// The range is 0 to 99, so a value of 100 is rejected.
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
    public int Revenda { get; set; }

    public bool AguardaImpressao { get; set; }
}

public class RelatorioBeltaroAutoIntegradorResponseModel
{
    public byte[] Arquivo { get; set; }
    public string NomeArquivo { get; set; }
    public bool Zip { get; set; }
}

public class RelatorioBeltaroAutoIntegradorParametrosModel : RelatorioBeltaroAutoIntegradorRequestModel
{
    public RelatorioBeltaroAutoIntegradorParametrosModel() { }

    /// <summary>
    /// Copies only the three request fields, so Relatorio and Parametros stay null until they are
    /// set.
    /// </summary>
    public RelatorioBeltaroAutoIntegradorParametrosModel(RelatorioBeltaroAutoIntegradorRequestModel model)
    {
        Empresa = model.Empresa;
        Revenda = model.Revenda;
        AguardaImpressao = model.AguardaImpressao;
    }

    public string Relatorio { get; set; }
    public object Parametros { get; set; }
}

public class RelatorioBeltaroAutoIntegradorRetornoModel
{
    public int status { get; set; }
    public string mensagem { get; set; }
    /// <summary>
    /// Holds the report as Base64 text, unlike the response model, which holds raw bytes.
    /// </summary>
    public string relatorioBase64 { get; set; }
}

public class RelatorioBeltaroAutoIntegradorGerFilaProcessoModel
{
    public int Id { get; set; }
    public int Usuario { get; set; }
    public string NomeRelatorio { get; set; }
    public string ParametroRelatorio { get; set; }
}
