/*
 * Holds an Empresa and Revenda integer pair plus one boolean flag, none validated, so zero values
 * pass through.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class EmpresaRevendaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public bool FiltrarSomenteRevendaIntegracao { get; set; }
    }
}
