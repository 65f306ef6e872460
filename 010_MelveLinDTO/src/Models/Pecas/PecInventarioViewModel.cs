/*
 * Configuration and request shapes for the inventory screens: user function lists for the item and
 * vehicle reports, a status and message reply, and a group selection request scoped by company.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.DTO.Models.Pecas;
public class PecConfiguracaoRelatorioItensModel
{
    public List<RespostaFuncao> FuncoesUsuario { get; set; } = null!;
}

public class BaseCGIResponseModel
{
    public int status { get; set; }
    public string? Mensagem { get; set; }
}

public class SelRegistroGrupoModel
{
    /// <summary>
    /// A non-nullable int is never null, so [Required] does not reject 0.
    /// </summary>
    [Required]
    public int Empresa { get; set; }
    public int SomenteEmpresaLogado { get; set; }
    public string? Selecionados { get; set; }
}

public class PecConfiguracaoInventarioVeiculosModel
{
    public List<RespostaFuncao> FuncoesUsuario { get; set; } = null!;
    public string EmpresaRevenda { get; set; } = null!;
    public char? TipoDataOs { get; set; }
}
