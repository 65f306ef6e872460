/*
 * MontadoraResponse holds objects with one string each, and FraMontadoraResponse holds plain
 * strings. Nothing here converts between the two.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class MontadoraCod
    {
        public string Montadora { get; set; }
    }

    public class MontadoraResponse
    {
        public List<MontadoraCod> Montadoras { get; set; }
    }

    public class FraMontadoraResponse
    {
        public List<string> Montadoras { get; set; }
    }
}
