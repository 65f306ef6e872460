/*
 * Holds a list of year values as strings, null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{

    public class FraAnoResponse
    {
        public List<string> Anos { get; set; }
    }
}
