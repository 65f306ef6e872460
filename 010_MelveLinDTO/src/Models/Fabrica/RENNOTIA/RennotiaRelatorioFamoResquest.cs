using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

/// <summary>
/// Filter for the mechanic productivity report. Selections are passed as raw strings whose format
/// is decided by the code that reads them.
/// </summary>
public class RennotiaRelatorioFamoResquest
{
    /// <summary>
    /// Código da Empresa
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    /// <summary>
    /// Código da Revenda
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    /// <summary>
    /// Checagem de check box
    /// </summary>
    public char? CkbAnalitico { get; set; }

    /// <summary>
    /// Checagem de check box
    /// </summary>
    public char? CkbResumoTipoServico { get; set; }

    /// <summary>
    /// Checagem de check box
    /// </summary>
    public char? CkbResumo { get; set; }

    /// <summary>
    /// Código do Usuário
    /// </summary>
    [Required]
    [Range(0,99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int Usuario { get; set; }

    /// <summary>
    /// Periodo de preenchimento a partir
    /// </summary>
    public DateTime? DataInicial { get; set; }

    /// <summary>
    /// Periodo de preenchimento previsão entrega até
    /// </summary>
    public DateTime? DataFinal { get; set; }

    /// <summary>
    /// Saldo anterior do Horas Extras
    /// </summary>
    public decimal? SaldoAnterior { get; set; }

    /// <summary>
    /// Combo de seleção de empresa e revenda
    /// </summary>
    public string EmpresaRevenda { get; set; }

    /// <summary>
    /// String com os códigos selecionados do mecânico
    /// </summary>
    public string MecanicosSelecionados{ get; set; }

    /// <summary>
    /// String com os códigos selecionados da marca
    /// </summary>
    public string MarcasSelecionadas { get; set; }

    /// <summary>
    /// String com os códigos selecionados do tipo serviço externo 
    /// </summary>
    public string? TipoServicoExternoSelecionados { get; set; }

    /// <summary>
    /// String com os códigos selecionados do tipo serviço interno 
    /// </summary>
    public string? TipoServicoInternoSelecionados { get; set; }

    /// <summary>
    /// String com os códigos selecionados do tipo serviço garantia
    /// </summary>
    public string? TipoServicoGaratiaRevisaoSelecionados { get; set; }

    /// <summary>
    /// String com os códigos selecionados do tipo serviço tempo parado
    /// </summary>
    public string? TipoServicoTempoParadoSelecionados { get; set; }

    /// <summary>
    /// String com os códigos selecionados do tipo serviço OS aberta
    /// </summary>
    public string? TipoServicoOsAbertaSelecionados { get; set; }

    /// <summary>
    /// String com os códigos selecionados do tipo serviço improdutivos
    /// </summary>
    public string? TipoServicoImprodutivoSelecionados { get; set; }

    /// <summary>
    /// String com os códigos selecionados do tipo presença disponível
    /// </summary>
    public string? TipoServicoPresencaDisponivelSelecionados { get; set; }

    /// <summary>
    /// String com o código do departamento
    /// </summary>
    public string DepartamentosSelecionados { get; set; }

}
