using System.ComponentModel.DataAnnotations;

namespace MelveLin.Oficina.CheckinOficina;

/// <summary>
/// Request to find the customer for a check-in. The customer can be looked up by CPF/CNPJ, person
/// type or customer code.
/// </summary>
public class BuscarClienteCheckinRequestModel
{
    /// <summary>
    /// CPF/CNPJ do cliente, somente numeros.
    /// </summary>
    public string? Cgccpf { get; set; }

    /// <summary>
    /// F --> Pessoa Física  J --> Pessoa Jurídica
    /// </summary>
    [RegularExpression("[FJ]", ErrorMessage = "F --> Pessoa Física  J --> Pessoa Jurídica")]
    public string? Tppessoa { get; set; }

    /// <summary>
    /// Codigo do cliente.
    /// </summary>
    public int CodigoCliente { get; set; }
}
