/*
 * Carries a flat set of unvalidated values: the context fields Empresa, Revenda, Usuario,
 * Espelhado, DataProcessamento, LoginUsuario and HabilitaMonitor, shared with
 * LancaContabilidadeModel, followed by p- and pp-prefixed parameters.
 */
#region

using System;
using System.ComponentModel.DataAnnotations;

#endregion

namespace MelveLin.DTO.Models.Financeiro;

public class LancaCaixaBancoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }
    public string Espelhado { get; set; }
    public DateTime DataProcessamento { get; set; }
    public string LoginUsuario { get; set; }
    public string HabilitaMonitor { get; set; }
    public int pEmpresa { get; set; }
    public int pRevenda { get; set; }
    public int pRevendaTitulo { get; set; }
    public int pOperacao { get; set; }
    public int pOperacaoPagamento { get; set; }
    public int pNrPagamento { get; set; }
    public string pTipoIntegracao { get; set; }
    /// <summary>
    /// Non-nullable, so an unset date stays DateTime.MinValue rather than null.
    /// </summary>
    public DateTime pDataLancamento { get; set; }
    public int ppUsuario { get; set; }
    /// <summary>
    /// ppTitulo is a long here, while LancaContabilidadeModel keeps pTitulo as a string.
    /// </summary>
    public long ppTitulo { get; set; }
    public string ppDuplicata { get; set; }
    public string ppTipo { get; set; }
}
