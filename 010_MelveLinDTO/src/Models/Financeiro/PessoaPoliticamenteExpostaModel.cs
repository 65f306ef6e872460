/*
 * Reads one nullable character flag mapped to the PESSOA_POLITICAMENTE_EXPOSTA column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro;

public class PessoaPoliticamenteExpostaModel
{
	[Column("PESSOA_POLITICAMENTE_EXPOSTA")]
	public char? PessoaPoliticamenteExposta { get; set; }
}
