/*
 * Adds the nullable NomeVendedor string to FatObjetivoGas, so a row can carry it next to the
 * Vendedor number.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class FatObjetivoGasNomeVendedor : FatObjetivoGas
    {
        public string? NomeVendedor { get; set; }
    }
}
