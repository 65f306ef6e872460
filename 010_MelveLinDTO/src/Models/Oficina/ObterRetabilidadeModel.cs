/*
 * Holds the company, revenda, NroOs and user, a string TipoServicoOs, and an ItemEstoque that may
 * be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterRetabilidadeModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int NroOs { get; set; }

        public int Usuario { get; set; }

        public string TipoServicoOs { get; set; }

        public int? ItemEstoque { get; set; }
    }
}
