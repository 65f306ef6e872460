namespace MelveLin.DTO.Models.Oficina.Gestao;

/// <summary>
/// Pairs a Vendedor code with a Usuario code; Ativo is text rather than a bool.
/// </summary>
public class ConsultaClienteUsuarioResponse
{
    public int Vendedor { get; set; }

    public int Usuario { get; set; }

    public string Ativo { get; set; }
}
