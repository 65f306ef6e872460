/*
 * Fabricante record with length limits, plus a constructor that fills it from a loosely shaped
 * dynamic object. For each field that constructor tries one member name, then an alternative name,
 * and it sets CodigoFabricante to -1 instead of a real code.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas;

public class PecFabricanteModel : PecFabricanteBaseModel {

	[Required]
	[Column("NOME_FABRICANTE")]
	[MaxLength(200)]
	public string NomeFabricante { get; set; }

	[Column("CODIGO_TOPMOTIVE")]
	public int? CodigoTopmotive { get; set; }

	[Required]
	[Column("ATIVO")]
	public char? Ativo { get; set; }

	[Required]
	[Column("URL_WEBSITE")]
	[MaxLength(200)]
	public string UrlWebsite { get; set; }

	[Required]
	[Column("E_MAIL_CONTATO")]
	[MaxLength(50)]
	public string EMailContato { get; set; }
	public PecFabricanteModel() : base() { }

	public PecFabricanteModel(dynamic value) {
		CodigoFabricante = -1;
		NomeFabricante = value.nomeFabricante ?? value.alias ?? null;
		UrlWebsite = value.urlwebsite ?? value.url ?? null;
		EMailContato = value.emailcontato ?? value.email ?? null;
		string ativo = value.ativo ?? "S";
		// Only an exact uppercase "N" gives 'N'. Text such as "n" or "" becomes 'S', and a missing
		// value falls back to "S".
		Ativo = ativo == "N" ? 'N' : 'S';
		string topm = value.codigotopmotive ?? value.dlnr;
		// ToInt comes from MelveLin.Utils.CNPComponentes. A result of 0 or less stores null, so
		// "123" gives 123 and "0" gives null.
		CodigoTopmotive = topm.ToInt() > 0 ? topm.ToInt() : null;
	}

}
