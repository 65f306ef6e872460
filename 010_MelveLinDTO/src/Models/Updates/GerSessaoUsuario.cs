/*
 * Defines three session requests. The lookup filters by Empresa, Revenda and an optional active
 * session id. The delete lists the selected sessions in one string. The insert carries session,
 * user, application and database ids. Required never fails on the int and double members, so
 * NomeAplicativo is the only member it actually enforces.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Updates;

public class SelRegistroSessoesUsuariosRequest : BuscaSelRegistro
{
    [Required]
    public int Empresa { get; set; }
    
    [Required]
    public int Revenda { get; set; }
    
    public long? IdSessaoAtiva { get; set; }
}

public class DeletaSessoesUsuariosRequest
{
    [Required]
    public int Empresa { get; set; }
    
    [Required]
    public int Revenda { get; set; }

    public string? SessaoSelecionados { get; set; } = null;
}

public class InsereGerSessaoUsuarioModel
{
    [Required]
    public double Id { get; set; }

    [Required]
    public int Usuario { get; set; }

    [Required]
    public string NomeAplicativo { get; set; } = null!;
    
    [Required]
    public int Empresa { get; set; }
    
    [Required]
    public int Revenda { get; set; }

    [Required]
    public double IdBanco { get; set; }
}
