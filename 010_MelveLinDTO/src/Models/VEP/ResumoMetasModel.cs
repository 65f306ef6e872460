/*
 * Goal summary adding working days in the month and a date.
 */
using System;

namespace MelveLin.DTO.Models.VEP;

public class ResumoMetasModel : ResumoMetasBaseModel
{ 
    public double DiasUteisMes { get; set; }
    public DateTime Data { get; set; }
}
