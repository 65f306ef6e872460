/*
 * Adds to the base payload a month and year, an oficina id, box counts per area, optional setor
 * strings, detail text and an FTP value.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToySGMPModelINF : JsonPadraoSGMP
    {
		/// <summary>
		/// No range check here; Mes is not limited to 1 to 12.
		/// </summary>
		public int Mes { get; set; }
		public int Ano { get; set; }
		public int Oficina { get; set; }
		public string? DetalhamentoHoras { get; set; }
		public int BoxesProdutivos { get; set; }
		public int BoxesFunilariaPintura { get; set; }
		public int BoxesFunilariaPinturaExt { get; set; }
		public int BoxesServicosGerais { get; set; }
		public int BoxesAcessorios { get; set; }
		public int BoxesAcessoriosExt { get; set; }
		public string? SetorServicosGerais { get; set; }
		public string? SetorFunilariaPintura { get; set; }
		public string? SetorAcessorios { get; set; }
		public string? SetorOutros { get; set; }
		public string? FTP { get; set; }
	}
}
