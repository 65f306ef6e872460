/*
 * Returns two messages from seller scheduling: one for the contact, one for the chassis.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM;

public class RetornoAgendarVendedorPeriodoTroca
{
    public string MensagemContato { get; set; }
    public string MensagemChassi { get; set; }
}
