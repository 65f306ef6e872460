/*
 * Empresa and RevendaUsuario are plain ints, while RevendaSelecionada and GerenteVendas are
 * nullable and can be omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroTimeVendaGerenteRequest
    {
        public int Empresa { get; set; }

        public int RevendaUsuario { get; set; }

        public int? RevendaSelecionada { get; set; }

        public int? GerenteVendas { get; set; }

        public string Selecionados { get; set; }
    }
}
