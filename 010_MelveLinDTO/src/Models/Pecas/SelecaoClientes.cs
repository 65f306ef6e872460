/*
 * Holds client selection criteria. Empresa, Revenda and Usuario are marked Required, but as ints
 * they always pass. The remaining fields filter by document, RG, name, trade name, city, UF, CEP,
 * phone, category, birth-date range, classification and LGPD query.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class SelecaoClientes
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    [Required]
    public int Usuario { get; set; }
    public bool ValidaRg { get; set; }
    public int TipoCliente { get; set; }
    public string CnpjCPF { get; set; }
    public string Rg { get; set; }
    public string Nome { get; set; }
    public string Fantasia { get; set; }
    public string Cidade { get; set; }
    public string UF { get; set; }
    public Nullable<long> Cep { get; set; }
    public Nullable<int> Ddd { get; set; }
    public Nullable<long> Telefone { get; set; }
    public string Categoria { get; set; }
    /// <summary>
    /// Two booleans cover the birth-date range; NascidoInicial and NascidoFinal are nullable, so
    /// either end may be absent.
    /// </summary>
    public bool NascidoEntre { get; set; }
    public bool NascidoEntreChecked { get; set; }
    public Nullable<DateTime> NascidoInicial { get; set; }
    public Nullable<DateTime> NascidoFinal { get; set; }
    public int TipoClassificacao { get; set; }
    public bool ConsultaLGPD { get; set; }
}
