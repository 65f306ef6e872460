/*
 * Holds an optional Ixvivan emergency price and an optional Ixvivan status code.
 */
using MelveLin.DTO.Models.Tordavo;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecaIxvivanModel
    {   
        public double? PrecoEmergencialIxvivan { get; set; }
        public int? StatusIxvivan { get; set; }
    }
}
