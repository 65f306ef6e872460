/*
 * Visit report key plus the home and work email addresses and the defect description used to email
 * it.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiRelatorioVisitaParamEmailModel : OfiRelatorioVisitaBaseModel
{
    [MaxLength(150)]
    public string EMailCasa { get; set; }
    [MaxLength(150)]
    public string EMailTrabalho { get; set; }
    [MaxLength(500)]
    public string DesDefeitos { get; set; }
}
