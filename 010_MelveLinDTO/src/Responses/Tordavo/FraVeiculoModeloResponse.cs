/*
 * Holds a list of model names as strings, null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraVeiculoModeloResponse
    {
        public List<string> VeiculoModelos { get; set; }
    }
}
