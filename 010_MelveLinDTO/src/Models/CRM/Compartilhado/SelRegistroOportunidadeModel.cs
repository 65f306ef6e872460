/*
 * Extends BuscaSelRegistro with Empresa and Revenda and adds no validation of its own.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class SelRegistroOportunidadeModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
