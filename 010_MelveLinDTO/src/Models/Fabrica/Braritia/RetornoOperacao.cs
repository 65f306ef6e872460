/*
 * Holds a string Id with an Emissao timestamp, both settable.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class RetornoOperacao
    {
        public String Id { get; set; }
        public DateTime Emissao { get; set; }
    }
}
