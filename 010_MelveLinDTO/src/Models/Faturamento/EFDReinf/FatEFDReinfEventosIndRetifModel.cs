/*
 * Carries one event id as a string, with no other fields.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDReinfEventosIndRetifModel
    {
        public string IdEvento { get; set; }
    }
}
