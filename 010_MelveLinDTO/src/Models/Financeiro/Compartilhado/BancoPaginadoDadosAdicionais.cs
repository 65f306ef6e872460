/*
 * Extra paging context that carries only the company number, Empresa.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    public class BancoPaginadoDadosAdicionais
    {
        public int Empresa { get; set; }
    }
}
