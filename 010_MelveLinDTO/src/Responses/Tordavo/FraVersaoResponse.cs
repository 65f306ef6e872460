/*
 * Holds a list of version names as strings, null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraVersaoResponse
    {
        public List<string> Versoes { get; set; }
    }
}
