/*
 * PepModel is one entry of a politically exposed person list: CPF, name, function, organ, exercise
 * dates and grace date. ClientePep ties a client code to its PEP flag and CPF, both held as
 * strings.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro;

public class PepModel
{
	public string CpfPep { get; set; }
	public string NomePep { get; set; }
	public string SiglaFuncaoPep { get; set; }
	public string DescricaoFuncaoPep { get; set; }
	public string NivelFuncaoPep { get; set; }
	public string NomeOrgaoPep { get; set; }
	public DateTime? DataInicioExercicio { get; set; }
	public DateTime? DataFimExercicio { get; set; }
	public DateTime? DataFinalCarencia { get; set; }
}

public class ClientePep
{
	public int? Cliente { get; set; }
	public char? PessoaPoliticamenteExposta { get; set; }
	public string Cpf { get; set; }
}
