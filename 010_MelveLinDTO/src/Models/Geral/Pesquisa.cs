/*
 * Extends FatObjetivoGas with the nullable SelRegistroVendedor string, which has no validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class Pesquisa : FatObjetivoGas
    {
        public string? SelRegistroVendedor { get; set; }
    }
}
