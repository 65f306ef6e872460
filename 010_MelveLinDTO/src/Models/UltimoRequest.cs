/*
 * Carries a nullable timestamp, so a missing date stays null.
 */
using System;

namespace MelveLin.DTO.Models
{
    public class UltimoRequest
    {
        public DateTime? Data { get; set; }
    }
}
