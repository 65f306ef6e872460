using System.Collections.Generic;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Per-store feature switches for the counter sale screen.
/// </summary>
public class PecConfiguracaoAtendimentoBalcaoModel
{
    /// <summary>
    /// Results of the function permission checks.
    /// </summary>
    public List<RespostaFuncao> VerificaFuncoes { get; set; }

    /// <summary>
    /// Revenda Usa Integração com AutoBusca ?
    /// </summary>
    public bool RevendaUsaAutoBusca { get; set; }

    /// <summary>
    /// Revenda Usa Integração com a Drabetix, RIM ?
    /// </summary> 
    public bool? RevendaUsaRim { get; set; }

    /// <summary>
    /// Revenda Usa Integração WMS ?
    /// </summary> 
    public bool? RevendaUsaIntegracaoWMS { get; set; }

    /// <summary>
    /// Revenda Usa Integração com PLR ?
    /// </summary>
    public bool RevendaUsaPlr { get; set; }
}
