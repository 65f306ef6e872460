/*
 * Holds a string Id, a Chassi string and an Entrada timestamp.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class RetornoVeiculo
    {
        public String Id { get; set; }
        public String Chassi { get; set; }
        public DateTime Entrada { get; set; }
    }
}
