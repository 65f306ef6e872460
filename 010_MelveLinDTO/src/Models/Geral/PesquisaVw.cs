/*
 * Is the VwbObjetivoRse counterpart of Pesquisa and adds the same nullable SelRegistroVendedor
 * string.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class PesquisaVw : VwbObjetivoRse
    {
        public string? SelRegistroVendedor { get; set; }
    }
}
