/*
 * Holds a string Id with a Cadastro timestamp, both settable.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class RetornoPeca
    {
        public String Id { get; set; }
        public DateTime Cadastro { get; set; }
    }
}
