/*
 * Visit report joined with display data: client name, home and work emails, send flag, approving
 * user name, model, serial number, brand and the mechanic and brand names. MaxLength caps each
 * string; for example a ten-character NumeroSerie fails its nine-character limit.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiRelatorioVisitaCompletaModel : OfiRelatorioVisitaCrudModel
{
    [MaxLength(70)]
    public string NomeCli { get; set; }
    [MaxLength(150)]
    public string EMailCasa { get; set; }
    [MaxLength(150)]
    public string EMailTrabalho { get; set; }
    public char? Enviar { get; set; }
    [MaxLength(40)]
    public string NomeUserAprov { get; set; }
    [MaxLength(20)]
    public string Modelo { get; set; }
    [MaxLength(9)]
    public string NumeroSerie { get; set; }
    [MaxLength(4)]
    public string Marca { get; set; }
    [MaxLength(40)]
    public string NomeMecanico { get; set; }
    [MaxLength(40)]
    public string NomeMarca { get; set; }
}
