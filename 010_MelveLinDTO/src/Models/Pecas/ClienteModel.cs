/*
 * Client data shapes. IdentificadorClienteModel names a client by number and Nome, and
 * ClientesAtendimentoModel holds several optional client numbers. ClienteIncidePccModel keeps
 * tax-incidence flags as nullable single chars with a nullable base value, while
 * ClienteAtendimentoModel keeps them as bools defaulting to false, adds IncidePcc, and has a
 * non-nullable ValorBasePcc that reads 0 when unset.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
	#region Dtos de Entrada (Body/Rota)
	public class IdentificadorClienteModel
	{
		public int Cliente { get; set; }
		/// <summary>
		/// MaxLength only limits a non-null Nome to 70 characters, and null passes.
		/// </summary>
		[MaxLength(70)]
		public string Nome { get; set; }
	}
	#endregion

	#region Dtos de Resposta (ImportantsÝncia/Necessidade)
	public class ClientesAtendimentoModel
	{
		public int? ClienteFaturamentoAtendimento { get; set; }
		public int? ClienteSeguradora { get; set; }
		public int? ClienteEmissaoNf { get; set; }
		public int? ClienteEmissaoNfServ { get; set; }
		public int? ClienteContato { get; set; }
		public int? ClienteFabricaGarantia { get; set; }
		public int? ClienteOsInterna { get; set; }
		public char? UtilizaClienteOsNaFranquia { get; set; }
	}

	public class ClienteIncidePccModel
	{
		public char? FisicaJuridica { get; set; }
		public char? IncidePisSt { get; set; }
		public char? IncideCofinsSt { get; set; }
		public char? IncideCsll { get; set; }
		public char? CalculaPccPecas { get; set; }
		public char? OrgaoPublico { get; set; }
		public decimal? ValorBasePcc { get; set; }
	}

	public class ClienteAtendimentoModel
	{
		public int Cliente { get; set; }
		public decimal ValorBasePcc { get; set; }
		public bool PessoaJuridica { get; set; } = false;
		public bool OrgaoPublico { get; set; } = false;
		public bool IncidePisSt { get; set; } = false;
		public bool IncideCofinsSt { get; set; } = false;
		public bool IncideCsll { get; set; } = false;
		public bool IncidePcc { get; set; } = false;
		public bool CalculaPccPecas { get; set; } = false;
	}
	#endregion
}
