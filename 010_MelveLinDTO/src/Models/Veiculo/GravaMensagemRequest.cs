/*
 * Message recorded against a proposal, with sender and recipient user codes, subject and body.
 * MensData starts as null when no date is sent.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo;

public class GravaMensagemRequest
{
    public int Empresa { get; set; }
    public int MensRevenda { get; set; }
    public int MensProposta { get; set; }
    public DateTime? MensData { get; set; } = null;
    public int MensUsuarioOrigem { get; set; }
    public int MensUsuarioDestino { get; set; }
    public string? MensAssunto { get; set; }
    public string? MensMensagem { get; set; }
}
