/*
 * Carries the same seven context fields as LancaCaixaBancoModel plus p-prefixed parameters, with
 * no validation attributes, so no member is checked when the model is validated.
 */
#region

using System;
using System.ComponentModel.DataAnnotations;

#endregion

namespace MelveLin.DTO.Models.Financeiro;

public class LancaContabilidadeModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }
    public string Espelhado { get; set; }
    public DateTime DataProcessamento { get; set; }
    public string LoginUsuario { get; set; }
    public string HabilitaMonitor { get; set; }
    public string pTipo { get; set; }
    public int pEmpresa { get; set; }
    public int pRevenda { get; set; }
    public int pOperacao { get; set; }
    public int pOperacaoTitulo { get; set; }
    public int pUsuario { get; set; }
    public string pIdentificador { get; set; }
    public int pLctoInicial { get; set; }
    public string pDuplicata { get; set; }
    public long pRefCruzada { get; set; }
    public string pTitulo { get; set; }
    public int pLctoOrigem { get; set; }
    /// <summary>
    /// Nullable, unlike the other dates, so an omitted pDataContabil stays null instead of
    /// DateTime.MinValue.
    /// </summary>
    public DateTime? pDataContabil { get; set; }
}
