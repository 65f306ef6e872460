using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

/// <summary>
/// Labour report parameters. The list fields use comma-separated codes, with null standing for no
/// filter.
/// </summary>
public class RennotiaRelMdoParametrosModel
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
    /// Empresas e revendas selecionadas
    /// </summary>
    public string EmpresasRevendas { get; set; }

    /// <summary>
    /// Código do Usuário
    /// </summary>
    public int Usuario { get; set; }

    /// <summary>
    /// Indica se deve selecionar o grupo de todas as empresas
    /// </summary>
    public bool SelecionarGrupoTodasEmpresas { get; set; }

    /// <summary>
    /// Período do relatório inicial
    /// </summary>
    public DateTime PeriodoEmissaoNotaFiscalInicial { get; set; }

    /// <summary>
    /// Período do relatório final
    /// </summary>
    public DateTime PeriodoEmissaoNotaFiscalFinal { get; set; }

    /// <summary>
    /// Código dos grupos separados por "," - ou null caso seja vazio
    /// </summary>
    public string? GrupoPecas { get; set; }
    
    /// <summary>
    /// Código dos mecânicos separados por "," - ou null caso seja vazio
    /// </summary>
    public string? Mecanico { get; set; }

    /// <summary>
    /// Código dos tipos serviços separados por "," - ou null caso seja vazio
    /// </summary>
    public string? TipoServico { get; set; }

    /// <summary>
    /// Código das categorias de serviço separadas por "," - ou null caso seja vazio
    /// </summary>
    public string? CategoriaServico { get; set; }
}
