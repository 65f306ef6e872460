/*
 * Carries Empresa, Revenda, Usuario and Menu as decimals plus Privilegio and Pop_Up as text, with
 * no validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerUsuarioMenuModel
    {
        public decimal Empresa { get; set; }
        public decimal Revenda { get; set; }
        public decimal Usuario { get; set; }
        public decimal Menu { get; set; }
        public string Privilegio { get; set; }
        public string Pop_Up { get; set; }
    }
}
