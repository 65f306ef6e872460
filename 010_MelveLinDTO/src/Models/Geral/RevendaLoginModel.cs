/*
 * Login data for a Revenda: names, Marca and single-character flags. Padrao is a plain char and
 * reads '\0' when unset; the other flags are nullable and read null.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class RevendaLoginModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char? UtilizaPps { get; set; }
        public char? PrecoSitePpso { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public string Marca { get; set; }
        public char Padrao { get; set; }
        public char?  RevendaVendeOutraMarca { get; set; }
    }
}
