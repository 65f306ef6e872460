/*
 * The result of blocking time: a success message and an alert message, each of which may be null.
 */
namespace MelveLin.DTO.Models.Oficina;

public class BloquearTempoResult
{
    public string? MensagemSucesso { get; set; }
    public string? MensagemAlerta { get; set; }
}
