/*
 * Pairs LojaCredere ids with Empresa and Revenda. In VeiEmpresaCredereModel Empresa is a string,
 * so Required rejects null, empty or blank values.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.Cadastros
{
    public class VeiRevendaCredereModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int LojaCredere { get; set; }
    }

    public class VeiEmpresaCredereModel
    {
        [Required]       
        public string Empresa { get; set; }

        [Required]
        public int LojaCredere { get; set; }

    }    
}
